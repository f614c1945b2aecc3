/*
 * Item categories; BG is declared after Max, so counting to Max excludes it.
 */
using UnityEngine;

////////////////////////////////////////////////////////////
//
// アイテム種類の列挙子
//
public enum EItemCategory
{
	Huku = 0,
	Acce,
	BodyColor,				// 色
	Max,
	BG,					// 背景
}
