/*
 * Loads the plaza's JSON parameter tables and looks up values in them. Load must run before Init.
 * Load requests every parameter resource and parses the gatya table at once, because each gatya
 * entry chooses which item table to request. Init later reads the loaded text assets into arrays,
 * plus a dictionary keyed by gatya table ID. Every getter checks its index first; on a bad index
 * it logs a warning and returns a new default object, or null for the table getters.
 */
using UnityEngine;
using System.Collections.Generic; 

public class PlazaParamManager
{


	public PlazaParamManager()
	{
		// Created here rather than in Init, so Init only adds entries to it.
		m_gatyaItemDic = new Dictionary<int, ParamGatyaItem[]>();
	}
	public void Load()
	{
		SystemIO io = SystemManager.GetIO();
		io.ResourceLoad(EResource.PARAM, (uint)EParamDataType.HukuParam);
		io.ResourceLoad(EResource.PARAM, (uint)EParamDataType.HukuIconParam);
		io.ResourceLoad(EResource.PARAM, (uint)EParamDataType.AcceParam);
		io.ResourceLoad(EResource.PARAM, (uint)EParamDataType.AcceIconParam);
		io.ResourceLoad(EResource.PARAM, (uint)EParamDataType.ColorParam);
		io.ResourceLoad(EResource.PARAM, (uint)EParamDataType.LevelParam);
		io.ResourceLoad(EResource.PARAM, (uint)EParamDataType.RarityParam);
		io.ResourceLoad(EResource.PARAM, (uint)EParamDataType.GatyaParam);
		//ガチャパラム
		TextAsset ta = io.GetObj(EResource.PARAM, (uint)EParamDataType.GatyaParam) as TextAsset;
		m_aryParamGatya = LitJson.JsonMapper.ToObject<ParamGatya[]>(ta.text);
		//ガチャテーブル
		for(int i = 0; i < (int)EGatyaType.Max; i++)
		{
			int gatyaTblID = m_aryParamGatya[i].gatyaTblID;
			// Item table resources are numbered from GatyaItemTblParam_A, so a gatyaTblID of 2
			// loads resource GatyaItemTblParam_A + 2.
			uint idResource = (uint)EParamDataType.GatyaItemTblParam_A + (uint)gatyaTblID;
			io.ResourceLoad(EResource.PARAM, idResource);
		}
		for(int i = 0; i < (int)EPresentCondition.Max; i++)
		{
			uint idResource = ParamUtility.getResourceID_Present((EPresentCondition)i);
			io.ResourceLoad(EResource.PARAM, idResource);
		}
	}
	public void Init()
	{
		SystemIO io = SystemManager.GetIO();

		TextAsset ta = io.GetObj(EResource.PARAM, (uint)EParamDataType.HukuParam) as TextAsset;
		m_aryHukuParam = LitJson.JsonMapper.ToObject<ParamHuku[]>( ta.text );

		ta = io.GetObj(EResource.PARAM, (uint)EParamDataType.HukuIconParam) as TextAsset;
		m_aryHukuIconParam = LitJson.JsonMapper.ToObject<ParamIcon[]>( ta.text );

		ta = io.GetObj(EResource.PARAM, (uint)EParamDataType.AcceParam) as TextAsset;
		m_aryAcceParam = LitJson.JsonMapper.ToObject<ParamAcce[]>( ta.text );

		ta = io.GetObj(EResource.PARAM, (uint)EParamDataType.AcceIconParam) as TextAsset;
		m_aryAcceIconParam = LitJson.JsonMapper.ToObject<ParamIcon[]>( ta.text );

		ta = io.GetObj(EResource.PARAM, (uint)EParamDataType.ColorParam) as TextAsset;
		m_aryColorParam = LitJson.JsonMapper.ToObject<ParamColor[]>( ta.text );

		ta = io.GetObj(EResource.PARAM, (uint)EParamDataType.LevelParam) as TextAsset;
		m_aryParamLvTbl = LitJson.JsonMapper.ToObject<ParamLevelTbl[]>( ta.text );

		ta = io.GetObj(EResource.PARAM, (uint)EParamDataType.RarityParam) as TextAsset;
		m_aryParamRarity = LitJson.JsonMapper.ToObject<ParamRarity[]>( ta.text );
		
		for(int j = 0; j < m_aryParamGatya.Length; j++)
		{
			int gatyaTblID = m_aryParamGatya[j].gatyaTblID;
			uint idResource = (uint)EParamDataType.GatyaItemTblParam_A + (uint)gatyaTblID;
			ta = io.GetObj(EResource.PARAM, idResource) as TextAsset;
			ParamGatyaItem[] tbl = LitJson.JsonMapper.ToObject<ParamGatyaItem[]>( ta.text );
			// Several gatya types can share one table ID; the table is parsed each time, but only
			// the first copy is kept.
			if(m_gatyaItemDic.ContainsKey(gatyaTblID) == false)
			{
				m_gatyaItemDic.Add(gatyaTblID, tbl);
			}
		}


		// There is one row per present condition, in the same order as getResourceID_Present is
		// asked for its IDs.
		m_presentParamTbl = new PresentParam[(int)EPresentCondition.Max][];
		for(int i = 0; i < m_presentParamTbl.Length; i++)
		{
			uint idResource = ParamUtility.getResourceID_Present((EPresentCondition)i);
			ta = io.GetObj(EResource.PARAM, idResource) as TextAsset;
			m_presentParamTbl[i] = LitJson.JsonMapper.ToObject<PresentParam[]>( ta.text );
		}
	}

