/*
 * Holds the game's shared state: progress read from and written to the save data, and choices that
 * last only for the session. The constructor stores the save data and registers the instance, and
 * the static accessor returns it. Awake creates the effect and common-UI managers and starts the
 * common-UI load. Update is then called every frame until the UI is ready; at that point it
 * creates the SNS and leaderboard tasks once and sets the load-finished flag. Until that flag is
 * set, the callback, Twitter, Facebook and leaderboard getters return null.
 */
using UnityEngine;

/// <summary>
/// ゲーム全体の管理クラス.
/// セーブデータの読み書き、シーン遷移、共通UI・エフェクト・SNS・ランキングの受け渡しを行う.
/// SystemTaskが生成して毎フレーム更新する.
/// </summary>
public class CoreGameManager
{
	// SNS・ヘルプの接続先(公開用の値はここに設定する)
	private const string kTwitterConsumerKey = "usakore-twitter-key";
	private const string kTwitterConsumerSecret = "usakore-twitter-secret";
	private const string kFacebookAppID = "usakore-facebook-app";
	/// <summary>
	/// These permissions are passed to the Facebook task when it is created in Update.
	/// </summary>
	private static readonly string[] kFacebookPermissions = { "publish_actions", "user_likes" };
	/// <summary>
	/// Built by constant string concatenation, so the help address is always the official site
	/// address plus "help/".
	/// </summary>
	private const string kHelpPageURL = AppDefine.kOfficialSiteURL + "help/";

	// サウンドボタンの絵
	private const string kSoundBtnPath = "sound";
	private const string kSoundOnSprite = "button_sound_on";
	private const string kSoundOffSprite = "button_sound_off";

	/// <summary>
	/// Set by the constructor, so the static accessor returns null until one has been built, and it
	/// returns the most recently built instance if there is more than one.
	/// </summary>
	private static CoreGameManager s_m_Instance = null;

	private TemplateSaveData m_saveData;

	private EffectManager m_effectManager;
	private UICommonManager m_uiCommonManager;
	private UICommonButtonCallback m_uiCommonButtonCallback;
	/// <summary>
	/// Gates Update: once true, Update returns at once and the SNS and leaderboard tasks are never
	/// created again.
	/// </summary>
	private bool m_loadFinish;

	private ITwitter m_twitter;
	private FacebookTask m_facebook;
	private LeaderboardTask m_leaderboard;

	// 保存しない状態
	private EGameScene m_nowGameScene = EGameScene.None;
	private bool m_isTutorial;
	private ETutoStep m_tutoStep = ETutoStep.None;
	private EStageType m_selectStage = EStageType.STG_01;
	private EStageLevel m_selectStageLevel = EStageLevel.Lv01;
	private EGatyaType m_selectGatyaType = EGatyaType.A;
	private int m_selectMyUsakoreID;
	private Customize.eSortOrder m_selectSortOrder = Customize.eSortOrder.Get;
	private Vector2 m_plazaScrollPos = Vector2.zero;

	public CoreGameManager( TemplateSaveData saveData )
	{
		m_saveData = saveData;
		s_m_Instance = this;
	}

	public static CoreGameManager GetInstance()
	{
		return s_m_Instance;
	}

	/// <summary>
	/// Each access reads m_saveData.Data again, so every getter and setter below works on whatever
	/// object the save data currently holds.
	/// </summary>
	private SaveData data
	{
		get { return m_saveData.Data; }
	}

	//============================================================
	// 更新
	//============================================================
	// ※SystemManagerの初期化中に呼ばれるのでSystemManager.GetCoreGameManager()は使わない
	public void Awake()
	{
		m_effectManager = new EffectManager();
		m_uiCommonManager = new UICommonManager();
		m_uiCommonManager.Load();
		// Resetting the flag here makes the next Update calls repeat the readiness checks.
		m_loadFinish = false;
	}

