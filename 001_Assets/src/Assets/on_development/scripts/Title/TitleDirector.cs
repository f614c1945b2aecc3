/*
 * Runs the title screen. A phase machine in TitleDirector fades in, waits for button presses, can
 * open a staff-roll window, and fades out into the Plaza scene. Buttons in the UI scene set flags
 * on TitleButtonCallback and on the shared UICommonButtonCallback. update reads those flags in the
 * Main phase and clears them, so each press is handled at most once. update only picks
 * m_nextPhase; changePhase then does the entry work for that phase and records it. UITitle loads
 * the title UI scene additively, then Init finds its parts by path and swaps the logo sprites and
 * label text for the current language.
 */
using UnityEngine;


/// <summary>
/// Holds the last title button pressed until the director reads it; the UI calls Callback_Start or
/// Callback_Close, and each call overwrites the previous flag.
/// </summary>
public class TitleButtonCallback : MonoBehaviour
{    
    private ePush m_pushButton;
    public enum ePush
    {
        None,      
        Start,
        Close,    
    };
    /// <summary>
    /// Starts with no press recorded, so a stale value cannot trigger a phase change on the first
    /// frame.
    /// </summary>
    void Start(){ PushFlgClear(); }
    public void PushFlgClear(){ m_pushButton = ePush.None; }
    public ePush GetPushFlg(){ return m_pushButton; }
    public void Callback_Start(){ m_pushButton = ePush.Start; }
    public void Callback_Close(){ m_pushButton = ePush.Close; }
}

public class TitleDirector : DirectorBase
{
    //##################################
    //# ENUM
    //##################################
	private enum ePhase
	{		
		None,
		Fade_In,
		Start,
		Main,
        StaffRoll,
		Fade_Out,      
	}

    //##################################
    //# Variable
    //##################################
	private ePhase	m_nowPhase;				
	/// <summary>
	/// Set by update or by start and applied by changePhase at the end of update; None means stay
	/// in the current phase.
	/// </summary>
	private ePhase	m_nextPhase;			
	private float	m_timer;				//ボタン入力待ち時間
    /// <summary>
    /// Taken from the scene object named TitleButtonCallback in start, and only if that object is
    /// found.
    /// </summary>
    private TitleButtonCallback    m_callbackButton;
    private Title.UITitle			m_uiTitle;
    private UICommonManager         m_uiCommon;
    private UICommonButtonCallback  m_commonCallbackButton;
    /// <summary>
    /// Exists only while the StaffRoll phase runs; it is created in changePhase and destroyed and
    /// nulled once IsEnd reports true.
    /// </summary>
    private Title.StaffRollWindowTask m_staffRollWindow;

    //##################################
    //# PUBLIC
    //#  virtual func.
    //##################################
	protected override void awake()
	{
        // Creates the UITitle wrapper here so that load can start loading its UI scene before
        // start calls Init.
        m_EnableCamera = false;
        m_uiTitle = new Title.UITitle();
        m_uiCommon = m_CoreGameManager.GetUICommonManager();
	}

	protected override void load()
	{
		m_uiTitle.Load();
        // Loads the same BGM that changePhase plays on entering Fade_In.
        m_SoundManager.LoadBGM( EBGMId.BGMID_000 );         //==== ロード ===
        m_uiCommon.LoadLocalizeText( UICommonManager.eLocalize.Title );
	}