	//服
	public ParamHuku getParamHuku(int id)
	{
		if(id < 0 || id >= m_aryHukuParam.Length)
		{
			Debug.LogWarning("Error ID !! = " + id);
			return new ParamHuku();
		}
		return m_aryHukuParam[id];
	}
	//アクセサリ
	public ParamAcce getParamAcce(int id)
	{
		if(id < 0 || id >= m_aryAcceParam.Length)
		{
			Debug.LogWarning("Error ID !! = " + id);
			return new ParamAcce();
		}
		return m_aryAcceParam[id];
	}
	//アイコン
	public ParamIcon getParamIcon(int id, EItemCategory category)
	{
		if( id >= 0)
		{
			switch(category)
			{
			// A negative or too-large ID breaks out to the warning below.
			case EItemCategory.Huku:
				if(id < m_aryHukuIconParam.Length)
				{
					return m_aryHukuIconParam[id];
				}
				break;
			case EItemCategory.Acce:
				if(id < m_aryAcceIconParam.Length)
				{
					return m_aryAcceIconParam[id];
				}
				break;
			case EItemCategory.BodyColor:
				// BodyColor has no icon table, so it returns a default icon without a warning.
				return new ParamIcon();
			}
		}
		Debug.LogWarning("Error ID !! = " + id);
		return new ParamIcon();
	}
	//UIの頭装備の色取得
	public ParamColor getParamColor(int id)
	{
		if(id < 0 || id >= m_aryColorParam.Length)
		{
			Debug.LogWarning("Error ID !! = " + id);
			return new ParamColor();
		}
		return m_aryColorParam[id];
	}
	//レベルアップテーブル取得
	public ParamLevelTbl getParamLevelUp(int nextLevel)
	{
		// Levels count from 1, so nextLevel 1 reads index 0. Values from 1 up to
		// getParamLevelMax() are valid.
		nextLevel -= 1;
		if(nextLevel < 0 || nextLevel >= m_aryParamLvTbl.Length)
		{
			Debug.LogWarning("Error ID !! = " + nextLevel);
			return new ParamLevelTbl();
		}
		return m_aryParamLvTbl[nextLevel];
	}
	public int getParamLevelMax(){
		// This is the table length, which is also the highest nextLevel that getParamLevelUp
		// accepts.
		return m_aryParamLvTbl.Length;
	}
	//レアリティパラメータ取得
	public ParamRarity getParamRarity(int rarity)
	{
		// Rarity also counts from 1: rarity 1 reads index 0, and 0 or less logs a warning.
		rarity -= 1;
		if(rarity < 0 || rarity >= m_aryParamRarity.Length)
		{
			Debug.LogWarning("Error ID !! = " + rarity);
			return new ParamRarity();
		}
		return m_aryParamRarity[rarity];
	}
	//ガチャパラメータ取得
	public ParamGatya getGatyaParam(EGatyaType type)
	{
		if(type < 0 || type >= EGatyaType.Max)
		{
			Debug.LogWarning("Error ID !! = " + type);
			return new ParamGatya();
		}
		return m_aryParamGatya[(int)type];
	}
	//ガチャ排出テーブル
	public ParamGatyaItem[] getGatyaItemTbl(EGatyaType type)
	{
		if(type < 0 || type >= EGatyaType.Max)
		{
			Debug.LogWarning("Error ID !! = " + type);
			return null;
		}
		// The gatya entry gives the table ID; the table itself comes from the dictionary Init
		// filled, keyed by that ID.
		int gatyaTblID = m_aryParamGatya[(int)type].gatyaTblID;
		return m_gatyaItemDic[gatyaTblID];
	}
	//プレゼントパラメータ
	public PresentParam[] getPresentParamTbl(EPresentCondition type)
	{
		if(type < 0 || type >= EPresentCondition.Max)
		{
			Debug.LogWarning("Error ID !! = " + type);
			return null;
		}
		return m_presentParamTbl[(int)type];
	}

	ParamHuku[] m_aryHukuParam;
	ParamIcon[] m_aryHukuIconParam;
	ParamAcce[] m_aryAcceParam;
	ParamIcon[] m_aryAcceIconParam;
	ParamColor[] m_aryColorParam;
	ParamLevelTbl[] m_aryParamLvTbl;
	ParamRarity[] m_aryParamRarity;
	PresentParam [][] m_presentParamTbl;


	ParamGatya [] m_aryParamGatya;
	Dictionary<int, ParamGatyaItem[]> m_gatyaItemDic;

}