	public void Update()
	{
		if( m_loadFinish ) {
			return;
		}
		// 共通UIのシーンが読み込まれるまで待つ
		if( Application.isLoadingLevel ) {
			return;
		}
		// Init is polled every frame until it reports true; the steps below run only on the frame
		// it does.
		if( !m_uiCommonManager.Init() ) {
			return;
		}
		// The search by name runs only after the common-UI scene has finished loading and
		// initialising, because that scene is what provides the callback object.
		GameObject callbackObj = GameObject.Find( "UICommonButtonCallback" );
		m_uiCommonButtonCallback = callbackObj.GetComponent<UICommonButtonCallback>();

		m_twitter = Twitter.Create( kTwitterConsumerKey, kTwitterConsumerSecret );
		m_facebook = FacebookTask.Create( kFacebookAppID );
		m_facebook.SetAuthorizePermission( kFacebookPermissions );
		m_leaderboard = LeaderboardTask.Create();

		m_loadFinish = true;
	}

	public void LateUpdate()
	{
	}

	public bool IsLoadFinish()
	{
		return m_loadFinish;
	}

	//============================================================
	// 受け渡し
	//============================================================
	public EffectManager GetEffectManager()
	{
		return m_effectManager;
	}

	public UICommonManager GetUICommonManager()
	{
		return m_uiCommonManager;
	}

	public UICommonButtonCallback GetUICommonButtonCallback()
	{
		return m_uiCommonButtonCallback;
	}

	public ITwitter GetTwitter()
	{
		return m_twitter;
	}

	public FacebookTask GetFacebook()
	{
		return m_facebook;
	}

	public LeaderboardTask GetLeaderboard()
	{
		return m_leaderboard;
	}

	public static string GetHelpPageURL()
	{
		return kHelpPageURL;
	}

	// アイテム名(服・アクセの名前メッセージ)
	public static string GetItemName( EItemCategory category, int id )
	{
		// Only clothes and accessories have name messages; any other category, or a missing
		// message table, gives an empty string. The id then selects a string within that table.
		EResourceMessage msgId;
		switch( category ) {
		case EItemCategory.Huku:	msgId = EResourceMessage.NAME_HUKU;	break;
		case EItemCategory.Acce:	msgId = EResourceMessage.NAME_ACCE;	break;
		default:					return string.Empty;
		}
		Message msg = SystemManager.GetMessageManager().GetData( msgId );
		if( msg == null ) {
			return string.Empty;
		}
		return msg.GetString( id );
	}

	// アイテムの絵を非同期で読み込んで対象のUITextureに貼る
	public static void LoadRequestItem( EItemCategory category, uint picID, GameObject target )
	{
		EResource resource;
		switch( category ) {
		case EItemCategory.Huku:	resource = EResource.CHARA_CLOTHES;	break;
		case EItemCategory.Acce:	resource = EResource.CHARA_ACCE;	break;
		default:					return;
		}
		string path = ResourcePath.GetPathString( resource, picID );
		// The request key is the resource value ORed with picID, so keys stay distinct only while
		// picID uses bits the resource value leaves clear.
		SystemManager.GetIO().RequestLoad( (uint)resource | picID, path, EResourceDataType.LOCAL, target );
	}

	//============================================================
	// シーン
	//============================================================
	public void ChangeGameScene( EGameScene scene )
	{
		// Only Title and MainGame have their own scenes; every other value, None included, loads
		// the plaza scene.
		string sceneName;
		switch( scene ) {
		case EGameScene.Title:		sceneName = SceneName.kTitle;	break;
		case EGameScene.MainGame:	sceneName = SceneName.kMain;	break;
		default:					sceneName = SceneName.kPlaza;	break;
		}
		// The scene is recorded before the change is requested, so GetNowGameScene already reports
		// the new scene while it is loading.
		m_nowGameScene = scene;
		SystemManager.ChangeScene( sceneName );
	}

	public EGameScene GetNowGameScene()
	{
		return m_nowGameScene;
	}

	public Vector2 GetPlazaScrollPos()
	{
		return m_plazaScrollPos;
	}

	public void SetPlazaScrollPos( Vector2 pos )
	{
		m_plazaScrollPos = pos;
	}

