/*
 * Four stage types, 0 to 3; MAX is 4 and NONE is 5.
 */
using UnityEngine;

////////////////////////////////////////////////////////////
//
// ステージ種類
//
public enum EStageType
{
	STG_01 = 0,
	STG_02,
	STG_03,
	STG_04,
	MAX,
	NONE,
}