	protected override void start()
	{
        m_commonCallbackButton = m_CoreGameManager.GetUICommonButtonCallback();
        
        // Must run before any UITitle.SetVisible call, because Init builds the array that those
        // calls index.
        m_uiTitle.Init();

		m_nowPhase  = ePhase.None;
		// Leaving m_nowPhase at None and queuing Fade_In means the first update runs no case and
		// then enters Fade_In through changePhase.
		m_nextPhase = ePhase.Fade_In;

        //===============================================
        // コールバック
        GameObject tmpGO;
		tmpGO  = GameObject.Find("TitleButtonCallback");
		if(tmpGO != null) 
        {
            m_callbackButton = tmpGO.GetComponent<TitleButtonCallback>();
        }
        m_uiCommon.SetVisible( UICommonManager.eRootType.ButtonList_Title, true );
        m_uiTitle.SetVisible( true );
        // The staff roll is hidden at first; CharaList is hidden here too and shown again when
        // Fade_In is entered.
        m_uiTitle.SetVisible( Title.UITitle.eRootType.StaffRoll, false );
        m_uiTitle.SetVisible( Title.UITitle.eRootType.CharaList, false );

        
        m_CoreGameManager.UpdateSoundButton();
        
        m_uiCommon.Localize( UICommonManager.eLocalize.Title );
	}
	
    //##################################
    //# C.F.UpdateTask
    //# 更新処理 
	protected override void update()
	{
        switch (m_nowPhase)
        {
            case ePhase.Fade_In:
                // Waits frame by frame until the master fade ends; only then does the screen move
                // on.
                if( SystemManager.IsFade( EFadeType.MASTER ) == true )
                {
                    break;
                }
                m_nextPhase = ePhase.Start;
                break;
            case ePhase.Start:
                // Start lasts exactly one frame before Main is entered.
                m_nextPhase = ePhase.Main;
                break;
            case ePhase.Main:
                {
                    // A Start press queues Fade_Out, but a common button handled below can
                    // overwrite m_nextPhase in the same frame; for example, Start and Staff
                    // together end in StaffRoll.
                    if( m_callbackButton.GetPushFlg() == TitleButtonCallback.ePush.Start )
                    {
                        m_SoundManager.PlaySE( ESEId.SEID_001 );
                        m_nextPhase = ePhase.Fade_Out;
                    }
                    // Both flag sets are cleared every Main frame, so a press that does not match
                    // a case here is dropped rather than kept for later.
                    m_callbackButton.PushFlgClear();

                    switch( m_commonCallbackButton.GetPushFlg() )
                    {
                    case UICommonButtonCallback.ePush.HP:
                        {
                            m_SoundManager.PlaySE( ESEId.SEID_001 );
                            Application.OpenURL( AppDefine.kOfficialSiteURL );
                        }
                        break;
                    case UICommonButtonCallback.ePush.OnlineStore:
                        {
                            m_SoundManager.PlaySE( ESEId.SEID_001 );
                            Application.OpenURL( AppDefine.kOnlineStoreURL ); 
                        }
                        break;
                    case UICommonButtonCallback.ePush.Staff:
                        {
                            m_SoundManager.PlaySE( ESEId.SEID_001 );
                            m_nextPhase = ePhase.StaffRoll;
                        }
                        break;
                    case UICommonButtonCallback.ePush.Sound:
                        {
                            m_SoundManager.PlaySE( ESEId.SEID_001 );
                            // Toggles the volume first and then refreshes the button art, so the
                            // icon reflects the new setting.
                            m_CoreGameManager.SwitchSoundVolumeON_Off();            // 音量切り替え
                            m_CoreGameManager.UpdateSoundButton();                  // ボタンの見た目切り替え
                        }
                        break;
                    }
                    m_commonCallbackButton.PushFlgClear();
                }
                break;
            case ePhase.StaffRoll:
                // Polled each frame; returning to Main runs changePhase again, which shows the
                // start button, logo and button list and calls adShow again.
                if( m_staffRollWindow.IsEnd() == true )
                {
                    m_staffRollWindow.Destroy();
                    m_staffRollWindow = null;
                    m_nextPhase = ePhase.Main;
                }
                break;
            case ePhase.Fade_Out:
                // After the fade-out ends, this case keeps running each frame until the scene
                // change takes effect, because no further phase is queued.
                if( SystemManager.IsFade( EFadeType.MASTER ) == true )
                {
                    break;
                }
                m_uiCommon.SetVisibleAll( false );
                m_CoreGameManager.ChangeGameScene( EGameScene.Plaza );                
                break;
        }

        // フェーズの変更
        if( m_nextPhase != ePhase.None )
        {
            changePhase( m_nextPhase );
            m_nextPhase = ePhase.None;
        }
	}
	
