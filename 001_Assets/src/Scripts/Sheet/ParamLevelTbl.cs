/*
 * Maps stage types, stage levels and other keys to parameter resource IDs by adding offsets to
 * EParamDataType base values. The file also declares serializable records for table rows: costume,
 * accessory, icon, colour, level and rarity parameters. ParamColor builds Unity colours from its
 * stored RGB components.
 */
using UnityEngine;
using System;

using LitJson;

public static class ParamUtility{
	public const int kUsaParamMax = 31;	// ウサのテーブルの中身を参照する際の上限
	
	/// <summary>
	/// In these IDs each stage level advances the ID by 3 and each stage type by 12.
	/// </summary>
	static readonly uint kLevelOffset = 3;				// ステージレベルの数
	static readonly uint kStgOffset = kLevelOffset * 4;	// ステージタイプの数

	public static uint getResourceID_UsaParam(uint no){
		return ((uint)EParamDataType.UsaDataParam_0) + no;	// ウサのパラメータ
	}

	/// <summary>
	/// Example: stage type 2, level 1 adds 2*12 + 1*3 = 27 to the StageParam base. The usa-pattern
	/// and entry-pattern IDs below use the same offset.
	/// </summary>
	public static uint getResourceID_Stage(EStageType stgType, EStageLevel level){
		uint add = (uint)stgType * kStgOffset + (uint)level * kLevelOffset;
		return ((uint)EParamDataType.StageParam) + add;
	}

	public static uint getResourceID_UsaPattern(EStageType stgType, EStageLevel level){
		uint add = (uint)stgType * kStgOffset + (uint)level * kLevelOffset;
		return ((uint)EParamDataType.UsaPatternParam) + add;
	}

	public static uint getResourceID_EntryPattern(EStageType stgType, EStageLevel level){
		uint add = (uint)stgType * kStgOffset + (uint)level * kLevelOffset;
		return ((uint)EParamDataType.EntryPatternParam) + add;
	}
	
	/// <summary>
	/// One ID per stage type, counted from the StgUsaCosParam_0 base.
	/// </summary>
	public static uint getResourceID_StgUsaCos(EStageType stgType) {
		return ((uint)EParamDataType.StgUsaCosParam_0) + (uint)stgType;
	}
	
	/// <summary>
	/// One ID per present condition, counted from PresentCosParam.
	/// </summary>
	public static uint getResourceID_Present(EPresentCondition type) {
		return ((uint)EParamDataType.PresentCosParam) + (uint)type;
	}
}

// うさテーブル
[System.Serializable]
public class ParamHuku{
	public int picID;
	public int rarity;
	public int sortID;
	public int typeID;
	public int useTail;		// 尻尾
	public int effID;		// 付属エフェクトSEID
	public int effX;		// 付属エフェクト座標
	public int effY;		// 付属エフェクト座標
}

[System.Serializable]
public class ParamAcce{
	public int picID;
	public int rarity;
	public int sortID;
	public int posX;	// 表示用座標
	public int posY;	// 表示用座標
}

[System.Serializable]
public class ParamIcon{
	public int iconPosX;	// ステージ選択で使うアップキャラ描画座標
	public int iconPosY;
	public double iconScale;	// ステージ選択で使うアップキャラスケール
}

// 色テーブル
[System.Serializable]
public class ParamColor{
	public int cBodyR;	// 体色
	public int cBodyG;
	public int cBodyB;
	public int cEarR;	// 耳の色
	public int cEarG;
	public int cEarB;
	public int cSubR;	// 模様色
	public int cSubG;
	public int cSubB;
	
	/// <summary>
	/// Each colour is built on demand from the three stored components through
	/// Common.Utility.ConvertColor.
	/// </summary>
	public Color bodyColor{
		get{return Common.Utility.ConvertColor(cBodyR, cBodyG, cBodyB);}
	}
	
	public Color earColor{
		get{return Common.Utility.ConvertColor(cEarR, cEarG, cEarB);}
	}
	
	public Color subColor{
		get{return Common.Utility.ConvertColor(cSubR, cSubG, cSubB);}
	}
}

// ウサレベルテーブル
[System.Serializable]
public class ParamLevelTbl{
	public int		useExp;		// 必要経験値
	public int		addMyUsa;	// 追加できる力ウサの数
	public int		openStg;	// 解放されるステージのナンバー
	public int		openStgLv;	// 解放されるステージレベルのナンバー
	public int		addGatyaID;	// 解放されるガチャ
	public int		addCoin;	// 一元回想ボーナス
	public int		addCategory;	// 解放されるウサ
	public int		addItemID;		// 解放される付属
}

// ウサレアリティテーブル
[System.Serializable]
public class ParamRarity{
	public int getExp;
}