	//============================================================
	// サウンド
	//============================================================
	public void SwitchSoundVolumeON_Off()
	{
		SoundManager sound = SystemManager.GetSoundManager();
		// The decision looks only at BGM volume and sets both channels together: for example, a
		// BGM volume of 0.5 turns both BGM and SE to 0, and 0 turns both back to 1.
		float volume = ( sound.GetBGMVolume() > 0.0f ) ? 0.0f : 1.0f;
		sound.SetBGMVolume( volume );
		sound.SetSEVolume( volume );
	}

	// タイトルとポーズのサウンドボタンの絵を音量に合わせる
	public void UpdateSoundButton()
	{
		// The sprite follows the same BGM-only test as the toggle. A root that lacks the sound
		// child is skipped.
		string spriteName = ( SystemManager.GetSoundManager().GetBGMVolume() > 0.0f ) ? kSoundOnSprite : kSoundOffSprite;
		UICommonManager.eRootType[] aryRoot = { UICommonManager.eRootType.ButtonList_Title, UICommonManager.eRootType.ButtonList_Pause };
		foreach( UICommonManager.eRootType root in aryRoot ) {
			GameObject btn = Common.Utility.FindChild( m_uiCommonManager.GetRootObj( root ), kSoundBtnPath );
			if( btn != null ) {
				btn.GetComponent<UISprite>().spriteName = spriteName;
			}
		}
	}

	//============================================================
	// お金・レベル・コイン
	//============================================================
	public int GetMoney()
	{
		return data.money;
	}

	public void SetMoney( int money )
	{
		// For example, 900 money plus AddMoney(-1000) gives -100, which is clamped to 0.
		data.money = Mathf.Clamp( money, 0, AppDefine.kMaxMoney );
	}

	public void AddMoney( int money )
	{
		SetMoney( data.money + money );
	}

	public int GetLevel()
	{
		return data.level;
	}

	public void SetLevel( int level )
	{
		data.level = level;
	}

	public int GetExp()
	{
		return data.exp;
	}

	public void SetExp( int exp )
	{
		data.exp = exp;
	}

	public int GetSNSCoin()
	{
		return data.coinNum;
	}

	public void SetSNSCoin( int coin )
	{
		data.coinNum = Mathf.Clamp( coin, 0, SNSDefine.kMaxCoin );
	}

	public int GetPostPhotoNum()
	{
		return data.postPhotNum;
	}

	public void AddPostPhotoNum( int num )
	{
		data.postPhotNum += num;
	}

	public ESeason GetSaveDataSeason()
	{
		return (ESeason)data.season;
	}

	//============================================================
	// チュートリアル
	//============================================================
	public bool IsTutorial()
	{
		return m_isTutorial;
	}

	public void SetTutorial( bool tutorial )
	{
		m_isTutorial = tutorial;
	}

	public ETutoStep GetTutoStep()
	{
		return m_tutoStep;
	}

	public void SetTutoStep( ETutoStep step )
	{
		m_tutoStep = step;
	}

	public bool GetSaveDataTutorialFinish()
	{
		// Any nonzero stored value counts as finished.
		return data.tutorialFinish != 0;
	}

	public void SaveDataTutorialFinish()
	{
		data.tutorialFinish = 1;
	}

	//============================================================
	// 自分のうさこ
	//============================================================
	public int GetMyUsakoreNum()
	{
		return data.myUsakoreNum;
	}

	public void SetMyUsakoreNum( int num )
	{
		data.myUsakoreNum = num;
	}

	public string GetMyUsakoreName( int myUsaID )
	{
		// The ID indexes the save array directly with no range check, so an out-of-range ID throws
		// IndexOutOfRangeException. The same applies to the other per-usakore accessors.
		return data.aryMyUsakore[myUsaID].name;
	}

	public void SetMyUsakoreName( int myUsaID, string name )
	{
		data.aryMyUsakore[myUsaID].name = name;
	}

	public int GetMyUsakoreEquipID( EItemCategory category, int myUsaID )
	{
		return data.aryMyUsakore[myUsaID].aryEquipID[(int)category];
	}

	public void SetMyUsakoreEquipID( EItemCategory category, int myUsaID, int itemID )
	{
		data.aryMyUsakore[myUsaID].aryEquipID[(int)category] = itemID;
	}

