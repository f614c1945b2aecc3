using UnityEngine;
using System;
#if UNITY_EDITOR
using UnityEditor;
#endif

///セーブデータクラス
[System.Serializable]
public class SaveData{

	//----基本パラメータ----

	//お金
	public int money;
	//Lv
	public int level;
	//Exp
	public int exp;

	//所持コイン数
	public int coinNum;

	public int postPhotNum;

	public byte tutorialFinish;

	public int myUsakoreNum;

	public int timeState;
	public int season;

	//最後にツイートしてからの秒数
	public int twitterState;

	//最後に掲示板に投稿してからの秒数
	public int facebookState;

	public int[] aryPresentState;

	//---各種配列・リスト・辞書---

	public MyUsakoreData[] aryMyUsakore;

	public StageData[] aryStageData;

	//所持アイテムリスト
	public GetItemData[] aryGetItemData;

	public TabHistoryData[] aryTabHistory;

	public GatyaData[] aryGatyaData;

	public SimpleDateTime[] aryTimeStamp;

	//セーブデータ読み込み時に自動的に呼び出し
	public SaveData () {
		//動的配列の呼び出し抑止処理
		this.DiffPad();
	}
	//セーブデータを初期化
	public void SetInitData () {
		//基本パラメータ
		this.money = 100;
		this.level = 0;
		this.exp = 0;

		this.coinNum = 0;

		this.myUsakoreNum = 1;

		this.tutorialFinish = 0;

		//動的配列
		this.myUsakoreNum = 1;

		this.aryMyUsakore = null;
		this.aryStageData = null;
		this.aryGetItemData = null;
		this.aryTabHistory = null;
		this.aryGatyaData = null;

		this.timeState = 0;
		this.season = 3;
		this.coinNum = 0;
		this.postPhotNum = 0;
		this.twitterState = 0;
		this.facebookState = 0;


		this.DiffPad();
	}

	// データクラス
	// 幅や高さを0にすると強制的に初期化される
	/**
	 * 本来は、コンストラクタが最適な初期化ポイントだが、
	 * Unityのシリアライズシステム及びXMLのシリアライズシステムもコンストラクタを呼べないため、
	 * シリアライズしたインスタンスが初期化されていない状態になる。
	 * 非常に面倒だが、シリアライズするクラスに以下のような初期化処理を並べていくしかない。
	 * シリアライザの修正も見送られている（"will not fix"）みたいだし…
	 */
	public void DiffPad()
	{

		if( this.myUsakoreNum <= 0 ){ this.myUsakoreNum = 1; }

		if( this.aryMyUsakore == null )
		{	
			this.aryMyUsakore = new MyUsakoreData[10];
			for(int j = 0; j < this.aryMyUsakore.Length; j++ ){ this.aryMyUsakore[j] = new MyUsakoreData(); this.aryMyUsakore[j].aryEquipID = new int[6]; }
		}

		if( this.aryStageData == null )
		{	
			this.aryStageData = new StageData[12];
			for(int stage = 0; stage < this.aryStageData.Length; stage++ ){ this.aryStageData[stage] = new StageData(12u); } 
		}

		if( this.aryGetItemData == null )
		{
			//レベル解放していく
			this.aryGetItemData = new GetItemData[400];
			for(int j = 0; j < this.aryGetItemData.Length; j++ ){ this.aryGetItemData[j] = new GetItemData(); }
			//ゆきうさ
			this.aryGetItemData[0].category = 2;
			this.aryGetItemData[0].id = 0;
			this.aryGetItemData[0].num = 1;
			this.aryGetItemData[0].state = (int)GetItemData.eState.NewEnd;
		}

		if( this.aryTabHistory == null )
		{
			this.aryTabHistory = new TabHistoryData[6];
			for(int j = 0; j < this.aryTabHistory.Length; j++ ){ this.aryTabHistory[j] = new TabHistoryData(10);}
		}
		if( this.aryGatyaData == null )
		{
			this.aryGatyaData = new GatyaData[8];
			for(int j = 0; j < this.aryGatyaData.Length; j++ ){ this.aryGatyaData[j] = new GatyaData();}
			//無料ガチャ初期化
			this.aryGatyaData[0].openFlg = 1;
			this.aryGatyaData[0].state |= (int)GatyaData.eState.NewEnd;
			//石ガチャ初期化
			this.aryGatyaData[3].openFlg = 1;
			this.aryGatyaData[3].state |= (int)GatyaData.eState.NewEnd;
		}
		if( this.aryTimeStamp == null )
		{
			this.aryTimeStamp = new SimpleDateTime[4];
			for( int i=0; i< this.aryTimeStamp.Length; ++i )
			{
				this.aryTimeStamp[i] = new SimpleDateTime();
			}
		}
		if( this.aryPresentState == null )
		{
			this.aryPresentState = new int[6];
		}

	}
		
