/*
 * Parameter data kinds numbered from HukuParam at 0, with two ranges that reserve consecutive
 * values.
 */
using UnityEngine;

////////////////////////////////////////////////////////////
//
// パラメータ種類定義
//
public enum EParamDataType
{
	HukuParam = 0,	
	HukuIconParam,
	AcceParam,
	AcceIconParam,
	ColorParam,
	LevelParam,
	RarityParam,
    PresentCosParam,
    PresentGatyaParam,
	PresentPostParam,
	GatyaParam,
	GatyaItemTblParam_A,
	GatyaItemTblParam_B,
	GatyaItemTblParam_C,
	GatyaItemTblParam_D,
    CommonStgParam,
    UsaDataParam_0,
    /// <summary>
    /// UsaDataParam_0 is 16, so this is 46, spanning 31 values; StgUsaCosParam_0 follows at 47.
    /// </summary>
    UsaDataParam_Last = UsaDataParam_0 + 30,
    StgUsaCosParam_0,
    /// <summary>
    /// 47 + 3 = 50, four values; EntryPatternParam continues at 51.
    /// </summary>
    StgUsaCosParam_Last = StgUsaCosParam_0 + 3,
    EntryPatternParam,
    UsaPatternParam,
    StageParam,
}