	public bool IsState( int myUsaID, MyUsakoreData.eState state )
	{
		// State values act as bit masks, so this is true when any bit of the given mask is set.
		return ( data.aryMyUsakore[myUsaID].bitFlg & (int)state ) != 0;
	}

	public void StateAdd( int myUsaID, MyUsakoreData.eState state )
	{
		data.aryMyUsakore[myUsaID].bitFlg |= (int)state;
	}

	public void StateDel( int myUsaID, MyUsakoreData.eState state )
	{
		// Clears only the bits in the mask and leaves the other flags as they are.
		data.aryMyUsakore[myUsaID].bitFlg &= ~(int)state;
	}

	public int GetSelectMyUsakoreID()
	{
		return m_selectMyUsakoreID;
	}

	public void SetSelectMyUsakoreID( int myUsaID )
	{
		m_selectMyUsakoreID = myUsaID;
	}

	//============================================================
	// アイテムボックス(先頭から詰めて所持アイテムを並べる)
	//============================================================
	public void AddItemBoxItem( EItemCategory category, int id )
	{
		AddItemBoxItem( category, id, 1 );
	}

	/// <summary>
	/// If the item is already owned, its count grows. Otherwise the first slot with num &lt;= 0 is
	/// reset and claimed, and then the count is added. For example, with slots A(2), B(1) and then
	/// an empty slot, adding C puts C(1) in the third slot. If the box has no free slot, the add is
	/// silently dropped.
	/// </summary>
	public void AddItemBoxItem( EItemCategory category, int id, int num )
	{
		GetItemData item = GetItemBoxItemFromItemID( category, id );
		if( item == null ) {
			// 空きに新規(NEW)で追加
			foreach( GetItemData empty in data.aryGetItemData ) {
				if( empty.num <= 0 ) {
					item = empty;
					item.category = (short)category;
					item.id = (short)id;
					item.num = 0;
					item.state = 0;
					break;
				}
			}
			if( item == null ) {
				return;
			}
		}
		item.num += num;
	}

	public GetItemData GetItemBoxItemFromIndex( int index )
	{
		return data.aryGetItemData[index];
	}

	public GetItemData GetItemBoxItemFromItemID( EItemCategory category, int id )
	{
		// The scan stops at the first empty slot because owned items are kept packed from the
		// front. An item stored after a gap would not be found here, nor by the other scans below.
		foreach( GetItemData item in data.aryGetItemData ) {
			if( item.num <= 0 ) {
				break;
			}
			if( item.category == (short)category && item.id == id ) {
				return item;
			}
		}
		return null;
	}

	public bool IsItemBoxItemState( GetItemData item, GetItemData.eState state )
	{
		return ( item.state & (int)state ) != 0;
	}

	public bool IsItemBoxItemStateFromID( GetItemData.eState state, EItemCategory category, int id )
	{
		GetItemData item = GetItemBoxItemFromItemID( category, id );
		return item != null && IsItemBoxItemState( item, state );
	}

	public void SetItemBoxItemStateEnableFromID( GetItemData.eState state, EItemCategory category, int id, bool enable )
	{
		GetItemData item = GetItemBoxItemFromItemID( category, id );
		if( item == null ) {
			return;
		}
		if( enable ) {
			item.state |= (int)state;
		} else {
			item.state &= ~(int)state;
		}
	}

	// 新しく手に入れたアイテムがあるか
	public bool NewItemExistItemBox()
	{
		foreach( GetItemData item in data.aryGetItemData ) {
			if( item.num <= 0 ) {
				break;
			}
			// An item that does not yet have NewEnd set still counts as new.
			if( !IsItemBoxItemState( item, GetItemData.eState.NewEnd ) ) {
				return true;
			}
		}
		return false;
	}

	// 持っている衣装(服・アクセ)の種類数
	public int GetItemBoxItemCostumeNum()
	{
		int num = 0;
		foreach( GetItemData item in data.aryGetItemData ) {
			if( item.num <= 0 ) {
				break;
			}
			if( item.category == (short)EItemCategory.Huku || item.category == (short)EItemCategory.Acce ) {
				num++;
			}
		}
		return num;
	}

