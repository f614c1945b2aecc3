/*
 * Runs the main play scene as a phase state machine. awake reads the selected stage and tutorial
 * mode. load queues the stage scene, JSON parameters, UI, effects and sounds. start parses the
 * parameters, builds the MainGameBase tasks and calls gameStart. Each frame, update ticks the
 * tasks (except in Pause), updatePhase decides m_phaseNext, and changePhase runs the entry actions
 * of that phase, while lateUpdate handles dragging of up to three caught rabbits in Main and turns
 * each drag into a judge and bias. The rabbit and item-bubble managers report back through
 * CallbackUsakore and CallbackItemBubble, which score, set flags and request phases that the phase
 * loop then acts on.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using MainGame;

/// <summary>
/// メインゲームのプロセス
/// </summary>
public class MainGameDirector : DirectorBase
{
	/// <summary>
	/// キャッチしたウサギを放すまでの猶予時間
	/// </summary>
	private const float kCatchLimitTime = 0.5f;	
	
	/// <summary>
	/// 複数ウサギを同時キャッチできる最大数
	/// </summary>
	private const int kMaxSameTimeCatch = 3;
	
	/// <summary>
	/// チュートリアルのボタンID
	/// </summary>
	private const int kTutoOKBtnID = 0;
	
	/// <summary>
	/// シーン唯一のインスタンス
	/// </summary>
	private static MainGameDirector	s_m_instance	= null;

	#region Private
	/// <summary>
	/// フェーズ
	/// </summary>
	private enum ePhase
	{
		/// <summary>
		/// None is the initial phase, and in m_phaseNext it also means that no change is pending.
		/// </summary>
		None			= 0,	//!<	なし
		FadeIn			= 1,	//!<	フェードイン
		Start			= 2, 	//!<	スタート
		Main			= 3,	//!<	メイン
		/// <summary>
		/// Entered from CallbackUsakore when a rabbit falls while a bird bubble is active; it
		/// freezes play until the bird animation ends.
		/// </summary>
		BubbleBird		= 4,	//!<	バブルバード
		Finish			= 5,	//!<	ゲーム終了
		GameOver		= 6,	//!<	ゲームオーバー
		/// <summary>
		/// Only reachable from Main, and leaves to Main or FadeOut once the pause window has fully
		/// closed.
		/// </summary>
		Pause			= 7,	//!<	ポーズ
		Result_Start	= 8,	//!<	リザルト開始
		Result			= 9,	//!<	リザルト
		/// <summary>
		/// Has no entry action; updatePhase either restarts through gameStart or changes the game
		/// scene from here.
		/// </summary>
		FadeOut			= 10,	//!<	フェードアウト
		/// <summary>
		/// Shows the tutorial panel and, when OK or back is pressed, moves to whatever phase
		/// m_tutoPushBtnAfterPhase holds.
		/// </summary>
		TutoHowToPanel	= 11,	//!<	チュートリアル説明パネル
	}
	
	/// <summary>
	/// キャッチしたウサギの情報
	/// </summary>
	private class CatchUsaData
	{
		/// <summary>
		/// Null marks a free slot; catchUsaProc fills the first free slot that is not marked for
		/// release.
		/// </summary>
		public GameUsakore usa = null;				//!< 移動させているウサギの参照
		/// <summary>
		/// Set during a frame when the hold time runs out or the drag is judged a miss; the slot is
		/// emptied at the end of that rabbit's loop step.
		/// </summary>
		public bool usaRelease = false;				//!< ウサギを放す
		public float catchTimer = 0f;				//!< キャッチしている時間
		public Vector2 touchStartPos = Vector2.zero;	//!< タッチを始めた場所
		/// <summary>
		/// Rabbit position minus touch start, so touchStartPos + touchUsaOffset puts the rabbit
		/// back at the exact spot where it was caught.
		/// </summary>
		public Vector2 touchUsaOffset = Vector2.zero;	//!< タッチを始めた場所とウサギのオフセット
		/// <summary>
		/// Captured at catch and reapplied every frame, so the angle judgement always uses the
		/// orientation the rabbit had when touched.
		/// </summary>
		public float touchUsaSaveRotZ = 0f;				//!< 触った場所で止まっているときの回転値保存
		
		public CatchUsaData(){}
		//! ウサギ放す
		public void catchUsaRelease()
		{
			// On an empty slot this only resets the flag; on a held rabbit it also returns its
			// animation and turns its rigidbody back on before freeing the slot.
			usaRelease = false;
			if(usa != null){
				usa.HukuAnimReturn();
				usa.SetRigidbodyEnable(true);
			}
			usa = null;
		}
	}
	
	/// <summary>
	/// Changed only by changePhase, which assigns it after running the entry actions.
	/// </summary>
	private ePhase					m_phaseNow				= ePhase.None;							//!< フェーズ
	/// <summary>
	/// A single pending request; if several places write it in one frame the last write wins, and
	/// update consumes it after updatePhase.
	/// </summary>
	private ePhase					m_phaseNext				= ePhase.None;							//!< 次のフェーズ
	
	private UsakoreEntryManager		m_entryManager			= null; 								//!< 参加者の状態を管理するマネージャ	
	private UsakoreManager			m_usaMgr				= null;									//!< ウサギマネージャ
	/// <summary>
	/// Fixed array of kMaxSameTimeCatch (3) slots built in start, so at most three rabbits can be
	/// held together.
	/// </summary>
	private CatchUsaData[]			m_aryCatchUsa			= null;									//!< キャッチしているウサギ
	
	private UIMainGame				m_uiMainGame			= null;									//!< UIメインゲーム
	
	private GameScore				m_score					= null;									//!< スコア
	private GameTime				m_time					= null;									//!< 時間
	private GameAnnounce			m_announce				= null;									//!< アナウンス
	private ItemBubbleManager		m_itemBubbleMgr			= null;									//!< アイテムバブルマネージャ
	private GameFallOnsenEffect		m_fallOnsenEff			= null;									//!< ウサギが温泉に落ちるエフェクト
	private GameGroundEntryEffect	m_groundEntryEff		= null;									//!< 地面から出てくるエフェクト	
	private GameHukuLeaveEffect		m_hukuLeaveEff			= null;									//!< 福が置いていくウサギのエフェクトクラス
	private GameNoren				m_noren					= null;									//!< 暖簾
	private GameBG					m_BG					= null;									//!< 背景
	
	private PauseWindowTask			m_pauseWindow			= null;									//!< ポーズ時に表示するウィンドウ
	private ResultWindowTask		m_resultWindow			= null;									//!< リザルトウィンドウ
	/// <summary>
	/// Written by updatePhase in Finish or GameOver just before Result_Start reads it.
	/// </summary>
	private ResultWindowTask.eResultType	m_resultType;												//!< リザルトタイプ	
	
	private MainGameButtonCallback	m_buttonCallback		= null;									//!< ボタンコールバック
	
	/// <summary>
	/// Insertion order in start fixes the order of Init, Start, Update, Pause and Destroy calls on
	/// these tasks.
	/// </summary>
	private List<MainGameBase>		m_gameTask;														//!< ゲームで使用するタスク
	#endregion
	
	#region Private
	
	/* リトライに関するフラグ */
	private bool					m_retryFlg				= false;								//!< リトライフラグ
	/// <summary>
	/// Set through SetNextGameScene; a value other than None makes Pause go to FadeOut and FadeOut
	/// change scene.
	/// </summary>
	private EGameScene				m_nextGameScene			= EGameScene.None;						//!< 次のゲームシーン
	
	/* アイテムバブル関係 */
	private bool					m_entryItemBubble		= false;								//!< バブルを出現させる
	private GameItemBubble.eType	m_itemBubbleType;												//!< 出現させるバブルの種類
	
	/* バブルバード関係 */
	private bool					m_enableBirdBubble		= false;								//!< バブルバード出現するモード
	/// <summary>
	/// Filled by falls reported during bird mode, then each rabbit is released and given the fall
	/// effect when the bird finishes.
	/// </summary>
	private List<GameUsakore>		m_birdCatchUsaList;												//!< ゴールラインで止まっていたウサギのリスト
	private GameItemBubble			m_bubbleBird			= null;									//!< バブルバードの参照
	/// <summary>
	/// Set when a bird-mode fall reports param of 2 or more; Main turns it into GameOver only once
	/// bird mode has ended.
	/// </summary>
	private bool					m_reqGameOver			= false;								//!< ゲームオーバーリクエスト
	
	/* ステージに関するパラメータ */
	private EStageType				m_selStgType;													//!< 取得したステージ種類
	private EStageLevel				m_selStgLevel;													//!< 取得したステージレベル
	private ParamCommonStg			m_commonStgParam 		= null; 								//!< ステージの共通パラメータ
	private ParamStage				m_stgParam 				= null;									//!< ステージ固有パラメータ	
	
	/* チュートリアル変数 */
	private bool					m_nowTutorial			= false;								//!< チュートリアル状態
	private GameObject				m_tutoHowToPanel		= null;									//!< チュートリアル説明パネル
	private UICommonButtonCallback	m_comBtnCallback		= null;									//!< 共通ボタンコールバック
	/// <summary>
	/// Lets one panel phase serve both the first start (go to Start) and mid-game help (return to
	/// Main).
	/// </summary>
	private ePhase					m_tutoPushBtnAfterPhase	= ePhase.None;							//!< チュートリアル説明パネルを表示してボタンを押した後のフェーズ
	#endregion
		
	#region プロセス関数
	/// <summary>
	/// 開始時に実行
	/// </summary>
	protected override void awake()
	{
		// 選択しているステージ種類とレベルを取得
		m_selStgType = m_CoreGameManager.GetSelectStage();
		// Both values also pick the stage parameter resource in load and start, so they must stay
		// unchanged until start has run.
		m_selStgLevel = m_CoreGameManager.GetSelectStageLevel();
		
		// チュートリアルか設定
		m_nowTutorial = false;
		// Tutorial mode runs only while the save data says the tutorial is unfinished; the core
		// manager flag is written both ways so no stale value is left.
		if(!m_CoreGameManager.GetSaveDataTutorialFinish() ){
			m_CoreGameManager.SetTutorial(true);
			m_nowTutorial = true;
		}else{
			m_CoreGameManager.SetTutorial(false);
			m_nowTutorial = false;
		}
		
		if(UnityEngine.Debug.isDebugBuild){
			UnityEngine.Debug.Log("MainGame SelectStage Type = " + m_selStgType + " Level = " + m_selStgLevel );
		}
		// Published here and cleared in onDestroy, so GetInstance returns null outside this
		// scene's lifetime.
		s_m_instance = this;
		m_EnableCamera = false;
		// Created in awake because load calls m_uiMainGame.Load and m_entryManager.Load before
		// start runs.
		m_uiMainGame = new MainGame.UIMainGame();
		m_entryManager = new UsakoreEntryManager();
		
		// BGMを停止
		m_SoundManager.StopBGM( 0.5f );
		
		// 広告を消す
		SystemManager.GetAdManager().adHide();
	}
	
	/// <summary>
	/// ロード
	/// </summary>
	protected override void load()
	{
		// 読み込むインゲームシーンの決定
		switch (m_selStgType)
		{
		case EStageType.STG_01:
			// Each stage type loads its own scene additively; any unlisted type falls back to
			// stage 1.
			Application.LoadLevelAdditiveAsync(UISceneName.kStage_1);
			break;
		case EStageType.STG_02:
			Application.LoadLevelAdditiveAsync(UISceneName.kStage_2);
			break;
		case EStageType.STG_03:
			Application.LoadLevelAdditiveAsync(UISceneName.kStage_3);
			break;
		case EStageType.STG_04:
			Application.LoadLevelAdditiveAsync(UISceneName.kStage_4);
			break;
		default:
			Application.LoadLevelAdditiveAsync(UISceneName.kStage_1);
			break;
		}
		
		// パラメータ読み込み

		SystemIO systemIO = SystemManager.GetIO();
		
		// 共通設定パラメータ
		systemIO.ResourceLoad(EResource.PARAM, (uint)EParamDataType.CommonStgParam);
		
		// ステージ固有パラメータ
		uint stgID = ParamUtility.getResourceID_Stage(m_selStgType, m_selStgLevel);
		// The same ID is computed again in start to fetch the loaded text, so both calls depend on
		// the stage selection staying fixed.
		systemIO.ResourceLoad(EResource.PARAM, stgID);
		
		// UI読み込み
		m_uiMainGame.Load();
		
		m_usaMgr = UsakoreManager.GetInstance();
		// Turned off for this scene; the manager is a shared singleton, so the setting is global
		// to it.
		m_usaMgr.SetPanelDepthPathEnable(false);
		
		m_entryManager.Load();
		
		// メッセージ読み込み
		SystemManager.GetMessageManager().Load(EResourceMessage.GAME);
		
		// エフェクトリクエスト
		m_CoreGameManager.GetEffectManager().RequestLoad( EEffectType.Nugashi );
		// Effects are only requested here; they are expected to be ready before the game plays
		// them.
		m_CoreGameManager.GetEffectManager().RequestLoad( EEffectType.Nugashi_Best );
		m_CoreGameManager.GetEffectManager().RequestLoad( EEffectType.Yuge );
		m_CoreGameManager.GetEffectManager().RequestLoad( EEffectType.Star_2 );
		m_CoreGameManager.GetEffectManager().RequestLoad( EEffectType.Star );
		m_CoreGameManager.GetEffectManager().RequestLoad( EEffectType.Snow );
		m_CoreGameManager.GetEffectManager().RequestLoad( EEffectType.ItemGet );
		
		// BGMリクエスト
		m_SoundManager.LoadBGM( EBGMId.BGMID_001 );
		
		// SEリクエスト
		loadSE();
				
		
		if(m_nowTutorial){
			// The tutorial scene is loaded additively as well; start later finds its UI_tuto_main
			// object by name.
			Application.LoadLevelAdditiveAsync(UISceneName.kTutoGame);
			// チュートリアルメッセージ読み込み
			SystemManager.GetMessageManager().Load( EResourceMessage.TUTORIAL );
		}
	}
	
	/// <summary>
	/// SEリクエスト　リスト
	/// </summary>
	private void loadSE()
	{
		SoundManager	soundMng	= m_SoundManager;
		
		// Every effect sound the game phases play is requested here, including the ones
		// changePhase and the touch code use.
		soundMng.LoadSE( ESEId.SEID_006 );	// 決定
		soundMng.LoadSE( ESEId.SEID_007 );	// キャンセル
		soundMng.LoadSE( ESEId.SEID_008 );	// 決定２
		soundMng.LoadSE( ESEId.SEID_009 );	// 落下
		soundMng.LoadSE( ESEId.SEID_010 );	// 飛び出し
		soundMng.LoadSE( ESEId.SEID_011 );	// 暖簾
		soundMng.LoadSE( ESEId.SEID_012 );	// 飛距離
		soundMng.LoadSE( ESEId.SEID_013 );	// カウント
		soundMng.LoadSE( ESEId.SEID_014 );	// カウント終り

		soundMng.LoadSE( ESEId.SEID_015 );	// 余らせ進行不可
		
		soundMng.LoadSE( ESEId.SEID_017 );	// バブル出現
		soundMng.LoadSE( ESEId.SEID_018 );	// バブル消滅
		soundMng.LoadSE( ESEId.SEID_019 );	// バブル取得
		soundMng.LoadSE( ESEId.SEID_020 );	// バブル情報

		soundMng.LoadSE( ESEId.SEID_033 );	// ゲーム開始
		soundMng.LoadSE( ESEId.SEID_030 );	// ゲームオーバー
		soundMng.LoadSE( ESEId.SEID_031 );	// ゲームクリア
		
		soundMng.LoadSE( ESEId.SEID_021 );	// ポーズ表示
		soundMng.LoadSE( ESEId.SEID_022 );	// ポーズ非表示
	}
	
	/// <summary>
	/// 開始
	/// </summary>
	protected override void start()
	{
		TextAsset		textAsset;
		
		// 共通設定パラメータ読み込み
		textAsset	= SystemManager.GetIO().GetObj( EResource.PARAM, (uint)EParamDataType.CommonStgParam ) as TextAsset;
		// The parameter file is a JSON array and only its first element is used.
		ParamCommonStg[] commonParams		= JsonMapper.ToObject<ParamCommonStg[]>( textAsset.text );
		m_commonStgParam					= commonParams[0];
		
		// 失敗したとき
		if( m_commonStgParam == null ) {
			Debug.LogWarning("Failed Json Read = ParamCommonStg");
		}
		
		// ステージ固有パラメータ読み込み
		uint		resID	= ParamUtility.getResourceID_Stage( m_selStgType, m_selStgLevel );
		textAsset			= SystemManager.GetIO().GetObj( EResource.PARAM, resID ) as TextAsset;
		// Same pattern as the common parameters: the first array element holds this stage and
		// level.
		ParamStage[] stgParams		= JsonMapper.ToObject<ParamStage[]>( textAsset.text );
		m_stgParam			= stgParams[0];	
		if( m_stgParam == null ) {
			Debug.LogWarning("Failed Json Read = ParamStage");
		}
		
		// Recreated on each start; gameStart reuses it on retry without rebuilding.
		m_gameTask = new List<MainGameBase>();
		
		// UIメインゲームの初期化
		m_uiMainGame.Init();
		
		// スコアクラスの作成
		int[] rankNorma = {
			m_stgParam.getRankNorma(ERank.S),
			m_stgParam.getRankNorma(ERank.A),
			m_stgParam.getRankNorma(ERank.B),
			0
		};
		// Rank thresholds in order S, A, B, with 0 as the floor for the lowest rank.
		m_score = new GameScore(rankNorma);
		m_gameTask.Add(m_score);
				
		// 時間管理クラスの作成
		m_time = new GameTime();
		m_gameTask.Add(m_time);
		
		// アナウンスクラスの作成
		m_announce = new GameAnnounce();
		m_gameTask.Add(m_announce);
		
		// アイテムバブルマネージャの作成
		m_itemBubbleMgr = new ItemBubbleManager();
		m_gameTask.Add(m_itemBubbleMgr);
		
		// ウサギが温泉に落ちる演出クラスの作成
		m_fallOnsenEff = new GameFallOnsenEffect();
		m_gameTask.Add(m_fallOnsenEff);
		
		// 地面から出てくる演出クラスの作成
		m_groundEntryEff = new GameGroundEntryEffect();
		m_gameTask.Add(m_groundEntryEff);
		
		// 福はなれ演出クラスの作成
		m_hukuLeaveEff = new GameHukuLeaveEffect();
		m_gameTask.Add(m_hukuLeaveEff);
		
		// 暖簾クラスの作成
		m_noren = new GameNoren();
		m_gameTask.Add(m_noren);
		
		// 背景クラス
		m_BG = new GameBG( m_selStgType );
		m_gameTask.Add(m_BG);
		
		// ゲームロジックタスクの初期化
		foreach(MainGameBase task in m_gameTask){
			task.Init();
		}
		
		// リザルト画面タスクの作成
		m_resultWindow = new ResultWindowTask();
		// The result and pause windows are director tasks rather than m_gameTask entries, so
		// setGamePause does not pause them.
		this.AddTask<ResultWindowTask>(m_resultWindow);
		
		// ポーズ画面タスクの作成
		m_pauseWindow = new PauseWindowTask();
		this.AddTask<PauseWindowTask>(m_pauseWindow);
		
		//エントリーマネージャの初期化
		m_entryManager.Init();
		
		//ボタンの押下を判定するオブジェクトを探してスクリプトを参照する
		GameObject obj = GameObject.Find("MainGameButtonCallback");
		// If the object is not found the field stays null.
		if(obj != null){
			m_buttonCallback = obj.GetComponent<MainGameButtonCallback>();
		}
		
		
		// ウサギキャッチデータのインスタンス
		m_aryCatchUsa = new CatchUsaData[kMaxSameTimeCatch];
		for(int i = 0; i < m_aryCatchUsa.Length; i++){
			m_aryCatchUsa[i] = new CatchUsaData();
		}
		
		// コールバック設定
		UsakoreManager.GetInstance().SetCallbackUsakore( CallbackUsakore );
		m_itemBubbleMgr.SetCallback( CallbackItemBubble );
		
		// 広告を消す
		m_CoreGameManager.GetUICommonManager().SetVisible( UICommonManager.eRootType.AdSpace, false );
		
		// チュートリアル時は〇ボタンを？に入れ替える
		if(m_nowTutorial){
			GameObject poseButtonRoot = m_uiMainGame.GetRootObj( UIMainGame.eRootType.Pose_button );
			// In tutorial mode the pause button becomes a help button; pressing it opens the panel
			// instead of pausing.
			UISprite tuto_icon = Common.Utility.FindChild( poseButtonRoot, "pose_button/button_icon" ).GetComponent<UISprite>();
			tuto_icon.spriteName = "button_help";
			
			// チュートリアル説明パネル
			m_tutoHowToPanel = GameObject.Find("UI_tuto_main");
			// The panel is activated so the child collider and labels can be found, then
			// deactivated again at the end of this block.
			m_tutoHowToPanel.SetActiveRecursively(true);
			
			// 押せるオブジェクトにはColliderが付いているので、その子のコライダを探す
			Collider col = m_tutoHowToPanel.transform.GetComponentInChildren<Collider>();
			if(col != null){
				GameObject col_obj = col.gameObject;
				m_comBtnCallback = m_CoreGameManager.GetUICommonButtonCallback();
				// Button ID kTutoOKBtnID (0) is registered on the first collider under the panel
				// and polled in the TutoHowToPanel phase.
				m_comBtnCallback.CallbackSet(col_obj, kTutoOKBtnID);
			}
			
			// メッセージ
			Message tutoMsg = SystemManager.GetMessageManager().GetData( EResourceMessage.TUTORIAL );
			
			GameObject panel_pic = Common.Utility.FindChild( m_tutoHowToPanel, "16_camera/Anchor/Panel/tuto_pic" );
			GameObject msg_obj;
			UILabel	label;
			
			// Each entry pairs a label path under tuto_pic with the tutorial message number
			// written into it.
			LocalizeLabelData[] msg_param = 
			{
				new LocalizeLabelData("txt_midashi", 13),
				new LocalizeLabelData("txt_mees1", 14),
				new LocalizeLabelData("txt_mees2", 15),
				new LocalizeLabelData("txt_mees3", 16),
				new LocalizeLabelData("txt_mees4", 17),
			};
			
			// A missing object or label is skipped, so a panel layout without some labels still
			// loads.
			foreach( LocalizeLabelData msg_data in msg_param){
				msg_obj = Common.Utility.FindChild( panel_pic, msg_data.objPath );
				if(msg_obj != null){
					label = msg_obj.GetComponent<UILabel>();
					if(label != null){
						label.text = tutoMsg.GetString(msg_data.msgNo);
					}
				}
			}
			
			GameObject ok_btn_obj = Common.Utility.FindChild( m_tutoHowToPanel, "16_camera/Anchor/Panel/button/ok/txt" );
			if(ok_btn_obj != null){
				label = ok_btn_obj.GetComponent<UILabel>();
				if(label != null){
					label.text = SystemManager.GetSystemMessageNo(4);
				}
			}
			
			// Hidden until changePhase enters TutoHowToPanel.
			m_tutoHowToPanel.SetActiveRecursively(false);
		}
		// Created before gameStart, which clears it.
		m_birdCatchUsaList = new List<GameUsakore>();
		gameStart();
	}
	
	/// <summary>
	/// ゲームのスタート
	/// </summary>
	private void gameStart()
	{		
		// gameStart serves both the first start and a retry from FadeOut, so every per-play flag
		// is reset here.
		m_retryFlg = false;
		m_nextGameScene = EGameScene.None;
		
		m_phaseNow = ePhase.None;
		// m_phaseNow is None so nothing runs in updatePhase; the pending FadeIn is applied at the
		// end of the next update.
		m_phaseNext = ePhase.FadeIn;
		m_uiMainGame.SetVisibleMain( true );
		m_uiMainGame.SetVisible(UIMainGame.eRootType.Pose_button, true);
		// Optional UI parts are hidden at the start of each play; other code may show them again
		// during play.
		m_uiMainGame.SetVisible(UIMainGame.eRootType.GuideArrow, false);
		
		m_uiMainGame.SetVisible(UIMainGame.eRootType.HukuNiji, false);
		m_uiMainGame.SetVisible(UIMainGame.eRootType.Atugi, false);
		m_uiMainGame.SetVisible(UIMainGame.eRootType.Barrier, false);
		m_uiMainGame.SetVisible(UIMainGame.eRootType.Bubble, false);
		m_uiMainGame.SetVisible(UIMainGame.eRootType.KotoriAnim, false);
		m_uiMainGame.SetVisible(UIMainGame.eRootType.Ryuki, false);
		m_uiMainGame.SetVisible(UIMainGame.eRootType.Nugashi, false);
		
		m_BG.visible = true;
		
		// Start, unlike Init, runs on every play, so tasks reset their per-play state here.
		foreach(MainGameBase task in m_gameTask){
			task.Start();
		}
		
		m_entryManager.Start();
		// Frees any rabbits still held from a previous play before the new one begins.
		allUsaRelease();
		
		m_entryItemBubble = false;
		m_enableBirdBubble = false;
		m_bubbleBird = null;
		m_birdCatchUsaList.Clear();
		
		m_reqGameOver = false;
		
		// 制限時間設定
		m_time.SetTime(m_stgParam.time);
	}
	
	/// <summary>
	/// アップデート
	/// </summary>
	protected override void update()
	{
		// ポーズ中はゲームが止まる
		if(m_phaseNow != ePhase.Pause){
			// Tasks are skipped only in Pause; in TutoHowToPanel they still get Update but were
			// put into pause by setGamePause.
			foreach(MainGameBase task in m_gameTask){
				task.Update();
			}
		}
		
		// フェーズアップデート
		updatePhase();
		
		// Applying the request after updatePhase makes a phase chosen this frame take effect in
		// the same frame.
		if(m_phaseNext != ePhase.None){
			changePhase( m_phaseNext );
			m_phaseNext = ePhase.None;
		}
	}
	
	/// <summary>
	/// レイトアップデート
	/// </summary>
	protected override void lateUpdate()
	{
		// メイン状態はタッチによるユーザー操作が可能
		if( m_phaseNow == ePhase.Main ){
			// Touch runs after update, so a phase change applied this frame has already taken
			// effect before input is read.
			updateTouch();
		}
	}
	
	/// <summary>
	/// アップデートの最後に実行
	/// </summary>
	protected override void updateFinish()
	{
		// Clears the pause button flag every frame, so a press is seen by updatePhase only in the
		// frame it happened.
		m_buttonCallback.PushFlgClear();
	}
	
	/// <summary>
	///  プロセスを抜けるときに実行
	/// </summary>
	protected override void onDestroy()
	{
		s_m_instance = null;
	}
	
	/// <summary>
	///  何かを被せるか
	/// </summary>
	protected override void pauseStart()
	{
		// メイン状態以外なら処理しない
		if( m_phaseNow != ePhase.Main ) {
			// Interruptions outside Main are ignored, since other phases either have no running
			// play or already show a window.
			return;
		}
		
		//! チュートリアル
		if(m_nowTutorial){
			m_phaseNext = ePhase.TutoHowToPanel;
			// In tutorial mode an interruption opens the help panel and returns to Main afterward,
			// instead of the pause window.
			m_tutoPushBtnAfterPhase = ePhase.Main;
		}else{
			//! ポーズ状態へ
			m_phaseNext = ePhase.Pause;
		}
	}
	
	/// <summary>
	///  被せたものが消えた
	/// </summary>
	protected override void pauseEnd()
	{}
	
	/// <summary>
	/// Androidバックボタンを押したか
	/// </summary>
	/// <return>
	/// 捕食したかどうか　派生クラスで親ですべき時はすべき
	///					基本的にfalse プロセスのポップが主な機能なので。
	/// </return>
	protected override bool pushAndroidBackButton()
	{
		// Always returns false, so the back button is never consumed here; Main, Pause and the
		// tutorial panel poll ANDROID_BACK themselves.
		return false;
	}
	#endregion
	
	#region 内部用関数
	/// <summary>
	/// タッチの更新
	/// </summary>
	private void updateTouch()
	{		
		// タッチ座標取得
		Vector2 touchPos = m_InputManager.GetTouchPositionRate();
		
		// Moves the origin to the screen centre; for example a touch at (kScreenWidth, 0) becomes
		// (kScreenWidth/2, -kScreenHeight/2).
		touchPos.x -= UserDefine.kScreenWidth * 0.5f;
		touchPos.y -= UserDefine.kScreenHeight * 0.5f;
		
		// Bubbles are checked first, but both handlers see the same trigger, so one tap can grab a
		// bubble and a rabbit together.
		updateTouchItemBubble(touchPos);
		updateTouchUsakore(touchPos);
	}
	
	/// <summary>
	/// ウサギタッチ更新
	/// </summary>
	/// <param name="touchPos">
	/// A <see cref="Vector2"/>
	/// タッチ座標
	/// </param>
	private void updateTouchUsakore( Vector2 touchPos )
	{
		// A new touch catches rabbits; a release frees every slot and returns, so held rabbits get
		// no drag judgement on that frame.
		if( m_InputManager.IsTrigger( EInputCode.DECISION ) ) {
			catchUsaProc( touchPos );
		}else if( m_InputManager.IsRelease( EInputCode.DECISION ) ){
			foreach(CatchUsaData catchUsa in m_aryCatchUsa){
				catchUsa.catchUsaRelease();
			}
			return;
		}
		
		// キャッチしているウサギ
		foreach(CatchUsaData catchUsa in m_aryCatchUsa){
			// Empty slots are skipped, so only caught rabbits are timed and judged.
			if(catchUsa.usa == null){ continue;}
			
			catchUsa.catchTimer += Time.deltaTime;
			// The catch times out after kCatchLimitTime (0.5 s), e.g. about 30 frames at 60 fps,
			// and the rabbit is freed.
			if(catchUsa.catchTimer >= kCatchLimitTime){
				catchUsa.usaRelease = true;
			}else{
				/* タッチ始めの場所とウサギの位置を合わせる */
				
				// 福移動中はタッチした座標を保存し、開始点を重ねる
				Vector3 usaLP = catchUsa.usa.localPos;
				// The rabbit stays pinned to its catch position; the drag only feeds the judgement
				// below and does not move it.
				usaLP.x = catchUsa.touchStartPos.x + catchUsa.touchUsaOffset.x;
				usaLP.y = catchUsa.touchStartPos.y + catchUsa.touchUsaOffset.y;
				catchUsa.usa.localPos = usaLP;
				
				// とったときの向きは保存したZ回転を適用する
				catchUsa.usa.rotZ = catchUsa.touchUsaSaveRotZ;
				
				// タッチ座標のベクトル
				Vector2 v0 = touchPos - catchUsa.touchStartPos;
				// Drag length from the catch point; the direction is then normalised for the dot
				// product.
				float tweenLen = v0.magnitude;
				v0.Normalize();
				
				// ウサギのローカルベクトルで右向き
				Vector2 v1 = new Vector2( 1f, 0f );
				
				// ウサギのZ回転に合わせてローカルベクトルを回転させる
				Quaternion q = Quaternion.AngleAxis( catchUsa.usa.rotZ, Vector3.forward );
				// Local right axis rotated by the rabbit's saved Z angle, so v1 is the way it
				// faces in screen space.
				v1 = q * v1;
				
				// ウサギから見たタッチ座標の内積をとる 角度を求める
				float rota = Vector2.Dot( v0, v1 );
				rota = rota * 2 * 0.5f;
				
				// 左向きのとき移動方向を逆にする
				if( catchUsa.usa.direction == UsakoreBase.eDirection.Right ){
					rota *= 1f;
				}else{
					rota *= -1f;
				}
				// 角度に変換
				float nowAng = rota * 90;
				
				// With leaveAng 60 the threshold is 90 - 30 = 60; nowAng runs from -90 to 90,
				// where 90 is a drag straight along the facing.
				float Ang = 90f - (float)(m_commonStgParam.leaveAng * 0.5f);
				// With bestLeaveAng 20 the best threshold is 80, so nowAng from 80 to 90 is Best,
				// from 60 to 80 Normal, and below 60 Miss.
				float bestAng = 90f - (float)(m_commonStgParam.bestLeaveAng * 0.5f);
				
				// Drags shorter than 20 units are not judged, so small finger shakes neither
				// launch nor fail a rabbit.
				if(tweenLen >= 20f){
					GameUsakore.eHukuJudge			judge	= GameUsakore.eHukuJudge.Miss;
					// Miss keeps bias 1 because neither range below is entered.
					float							bias	= 1f;
					
					if( nowAng >= Ang ) {
						if( nowAng >= bestAng ) {
							judge = GameUsakore.eHukuJudge.Best;
							
							// Position inside the Best band, e.g. nowAng 85 with bestAng 80 gives
							// 5 / 10 = 0.5, halfway between leaveBestRateMin and Max.
							float	rate = (nowAng - bestAng) / ( 90f - bestAng );
							
							bias	= Mathf.Lerp(	(float)m_commonStgParam.leaveBestRateMin,
													(float)m_commonStgParam.leaveBestRateMax, rate );
						} else {
							judge			= GameUsakore.eHukuJudge.Normal;
							
							// Same mapping over the Normal band, e.g. nowAng 70 with Ang 60 gives
							// 10 / 30 = 0.33.
							float	rate	= (nowAng - Ang) / ( 90.0f - Ang );
							
							bias			= Mathf.Lerp(	(float)m_commonStgParam.leaveRateMin,
															(float)m_commonStgParam.leaveRateMax, rate );
						}
					}
					
					// Called for every judge including Miss; the judge and bias decide how the
					// rabbit leaves.
					catchUsa.usa.HukuAnimMove( tweenLen, judge, bias );

					// 失敗
					if(judge == GameUsakore.eHukuJudge.Miss){
						// A miss ends the hold at once and plays a sound.
						catchUsa.usaRelease = true;
						m_SoundManager.PlaySE( ESEId.SEID_031 );
					}
				}
			}
			// Release runs at the end of this rabbit's step, so a slot set for release here is
			// free for the next touch.
			if(catchUsa.usaRelease){
				catchUsa.catchUsaRelease();
			}
		}
	}
	
	/// <summary>
	/// ウサギのキャッチ
	/// </summary>
	/// <param name="touchPos">
	/// A <see cref="Vector2"/>
	/// タッチ座標
	/// </param>
	private void catchUsaProc( Vector2 touchPos )
	{
		// Returns an ID per touched rabbit, with -1 meaning no rabbit for that entry.
		int[] touchUsaIDs = m_entryManager.IsEntryUsakoreTouch( touchPos );
		
		foreach(int usaID in touchUsaIDs){
			// ウサギがタッチされてない
			if(usaID == -1){continue;}
			
			// Each touched rabbit takes the first free slot; once all three slots are full,
			// further rabbits are not caught.
			foreach( CatchUsaData catchUsa in m_aryCatchUsa ){
				// 放す予定のウサギはムシ
				if(catchUsa.usaRelease){ continue;}
				// 空き容量
				if(catchUsa.usa == null){
					catchUsa.usa = (GameUsakore)m_usaMgr.GetUsakore(usaID);
					// Physics is off while held so the forced position is kept; catchUsaRelease
					// turns it back on.
					catchUsa.usa.SetRigidbodyEnable( false );
					
					// 最初に触った場所を保存する
					catchUsa.touchStartPos = touchPos;
					catchUsa.catchTimer = 0f;
					
					// タッチ座標とウサギの座標オフセットを取得する
					catchUsa.touchUsaOffset.x = catchUsa.usa.localPos.x - touchPos.x;
					catchUsa.touchUsaOffset.y = catchUsa.usa.localPos.y - touchPos.y;
					// Saved so the angle judgement in updateTouchUsakore uses the facing at catch
					// time.
					catchUsa.touchUsaSaveRotZ = catchUsa.usa.rotZ;
					// Stops after one slot so a rabbit fills a single slot.
					break;	// キャッチ完了
				}
			}
		}
	}
	
	/// <summary>
	/// 全てのウサギを開放
	/// </summary>
	private void allUsaRelease()
	{
		// Clears every slot, giving held rabbits back to physics; called on start, on Finish and
		// GameOver, and when a rabbit starts its leave effect.
		foreach(CatchUsaData catchUsa in m_aryCatchUsa){
			catchUsa.catchUsaRelease();
		}
	}
	
	
	/// <summary>
	/// タッチによるアイテムバブルの処理
	/// </summary>
	/// <param name="touchPos">
	/// A <see cref="Vector2"/>
	/// タッチ座標
	/// </param>
	private void updateTouchItemBubble( Vector2 touchPos )
	{
		// Only a fresh touch can grab a bubble; holding does nothing.
		if( !m_InputManager.IsTrigger( EInputCode.DECISION ) ) {
			return;
		}
		
		int touchBubbleID = m_itemBubbleMgr.IsTouch( touchPos );
		if( touchBubbleID == -1 ) {
			return;
		}
		
		if(UnityEngine.Debug.isDebugBuild){
			Debug.Log("touchBubbleID = " + touchBubbleID );
		}
		// The item effect reaches this class through CallbackItemBubble.
		m_itemBubbleMgr.ItemGet( touchBubbleID );
	}
	
	#endregion
	
	#region フェーズ
	/// <summary>
	/// フェーズを切り替える
	/// </summary>
	/// <param name="nextPhase">次のフェーズ</param>
	private void changePhase(ePhase nextPhase)
	{
		// Entry actions run while m_phaseNow still holds the old phase; the new value is stored
		// only at the end.
		switch(nextPhase){
		case ePhase.FadeIn:
			m_SoundManager.PlayBGM( EBGMId.BGMID_001 );
			// The BGM starts with the fade-in, on both the first play and each retry.
			SystemManager.FadeIn(EFadeType.MASTER);
			break;
		case ePhase.Start:
			// ゲームスタートアナウンス
			m_announce.PlayAnnounce( GameAnnounce.eAnnoType.GameStart );
			break;
		case ePhase.Main:
			// Main is re-entered after Start, Pause, BubbleBird and the tutorial panel, so it
			// resumes rabbits, tasks and the timer each time.
			setGamePause(false);
			m_uiMainGame.SetVisible(UIMainGame.eRootType.Pose_button, true);
			m_itemBubbleMgr.SetBirdPause( false );
			break;
		case ePhase.BubbleBird:
			m_time.StopTimer();
			// Only active rabbits are frozen and the timer stops, so bird time does not count
			// against the limit.
			m_usaMgr.SetEnableUpdateUsakoreAll( false, UsakoreManager.eEnableMode.ActiveOnly );
			m_itemBubbleMgr.SetBirdPause( true );
			
			if(m_bubbleBird != null){
				// The bird animation is started here; updatePhase waits for it to finish.
				m_bubbleBird.HukuCatchBird();
			}
			break;
		case ePhase.Finish:
			// Held rabbits are dropped before the end announcement so nothing is dragged during
			// it.
			allUsaRelease();
			// フィニッシュアナウンス
			m_announce.PlayAnnounce( GameAnnounce.eAnnoType.Finish_Clear );
			break;
		case ePhase.GameOver:
			allUsaRelease();
			// ゲームオーバーアナウンス
			m_announce.PlayAnnounce( GameAnnounce.eAnnoType.Finish_GameOver );
			break;
		case ePhase.Pause:
			// Stops rabbits, tasks and the timer, hides the pause button and shows the window that
			// updatePhase then watches.
			setGamePause(true);
			m_uiMainGame.SetVisible(UIMainGame.eRootType.Pose_button, false);
			m_pauseWindow.Show();
			break;
		case ePhase.Result_Start:
			// Result data is built once when the result starts, from the current score and stage
			// parameters.
			ResultWindowTask.Data	rdata = new ResultWindowTask.Data();
			rdata.resultType 	= m_resultType;
			rdata.stgType		= m_selStgType;
			rdata.stgLev		= m_selStgLevel;
			rdata.rank			= m_score.nowRank;
			rdata.score 		= m_score.nowScore;
			rdata.rankBonus 	= m_stgParam.getRankBonus( m_score.nowRank );
			rdata.stgScoreRate 	= (float)m_stgParam.stgRate;
			rdata.pocketMoney	= m_CoreGameManager.GetMoney();
			
			// A negative money value is shown as its absolute value, e.g. -300 becomes 300.
			if(rdata.pocketMoney < 0){
				rdata.pocketMoney = -rdata.pocketMoney;
			}
			
			if(m_resultType == ResultWindowTask.eResultType.Finish){
				// The no-miss bonus is given only when time runs out, never on GameOver.
				rdata.noMissBonus = m_stgParam.nomissBonus;
			}else{
				rdata.noMissBonus = 0;
			}
			
			// チュートリアル時のゲームオーバーはスコアが0なので、1に修正
			if(m_nowTutorial && rdata.score <= 0){
				// A tutorial score of 0 or less is shown as 1.
				rdata.score = 1;
			}
			
			// All rabbits stop updating while the result window is shown.
			m_usaMgr.SetEnableUpdateUsakoreAll( false );
			
			m_resultWindow.SetParam( rdata );
			m_resultWindow.Show();
			break;
		case ePhase.Result:
			m_BG.visible = false;
			m_uiMainGame.SetVisibleMain( false );
			// Entering Result hides the background, main UI and rabbits.
			m_usaMgr.SetVisibleUsakoreAll( false );
			break;
		case ePhase.FadeOut:
			break;
			
		case ePhase.TutoHowToPanel:
			setGamePause( true );
			// Play is paused and the panel is shown until updatePhase sees OK or back.
			m_tutoHowToPanel.SetActiveRecursively(true);
			break;
		default:
			break;
		}
		// Stored last so the next updatePhase works on the new phase.
		m_phaseNow = nextPhase;
	}
	
	/// <summary>
	/// フェーズのアップデート
	/// </summary>
	private void updatePhase()
	{
		switch(m_phaseNow){
		case ePhase.FadeIn:
			// Waits while the master fade is still running.
			if( SystemManager.IsFade( EFadeType.MASTER ) ) {
				break;
			}
			if(m_nowTutorial){
				m_phaseNext = ePhase.TutoHowToPanel;
				// In tutorial mode the help panel is shown first and the game continues to Start
				// after OK.
				m_tutoPushBtnAfterPhase = ePhase.Start;
			}else{
				m_phaseNext = ePhase.Start;
			}
			break;
		case ePhase.Start:
			// Play begins only when the start announcement has ended.
			if(m_announce.IsAnnounce()){
				break;
			}
			
			m_phaseNext = ePhase.Main;
			break;
			
		case ePhase.Main:
			// 制限時間
			if( m_time.timeSecond <= 0 ) {
				// Time running out wins over pause and normal play in the same frame.
				m_phaseNext = ePhase.Finish;
			}
			// ポーズ
			else if(m_buttonCallback.GetPushFlg() == MainGameButtonCallback.ePush.Pause
				 || m_InputManager.IsTrigger(EInputCode.ANDROID_BACK))
			{
				// The pause button and the back key both open the pause window, or the help panel
				// in tutorial mode.
				m_SoundManager.PlaySE( ESEId.SEID_001 );
				if(m_nowTutorial){
					// チュートリアルならポーズ状態ではなく助言状態に戻る
					m_phaseNext = ePhase.TutoHowToPanel;
					m_tutoPushBtnAfterPhase = ePhase.Main;
				}else{
					m_phaseNext = ePhase.Pause;
				}
			}
			// メイン
			else {
				// 参加者の処理
				m_entryManager.Update();
				
				// バブルアイテムの出現リクエスト結果を見て出す
				if(m_entryItemBubble){
					// The flag is cleared first so one rank-up creates one bubble.
					m_entryItemBubble = false;
					m_itemBubbleMgr.CreateItemBubble(m_itemBubbleType, (float)m_stgParam.bubbleSpd, 0.3f);
				}
				
				// ゲームオーバー
				if(m_reqGameOver && !m_enableBirdBubble){
					// A game over requested during bird mode waits here until BubbleBird has
					// ended.
					m_reqGameOver = false;
					m_phaseNext = ePhase.GameOver;
				}
			}
			break;
			
		case ePhase.BubbleBird:
			// Waits for the bird animation to end before releasing the rabbits it caught.
			if(m_bubbleBird != null && m_bubbleBird.IsHukuCatchAnimFinish() ) {
				foreach(GameUsakore usa in m_birdCatchUsaList){
					// Each caught rabbit leaves with a Normal judge and gets the fall effect that
					// CallbackUsakore held back.
					usa.HukuLeave(GameUsakore.eHukuJudge.Normal);
					playAnimFallOnsenEffect(usa);
				}		
				
				m_bubbleBird.Destroy();
				m_bubbleBird = null;
				m_birdCatchUsaList.Clear();
				// Bird mode ends, so the next fall in Main is handled normally again.
				m_enableBirdBubble = false;
				m_phaseNext = ePhase.Main;
			}
			break;
			
		case ePhase.Finish:
			// Waits for the finish announcement before opening the result.
			if(m_announce.IsAnnounce()){
				break;
			}
			
			m_resultType = ResultWindowTask.eResultType.Finish;
			m_phaseNext = ePhase.Result_Start;
			break;
			
		case ePhase.GameOver:
			// Same wait for the game over announcement; only m_resultType differs.
			if(m_announce.IsAnnounce()){
				break;
			}
			
			m_resultType = ResultWindowTask.eResultType.GameOver;
			m_phaseNext = ePhase.Result_Start;
			break;
			
		case ePhase.Pause:
			// ウィンドウ表示中
			if(m_pauseWindow.IsShow()){
				// Waits while the window is shown and until its close has fully finished.
				break;
			} else if(!m_pauseWindow.IsShowCloseFinish()) {
				break;
			}
			
			// リトライ
			if(m_retryFlg){
				// Retry and scene change both go through FadeOut, which does the actual work.
				m_phaseNext = ePhase.FadeOut;
			}
			// ゲーム内シーン遷移
			else if(m_nextGameScene != EGameScene.None){
				m_phaseNext = ePhase.FadeOut;
			}
			// ポーズ終了
			else{
				// With neither flag set, closing the window just resumes play.
				m_phaseNext = ePhase.Main;
			}
			break;
			
		case ePhase.Result_Start:
			// リザルトウィンドウ表示中
			if(!m_resultWindow.IsShowCloseFinish()){
				break;
			}
			
			m_phaseNext = ePhase.Result;
			break;
		case ePhase.Result:
			// ウィンドウ表示中
			if(m_resultWindow.IsShow()){
				break;
			}
			
			// Waits for the window to be hidden and its close to finish before leaving.
			if(!m_resultWindow.IsShowCloseFinish()){
				break;
			}
			
			m_phaseNext = ePhase.FadeOut;
			break;
			
		case ePhase.FadeOut:
			// ゲーム内リトライ
			if(m_retryFlg){
				// ゲームスタートへ
				gameStart();
			}
			// シーン遷移
			else{
				// Stays in FadeOut every frame until a retry or a scene is set.
				if(m_nextGameScene != EGameScene.None){
					// 終了処理
					gameEnd();
					// Tasks and effects are torn down before the scene change, and the target is
					// reset so the change is asked for once.
					m_CoreGameManager.ChangeGameScene(m_nextGameScene);
					m_nextGameScene = EGameScene.None;
				}
			}
			break;
			
		case ePhase.TutoHowToPanel:
			// OKボタン
			if(m_comBtnCallback.IsPushFlg(kTutoOKBtnID) || m_InputManager.IsTrigger(EInputCode.ANDROID_BACK)){
				m_SoundManager.PlaySE(ESEId.SEID_001);
				
				m_tutoHowToPanel.SetActiveRecursively(false);
				// Goes to Start on the first entry or back to Main for mid-game help.
				m_phaseNext = m_tutoPushBtnAfterPhase;
			}
			
			// Flags are cleared every frame in this phase, so a press made while the panel is
			// hidden is not seen here.
			m_comBtnCallback.PushFlgClear();
			break;
		default:
			break;
		}
	}
	#endregion

	/// <summary>
	/// ゲームのポーズ・ゲームアクティブ切替
	/// </summary>
	/// <param name="pause">ポーズの場合はtrue、ゲーム中はfalse</param>
	private void setGamePause(bool pause)
	{
		// Only active rabbits are switched, the same mode BubbleBird uses.
		m_usaMgr.SetEnableUpdateUsakoreAll( !pause, UsakoreManager.eEnableMode.ActiveOnly );
		
		foreach(MainGameBase obj in m_gameTask){
			obj.Pause(pause);
		}
		
		if(pause){
			// The timer is handled last so it follows the same pause state as the tasks.
			m_time.StopTimer();
		}else{
			m_time.StartTimer();
		}
	}
	
	/// <summary>
	/// ゲームの終了処理
	/// </summary>
	private void gameEnd()
	{
		// Called only before a scene change; a retry keeps everything and calls gameStart.
		m_entryManager.Destroy();
		
		m_CoreGameManager.GetEffectManager().DestroyAllEffectCamera();
		
		foreach(MainGameBase obj in m_gameTask){
			obj.Destroy();
		}
	}
	
	/// <summary>
	/// 温泉に落ちるエフェクトを再生（音付き）
	/// </summary>
	/// <param name="usa">
	/// A <see cref="UsakoreBase"/>
	/// </param>
	private void playAnimFallOnsenEffect( UsakoreBase usa)
	{		
		// The effect plays at the rabbit's x position, then the sound, then the entry manager is
		// told of the fall.
		m_fallOnsenEff.PlayAnim(usa.localPos.x);
		m_SoundManager.PlaySE( ESEId.SEID_009 );
		m_entryManager.UsakoreFallOnsen(usa);
	}	
	
	/// <summary>
	/// ウサギが飛び立ったときスコアに加算する
	/// </summary>
	/// <param name="addScore">
	/// A <see cref="System.Int32"/>
	/// 加算スコア
	/// </param>
	private void addScoreProc(int addScore)
	{
		if(UnityEngine.Debug.isDebugBuild){
			Debug.Log("AddScore = " + addScore);
		}
		// A rank-up requests a Normal bubble, which the Main phase creates on a later frame.
		if(m_score.AddScore(addScore) == GameScore.eAddScoreResult.RankUp){
			m_entryItemBubble = true;
			m_itemBubbleType = GameItemBubble.eType.Normal;
		}
	}
	
	/// <summary>
	/// 地面から出てくる演出コール
	/// </summary>
	/// <param name="localPos">
	/// A <see cref="Vector3"/>
	/// アニメーション位置
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// エントリーしているウサギのID
	/// </returns>
	public int PlayAnimGroundEntryEffect( Vector3 localPos )
	{
		m_SoundManager.PlaySE( ESEId.SEID_010 );
		// Returns what m_groundEntryEff.PlayAnim returns for the given position.
		return m_groundEntryEff.PlayAnim( localPos );
	}
	
	/// <summary>
	/// 福が置いていくウサギエフェクトを再生
	/// </summary>
	/// <param name="localPos">
	/// A <see cref="Vector3"/>
	/// 再生開始位置
	/// </param>
	/// <param name="type">
	/// A <see cref="GameHukuLeaveEffect.eType"/>
	/// アニメーションのタイプ
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// アニメーションを追加したウサギのID
	/// </returns>
	public int PlayAnimHukuLeaveEffect( Vector3 localPos, GameHukuLeaveEffect.eType type )
	{
		// Returns what m_hukuLeaveEff.PlayAnim returns for the given position and type.
		return m_hukuLeaveEff.PlayAnim( localPos, type );
	}
	
	/// <summary>
	/// 暖簾の演出を再生する
	/// </summary>
	public void PlayAnimNoren()
	{
		// Public entry point so other game objects can trigger the noren effect through
		// GetInstance.
		m_noren.PlayAnim();
	}
	
	/// <summary>
	/// ウサギからのコールバック
	/// </summary>
	/// <param name="msg">
	/// A <see cref="UsakoreManager.eMSG"/>
	/// </param>
	/// <param name="param">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void CallbackUsakore(UsakoreManager.eMSG msg, int usaID, int param)
	{
		// Messages for an ID the manager cannot resolve are ignored.
		GameUsakore usa = (GameUsakore)m_usaMgr.GetUsakore(usaID);
		if(usa == null){return;}
		
		switch(msg){
		case UsakoreManager.eMSG.HukuTakeOff:
		case UsakoreManager.eMSG.HukuTakeOff_Best:
			// ウサギが飛び立った
			addScoreProc(param);
			break;
		case UsakoreManager.eMSG.FallToOnsen:
			// 温泉に落下
			// ゲームオーバー判定
			if(m_phaseNow == ePhase.Main && param >= 1){
				// チュートリアル中は落下しても大丈夫！
				if(m_nowTutorial){
					// In tutorial mode this break leaves only the switch, so the bird check and
					// fall effect below still run.
					break;
				}
				
				// ゲームオーバーフェーズへ
				m_phaseNext = ePhase.GameOver;
			}
			break;
		case UsakoreManager.eMSG.HukuLeaveStart:
			// 置いていくウサギ演出開始
			allUsaRelease();
			break;
		default:
			break;
		}
		
		// ウサギがゴールに立ったときにバブルバードを出す条件
		if(m_enableBirdBubble
			&& msg == UsakoreManager.eMSG.FallToOnsen
			&& m_phaseNow == ePhase.Main
			&& param >= 1
		  ){
			// 落下したウサギのリストに追加
			m_birdCatchUsaList.Add( usa );
			
			// Overwrites the GameOver request set in the switch above, so a fall during bird mode
			// goes to BubbleBird instead.
			m_phaseNext = ePhase.BubbleBird;
			
			if(param >= 2){
				// With param of 2 or more the game over is only deferred until the bird ends.
				m_reqGameOver = true;
			}
			
			// Returning skips the fall effect here; it is played when BubbleBird ends.
			return;
		}
		
		// 温泉に落下アニメーション　プレイ
		if(msg == UsakoreManager.eMSG.FallToOnsen){
			// A fall that is not caught by the bird plays its effect right away.
			playAnimFallOnsenEffect(usa);
		}
	}
	
	/// <summary>
	/// アイテムバブルのマネージャからのコールをここで受ける
	/// </summary>
	/// <param name="msg">
	/// A <see cref="ItemBubbleManager.eMSG"/>
	/// </param>
	/// <param name="bubbleID">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="param">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void CallbackItemBubble(ItemBubbleManager.eMSG msg, int bubbleID, int param)
	{
		switch(msg){
		case ItemBubbleManager.eMSG.BonunsAddScore:
			// ボーナススコアを取得した
			GameScore.eAddScoreResult result = m_score.AddScore(param);
			// Bonus score follows the same rank-up rule as addScoreProc.
			if(result == GameScore.eAddScoreResult.RankUp){
				m_entryItemBubble = true;
				m_itemBubbleType = GameItemBubble.eType.Normal;
			}
			break;
		case ItemBubbleManager.eMSG.EntryBirdLine:
			m_enableBirdBubble = true;
			// Keeps the bubble so BubbleBird can start its animation and later destroy it.
			m_bubbleBird = m_itemBubbleMgr.GetBubble(bubbleID);
			break;
		case ItemBubbleManager.eMSG.AddTime:
			// param is added to the game timer.
			m_time.AddTime(param);
			break;
		}
	}
	
	#region 外部用関数
	/// <summary>
	/// リトライ
	/// </summary>
	public void SetRetryFlg()
	{
		// Read by the Pause and FadeOut phases; gameStart clears it.
		m_retryFlg = true;
	}
	
	/// <summary>
	/// 移動するゲームシーンを設定
	/// </summary>
	/// <param name="nextGameScene"></param>
	public void SetNextGameScene( EGameScene nextGameScene )
	{
		// Also read by Pause and FadeOut; the scene changes once FadeOut sees a value other than
		// None.
		m_nextGameScene = nextGameScene;
	}
	
	/// <summary>
	/// チュートリアルか判定
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// trueならチュートリアル状態
	/// </returns>
	public bool IsTutorial() {
		// Fixed in awake for the whole scene.
		return m_nowTutorial;
	}
	
	/// <summary>
	/// UIの取得
	/// </summary>
	/// <returns>
	/// A <see cref="UIMainGame"/>
	/// </returns>
	public UIMainGame GetUIMainGame()
	{
		return m_uiMainGame;
	}

	/// <summary>
	/// ボタンコールバックの取得
	/// </summary>
	/// <returns>
	/// A <see cref="MainGameButtonCallback"/>
	/// </returns>
	public MainGameButtonCallback GetButtonCallback() {
		return null;
	}
	
	/// <summary>
	/// 共通ステージパラメータの取得
	/// </summary>
	/// <returns>
	/// A <see cref="ParamCommonStg"/>
	/// </returns>
	public ParamCommonStg GetCommonStgParam() {
		// Null until start has parsed the parameters.
		return m_commonStgParam;
	}
	
	/// <summary>
	/// ステージパラメータの取得
	/// </summary>
	/// <returns>
	/// A <see cref="ParamStage"/>
	/// </returns>
	public ParamStage GetStgParam() {
		// Also set in start, so callers before start get null.
		return m_stgParam;
	}
	
	/// <summary>
	/// インスタンス取得
	/// </summary>
	/// <returns>
	/// A <see cref="MainGameDirector"/>
	/// </returns>
	public static MainGameDirector GetInstance()
	{
		// Null before awake and after onDestroy.
		return s_m_instance;
	}
	#endregion
}