    //##################################
    //# C.F.DirectorBase
    //# 更新処理の最後
	protected override void updateFinish(){
        // Runs after update, clearing the title button flag again so that no press carries into
        // the next frame.
        m_callbackButton.PushFlgClear();
	}

    //##################################
    //# PUBLIC
    //#  virtual func.
    //##################################
    protected override void onDestroy()
    {
    }

    //##################################
    //# PUBLIC
    //#  外部から操作
    //##################################

    //##################################
    //# C.F.DirectorBase
    //# 一時停止開始
    protected override void pauseStart()
    {
    }

    //##################################
    //# C.F.DirectorBase
    //# 一時停止終了
    protected override void pauseEnd()
    {
    }

    //##################################
    //# C.F.DirectorBase
    //# Androidのバックボタン押下
    protected override bool pushAndroidBackButton()
    {
        // Only Main and StaffRoll respond; in every other phase the back button does nothing here.
        switch( m_nowPhase )
        {
        case ePhase.Main:       // メイン部分なら終了しちゃう
            m_SoundManager.PlaySE( ESEId.SEID_001 );
            // Game data is saved before Application.Quit so that progress is written before the
            // app exits.
            SystemManager.GameDataSave();
            Application.Quit();
            break;
        case ePhase.StaffRoll:
            m_SoundManager.PlaySE( ESEId.SEID_001 );
            if( m_staffRollWindow != null )
            {
                // Only asks the window to close; the return to Main happens later, when update
                // sees IsEnd.
                m_staffRollWindow.Close();
            }
            break;
        }
        // trueを返すと、SystemManagerでワーニング&自分で終了
        // falseを返すと、何もせずバックボタンを終了する
        return false;       
    }



    //##################################
    //# PRIVATE
    //#  Function
    //##################################

    //##################################
    //# フェーズ遷移
    private void changePhase( ePhase nextPhase )
    {
        // Does the one-time entry work for nextPhase and then records it, so each phase's UI and
        // ad calls run once per entry.
        switch (nextPhase)
        {
            case ePhase.Fade_In:
                //-----------------
                // UI表示
                m_uiTitle.SetVisible( Title.UITitle.eRootType.LogoElnoLor, false );
                m_uiTitle.SetVisible( Title.UITitle.eRootType.LogoTeldanor, false );
                m_uiTitle.SetVisible( Title.UITitle.eRootType.CharaList, true );
                m_CoreGameManager.GetUICommonManager().SetVisible( UICommonManager.eRootType.AdSpace, true );


                
                //-----------------
                // BGM
                m_SoundManager.PlayBGM( EBGMId.BGMID_000 );
                
                
                //-----------------
                // フェード・イン
			    SystemManager.FadeIn( EFadeType.MASTER );			    
			    // BGM starts before the fade-in, so music is already playing as the screen
			    // appears.
			    break;

            case ePhase.Start:
                break;

            case ePhase.Main:
                // Paired with adHide in the Fade_Out entry.
                SystemManager.GetAdManager().adShow();
                // UI表示
                m_uiTitle.SetVisible( Title.UITitle.eRootType.StartButton, true );
                m_uiTitle.SetVisible( Title.UITitle.eRootType.TitleLogo, true );
                m_uiCommon.SetVisible( UICommonManager.eRootType.ButtonList_Title, true );

                if( m_CoreGameManager.IsTutorial() == false )
                {
                    
                }
                break;
            case ePhase.StaffRoll:
                m_uiTitle.SetVisible( Title.UITitle.eRootType.StartButton, false );
                m_uiTitle.SetVisible( Title.UITitle.eRootType.TitleLogo, false );
                m_uiCommon.SetVisible( UICommonManager.eRootType.ButtonList_Title, false );
                {
                    // The window gets the shared UITitle and the title button callback, so it
                    // drives its own part of the UI and reads presses from the same component.
                    Title.StaffRollWindowTask.Data wkData = new Title.StaffRollWindowTask.Data();
                    wkData.uiTitle = m_uiTitle;
                    wkData.btnCallback = m_callbackButton;
                    m_staffRollWindow = new Title.StaffRollWindowTask(wkData);
                }
                m_staffRollWindow.Show();
                // Show is called before AddTask, so the window is visible before the task is
                // registered.
                AddTask(m_staffRollWindow); 
                break;

            case ePhase.Fade_Out:
                // Hides the ad and starts the fade that update waits on before changing scene.
                SystemManager.GetAdManager().adHide();
			    SystemManager.FadeOut( EFadeType.MASTER );
                break;
        }
        m_nowPhase = nextPhase;
    }
    //##################################
    //# ボタンの入力切り替え
    void setButtonTouchFlg( bool yesTouch, GameObject go )
    {
        // A null object is ignored, so callers can pass a lookup result without checking it.
        if( go == null )
        {
            return;
        }
        // GetComponentsInChildren without includeInactive returns only colliders on active
        // objects, so colliders on hidden children keep their state.
        BoxCollider[] childBoxCollider = go.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider obj in childBoxCollider) 
        {
            obj.enabled = yesTouch;   
        }
    }
}

