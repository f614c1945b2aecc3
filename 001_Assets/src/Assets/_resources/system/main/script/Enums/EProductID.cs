/*
 * Product ids STAGE_3 and STAGE_4; NONE is declared after MAX.
 */
using UnityEngine;


////////////////////////////////////////////////////////////
//
// ProductID 列挙型
//
public enum EProductID
{
	STAGE_3 = 0,
	STAGE_4,
	MAX,
	NONE,
}