	public void Log(){
		if (!Debug.isDebugBuild) {
			return;
		}
		Debug.Log("---SaveData---");
		Debug.Log("Money = " + this.money);
		Debug.Log("Level = " + this.level);
		Debug.Log("Exp = " + this.exp);
	
		for( int i=0; i<this.aryStageData.Length; ++i ){
			EStageType type = (EStageType)i;
			Debug.Log(type);
			for( int j=0; j<this.aryStageData[i].aryLevelData.Length; ++j ){
				EStageLevel level = (EStageLevel)j;
				Debug.Log(level);
				Debug.Log("Score=" + this.aryStageData[i].aryLevelData[j].score);
				Debug.Log("Rank=" + this.aryStageData[i].aryLevelData[j].rank);
			}
		}
	}
}

//-------------------

//---各種子クラス---

[System.Serializable]
public class MyUsakoreData{
	public int bitFlg;
	/**
	 * @enum eState
	 * @brief 装備状態のビット
	 */
	public enum eState{
		EquipHuku	= (1 << 0),
		EquipAcce	= (1 << 1),
		EquipColor	= (1 << 2)
	}
	public string name;

	public int[] aryEquipID;

	public MyUsakoreData () {
	}
}

//盤外アイテム子クラス
[System.Serializable]
public class GetItemData{
	public short category;
	public short id;
	public int num;
	public int state;
	/**
	 * @enum eState
	 * @brief 状態ビット
	 */
	public enum eState{
		NewEnd		= (1 << 0),
	}
	public GetItemData () {
		
	}
}
[System.Serializable]
public class TabHistoryData{
	public short hisNum;
	public int[] aryHisItemID;
	public TabHistoryData(){}
	public TabHistoryData(int createHistoryNum){
		//動的パディング
		this.aryHisItemID = new int[createHistoryNum];
		for(int j = 0; j < this.aryHisItemID.Length; j++ ){ this.aryHisItemID[j] = -1; }
	}
}	
[System.Serializable]
public class GatyaData{
	public int state;
	public byte openFlg;
	public int compRate;
	/**
	 * @enum eState
	 * @brief 状態ビット
	 */
	public enum eState{
		NewEnd		= (1 << 0),
	}
	public GatyaData () {
	}
}

//SimpleDateTimeクラス
[System.Serializable]
public class SimpleDateTime{
	public int year;
	public int month;
	public int day;
	public int hour;
	public int minute;

	public SimpleDateTime(){}
	public SimpleDateTime(int year, int month, int day, int hour, int minute){
		this.year = year;
		this.month = month;
		this.day = day;
		this.hour = hour;
		this.minute = minute;
	}
}

//ステージクラス
[System.Serializable]
public class StageData{

	public StageLevelData[] aryLevelData;

	public StageData(){

	}

	//動的パディング
	public StageData(uint createLevelNum){
		this.aryLevelData = new StageLevelData[createLevelNum];
		for(int j = 0; j < this.aryLevelData.Length; j++ ){ this.aryLevelData[j] = new StageLevelData(); }
	}
}

//各ステージ難易度クラス
[System.Serializable]
public class StageLevelData{
	public uint score;
	public byte rank;
	public ushort combo;
	public byte canPlay;

	public StageLevelData(){
		this.rank = 3;
	}
}