//#################################################
//#
//# UITitle
//#
//#################################################
namespace Title
{
    /// <summary>
    /// Wraps the title UI scene; Load must come first, then Init once the scene objects exist, and
    /// only then can GetRootObj or SetVisible be used.
    /// </summary>
    public class UITitle
    {
        public enum eRootType
        {
            BG = 0,
            StartButton,
            CharaList,
            EffYuge,
            Cloud,
            TitleLogo,
            StaffRoll,
            LogoTeldanor,
            LogoElnoLor,
            Max,
        }

        private GameObject      m_root;
        private GameObject[]    m_aryGameObj;

        public void Load()
        {
            // The load is asynchronous, so the "UI title" object may not exist until later; Init
            // relies on it being present when it runs.
            Application.LoadLevelAdditiveAsync( UISceneName.kTitle );
            SystemManager.GetMessageManager().Load( EResourceMessage.TITLE );
        }

        public bool Init()
        {
            //======================================================
            // シーンから必要なものを探す
            // find fast
			m_root    = GameObject.Find( "UI title" );
			if( m_root == null ) 
			{
                Debug.Log("UI title = NULL !!");
				// On failure m_aryGameObj stays null, so later SetVisible calls with a root type
				// would index a null array.
				return false;
			}

            // 配列生成
            m_aryGameObj = new GameObject[ (int)eRootType.Max ];

            // 配列にアサインする
            string[] arrayPath = {
                "00_camera/Anchor/Panel/bg_1",
                "07_camera/Anchor/Panel/Button",
                "07_camera/Anchor/Panel/chara",
                "07_camera/Anchor/Panel/ef_yuge",
                "07_camera/Anchor/Panel/kumo",
                "07_camera/Anchor/Panel/logo",
                "16_camera/Anchor/Panel/staff",
                "16_camera/Anchor/Panel/teldanor",
                "16_camera/Anchor/Panel/mind",
            };
            for( int index = 0; index < (int)eRootType.Max; index++ )
            {
                // A path that does not match leaves that slot null, and SetVisible on it would
                // then fail.
                m_aryGameObj[index] = Common.Utility.FindChild( m_root, arrayPath[index] );
            }
            
            //========================================================================
            // 言語ごとに画像を差し替える処理 （テキストの取り方を変えたので見つからない場合があるので入れといてマス）
            localizationProc();
            
            return true;
        }

        //##################################
        //# ROOTオブジェクトの取得
        //# 見た目表示制御　などに使えます
        public GameObject GetRootObj( eRootType rootType )
        {
            // Out-of-range values, including Max itself, return null instead of indexing past the
            // array.
            if( rootType < 0 || rootType >= eRootType.Max )
            {
                return null;
            }
            return m_aryGameObj[(int)rootType];
        }