	// 先頭からkeepNum個を残してアイテムボックスを空にする
	public void ItemBoxItemReset( int keepNum )
	{
		// Slots from keepNum onward are replaced with fresh entries. For example, keepNum 0
		// empties the whole box, and a keepNum at or beyond the array length changes nothing.
		for( int i = keepNum; i < data.aryGetItemData.Length; i++ ) {
			data.aryGetItemData[i] = new GetItemData();
		}
	}

	// 着せ替え履歴(新しい順)
	public void AddHistory( EItemCategory category, int id )
	{
		// Keeps a move-to-front list per category. If the id is already present, the entries
		// before it shift down one place; otherwise the last entry is dropped. For example,
		// [5,3,7,-1] plus 7 gives [7,5,3,-1], and then plus 9 gives [9,7,5,3].
		TabHistoryData history = data.aryTabHistory[(int)category];
		int[] aryID = history.aryHisItemID;
		int last = aryID.Length - 1;
		for( int i = 0; i < aryID.Length; i++ ) {
			if( aryID[i] == id ) {
				last = i;
				break;
			}
		}
		for( int i = last; i > 0; i-- ) {
			aryID[i] = aryID[i - 1];
		}
		aryID[0] = id;

		// The count is rebuilt from scratch and includes only non-negative IDs, so negative values
		// mark empty history slots.
		history.hisNum = 0;
		foreach( int hisID in aryID ) {
			if( hisID >= 0 ) {
				history.hisNum++;
			}
		}
	}

	public int GetActiveHistoryNum( EItemCategory category )
	{
		return data.aryTabHistory[(int)category].hisNum;
	}

	public int GetHistoryItemID( EItemCategory category, int index )
	{
		return data.aryTabHistory[(int)category].aryHisItemID[index];
	}

	public Customize.eSortOrder GetSelectSortOrder()
	{
		return m_selectSortOrder;
	}

	public void SetSelectSortOrder( Customize.eSortOrder order )
	{
		m_selectSortOrder = order;
	}

	//============================================================
	// ガチャ
	//============================================================
	public void GatyaOpen( EGatyaType type )
	{
		GatyaData gatya = data.aryGatyaData[(int)type];
		gatya.openFlg = 1;
		// Clearing NewEnd on opening makes the gacha count as newly opened in NewGatyaExist until
		// NewEnd is set again.
		gatya.state &= ~(int)GatyaData.eState.NewEnd;
	}

	public bool IsGatyaOpen( EGatyaType type )
	{
		return data.aryGatyaData[(int)type].openFlg != 0;
	}

	public bool IsGatyaState( EGatyaType type, GatyaData.eState state )
	{
		return ( data.aryGatyaData[(int)type].state & (int)state ) != 0;
	}

	public void SetGatyaState( EGatyaType type, GatyaData.eState state )
	{
		data.aryGatyaData[(int)type].state |= (int)state;
	}

	// 開いたばかりのガチャがあるか
	public bool NewGatyaExist()
	{
		// Walks every enum value from A up to, but not including, Max.
		for( EGatyaType type = EGatyaType.A; type < EGatyaType.Max; type++ ) {
			if( IsGatyaOpen( type ) && !IsGatyaState( type, GatyaData.eState.NewEnd ) ) {
				return true;
			}
		}
		return false;
	}

	public EGatyaType GetSelectGatyaType()
	{
		return m_selectGatyaType;
	}

	public void SetSelectGatyaType( EGatyaType type )
	{
		m_selectGatyaType = type;
	}

	//============================================================
	// ステージ
	//============================================================
	private StageLevelData getStageLevelData( EStageType type, EStageLevel level )
	{
		// Both enums are used as array indices into the saved stage table.
		return data.aryStageData[(int)type].aryLevelData[(int)level];
	}

	public bool GetSaveDataLevelPlay( EStageType type, EStageLevel level )
	{
		return getStageLevelData( type, level ).canPlay != 0;
	}

