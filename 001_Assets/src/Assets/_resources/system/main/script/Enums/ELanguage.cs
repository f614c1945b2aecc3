/*
 * Languages, with Japanese 0 and English 1; Max is 2, their count.
 */
using UnityEngine;

//////////////////////////
//
//	ELanguage
//
public enum ELanguage
{
	JAPANESE = 0,
	ENGLISH = 1,
	Max
}