        //##################################
        //# 指定 ROOT に SetVisible
        public void SetVisible( eRootType rootType, bool visible )
        {
            if( rootType < 0 || rootType >= eRootType.Max )
            {
                return;
            }
            // SetActiveRecursively also switches every child of the chosen root.
            m_aryGameObj[(int)rootType].SetActiveRecursively( visible );
        }

        //##################################
        //# ROOTごとの SetVisible
        public void SetVisible( bool visible )
        {
            m_root.SetActiveRecursively( visible );
            // Re-activates the root itself after the recursive call, so SetVisible(false) hides
            // the children while the root stays active.
            m_root.active = true;
        }

        //#################################
        //#
        //#  Private
        //# ################################
        private void localizationProc()
        {
            GameObject tmpObj;
            string[] arySpriteName = { "logo_1", "logo_1_EN" };
            // The cast language value indexes the two-entry table above, so it must be 0 or 1: 0
            // picks logo_1 and 1 picks logo_1_EN.
            int getLang = (int)SystemManager.GetLanguage();

            tmpObj = Common.Utility.FindChild( m_root, "07_camera/Anchor/Panel/logo/logo_1" );
            setSprite( tmpObj, arySpriteName[getLang] );

            tmpObj = Common.Utility.FindChild( m_root, "16_camera/Anchor/Panel/staff/scllor_panel/usakore_logo/1" );
            // The staff-roll logo gets the same sprite as the title logo for the chosen language.
            setSprite( tmpObj, arySpriteName[getLang] );
            
            





            //========================================================
            Message msgBank = SystemManager.GetMessageManager().GetData( EResourceMessage.TITLE );
            // Each entry pairs a path under the root with a message number; the start button text
            // takes message 0 of the TITLE bank loaded in Load.
            LocalizeLabelData[] arrayTitle = new LocalizeLabelData[]
            {
                new LocalizeLabelData( "07_camera/Anchor/Panel/Button/Panel/txt_start",    0 ),
            };
            localization( msgBank, arrayTitle );

            //========================================================
            // ローカライズ テキストデータ
            LocalizeTextData[] fixName = new LocalizeTextData[]
            {
                new LocalizeTextData( "16_camera/Anchor/Panel/staff/front/button/modoru/txt", SystemManager.GetSystemMessageNo(4) ),         // もどる
            };
            localization( fixName );

        }

        //ローカライズ： 参考程度 
        private void localization( Message msgBank, LocalizeLabelData[] tbl )
        {
            // Objects or labels that are not found are skipped silently, so a wrong path leaves
            // that label's text unchanged.
            foreach( LocalizeLabelData lData in tbl )
            {
                GameObject tmpObj = Common.Utility.FindChild( m_root, lData.objPath );
                if( tmpObj != null ) 
                {
   					UILabel tmpLabel = tmpObj.GetComponent<UILabel>();
   					if( tmpLabel != null )
                    {
						tmpLabel.text = msgBank.GetString( lData.msgNo );
                    }
                }
            }
        }
        //ローカライズ：テキストデータを使用。 
        private void localization( LocalizeTextData[] tbl )
        {
            // Same lookup as the overload above, but it writes the text stored in each entry
            // instead of reading a message bank.
            foreach( LocalizeTextData lData in tbl )
            {
                GameObject tmpObj = Common.Utility.FindChild( m_root, lData.objPath );
                if( tmpObj != null ) 
                {
   					UILabel tmpLabel = tmpObj.GetComponent<UILabel>();
   					if( tmpLabel != null )
                    {
						tmpLabel.text = lData.text;
                    }
                }
            }
        }
        //ローカライズ：画像差し替え
        private void setSprite( GameObject obj, string sprName )
        {
            // Null objects and objects without a UISprite are left alone, so a missing logo path
            // changes nothing.
            if( obj == null )
            {
                return;
            }
            UISprite wkSpr = obj.GetComponent<UISprite>();
            if( wkSpr == null )
            {
                return;
            }
            wkSpr.spriteName = sprName;
        }

    }
}