	public void SetSaveDataLevelPlay( EStageType type, EStageLevel level, bool canPlay )
	{
		getStageLevelData( type, level ).canPlay = (byte)( canPlay ? 1 : 0 );
	}

	public uint GetSaveDataScore( EStageType type, EStageLevel level )
	{
		return getStageLevelData( type, level ).score;
	}

	public void SetSaveDataScore( EStageType type, EStageLevel level, uint score )
	{
		getStageLevelData( type, level ).score = score;
	}

	public ERank GetSaveDataRank( EStageType type, EStageLevel level )
	{
		return (ERank)getStageLevelData( type, level ).rank;
	}

	public void SetSaveDataRank( EStageType type, EStageLevel level, ERank rank )
	{
		getStageLevelData( type, level ).rank = (byte)rank;
	}

	public EStageType GetSelectStage()
	{
		return m_selectStage;
	}

	public void SetSelectStage( EStageType type )
	{
		m_selectStage = type;
	}

	public EStageLevel GetSelectStageLevel()
	{
		return m_selectStageLevel;
	}

	public void SetSelectStageLevel( EStageLevel level )
	{
		m_selectStageLevel = level;
	}

	//============================================================
	// プレゼント(条件ごとに受け取った段階をビットで持つ)
	//============================================================
	public bool IsSaveDataPresentFinish( EPresentCondition condition, int index )
	{
		// Each index is one bit of the condition's int; for example, index 2 tests mask 4. In C# a
		// shift count of 32 addresses the same bit as 0.
		return ( data.aryPresentState[(int)condition] & ( 1 << index ) ) != 0;
	}

	public void SetSaveDataPresentFinish( EPresentCondition condition, int index, bool finish )
	{
		if( finish ) {
			data.aryPresentState[(int)condition] |= ( 1 << index );
		} else {
			data.aryPresentState[(int)condition] &= ~( 1 << index );
		}
	}

	//============================================================
	// SNS(送信先ごとに済みをビットで持つ)
	//============================================================
	public bool IsSNS_Finish( SNSDefine.eSNS sns, SNSDefine.eTarget target )
	{
		// Twitter reads twitterState; every other SNS value reads facebookState.
		int state = ( sns == SNSDefine.eSNS.Twitter ) ? data.twitterState : data.facebookState;
		return ( state & ( 1 << (int)target ) ) != 0;
	}

	public void SetSNS_Finish( SNSDefine.eSNS sns, SNSDefine.eTarget target, bool finish )
	{
		int bit = 1 << (int)target;
		// The int is copied out, changed and then written back to the matching field, since
		// changing the local alone would not update the save data.
		int state = ( sns == SNSDefine.eSNS.Twitter ) ? data.twitterState : data.facebookState;
		state = finish ? ( state | bit ) : ( state & ~bit );
		if( sns == SNSDefine.eSNS.Twitter ) {
			data.twitterState = state;
		} else {
			data.facebookState = state;
		}
		// Marking a post as done stamps the current UTC time into the SNS post slot.
		// DateTimeUnlockCheck later reads that stamp.
		if( finish && target == SNSDefine.eTarget.PostMsg ) {
			data.aryTimeStamp[(int)DateTimeDefine.eType.SNSPost] = DateTimeDefine.Convert( System.DateTime.UtcNow );
		}
	}

	// 投稿から日数がたったら投稿をもう一度できるようにする
	public void DateTimeUnlockCheck()
	{
		// When IsUnlock reports that enough time has passed since the stored post time, the post
		// flag is cleared for both services. Clearing does not touch the stamp, because
		// SetSNS_Finish writes it only when finishing.
		System.DateTime postTime = DateTimeDefine.Convert( data.aryTimeStamp[(int)DateTimeDefine.eType.SNSPost] );
		if( DateTimeDefine.IsUnlock( DateTimeDefine.eType.SNSPost, ref postTime ) ) {
			SetSNS_Finish( SNSDefine.eSNS.Twitter, SNSDefine.eTarget.PostMsg, false );
			SetSNS_Finish( SNSDefine.eSNS.Facebook, SNSDefine.eTarget.PostMsg, false );
		}
	}
}
