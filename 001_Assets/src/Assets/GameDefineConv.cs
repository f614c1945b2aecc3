/*
 * Maps each ERank value to its letter string, and returns an empty string for any other value.
 */
using UnityEngine;

/// 変換系関数
public static class GameDefineConv {
	static public string GetRankName(ERank rank){
		switch(rank)
		{
		case ERank.S:	return "S";
		case ERank.A:	return "A";
		case ERank.B:	return "B";
		case ERank.C:	return "C";
		}
		return string.Empty;
	}
}
