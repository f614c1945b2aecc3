/*
 * Runs the plaza screen, where the player's usakore characters stand in a scrolling yard with a
 * menu for the shop, dressing and stage select. A phase state machine drives it. Code asks for a
 * phase by writing m_nextPhase, and update hands that to changePhase at the end of the frame.
 * changePhase runs the phase's entry actions and saves the previous phase. Each window (sub
 * window, screenshot SNS window, present window, help web view) is created when its phase begins
 * and destroyed once it reports its end. In tutorial mode a second step machine runs alongside it
 * each frame and stores its step in the core game manager. Other windows reach this director
 * through the static instance to add exp, grant rewards and change what the characters wear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プラザディレクター
/// </summary>
public class PlazaDirector : DirectorBase
{
    //==============================================================================
    // 定数.
    private const float kScrollLimitX = 320.0f;
    /// <summary>
    /// Touch X distance from the screen centre past which a held usakore is pinned at that edge and
    /// the plaza auto-scrolls instead of following the finger.
    /// </summary>
    private const float kUsaCatchScrollEnableX = 210.0f;
    /// <summary>
    /// Auto-scroll speed in units per second; it is multiplied by Time.deltaTime, so at 60 fps each
    /// frame moves about 2.13 units.
    /// </summary>
    private const float kAutoScrollMoveX = 128.0f;
    /// <summary>
    /// On release, a horizontal touch delta larger than this in that frame counts as a flick: the
    /// held usakore turns round and the plaza does not scroll that frame.
    /// </summary>
    private const float kJudgeFlickLen = 16.0f;
    /// <summary>
    /// Total drag distance that separates a tap (pick up and show name) from a drag (the usakore
    /// lifts and follows the finger).
    /// </summary>
    private const float kJudgeCatchMove = 32.0f;
    private const float kExpUpFinishTime = 0.5f;    //経験値アップ終了

    /// <summary>
    /// gameScreenShot scales this crop height by the device ratio before reading pixels.
    /// </summary>
    private const float kScreenShotH = 723.0f;  //スクリーンショット画像の高さ(横は720固定)

    //チュートリアル終了時の強制増額
    private const int kTutorialFinishAddMoney = 100;

    //==============================================================================
    // enum宣言.

    /// <summary>固定で表示するガイド</summary>
    private enum eGuide {
        /// <summary>
        /// The values index m_aryGuide, so their order must match the root table built in tutoInit,
        /// and Max sets that array's length.
        /// </summary>
        Hand = 0,   //白い手
        Arrow,      //矢印
        Max,
    };

    //白い手向き
    private enum eHandMode {
        /// <summary>
        /// showGuide sets a rotation only for Up and Down; the other values keep rotation 0.
        /// </summary>
        Down = 0,
        Up,
        Rigth,
        Left,
    };

    /// <summary>フェーズ</summary>
    private enum ePhase {
        /// <summary>
        /// In m_nextPhase, None means no change is pending. It is also the current phase right
        /// after start, so the first update does no phase work before it applies start's request.
        /// </summary>
        None = 0,

        /// <summary>
        /// Entered from start on a normal entry; it waits for the master fade and then passes
        /// through Start.
        /// </summary>
        Fade_In,

        Start,  //振って表示できます

        //メイン
        Main,

        //-------------------------------------
        SubWindow_FadeIn,

        /// <summary>
        /// Entry builds the window for m_subWindowType. If another window is already open, that one
        /// is closed first via SubWindowChangeCloseWait.
        /// </summary>
        SubWindow_In,   //サブウインドウオープン

        SubWindow,  //サブウインドウ表示中

        SubWindowClose, //サブウインドウ終了

        /// <summary>
        /// Waits for the old sub window to end and then goes to m_subWindowCloseNextPhase.
        /// </summary>
        SubWindowChangeCloseWait,   //サブウインドウ切り替え時の終了待ち
        //-------------------------------------


        ScreenShotWait, //スクリーンショット画像生成待ち

        SNSWindow,  //スクリーンショットSNS閲覧ウインドウ

        /// <summary>
        /// When it closes, the phase is set straight back to m_prevPhase, skipping that phase's
        /// entry actions.
        /// </summary>
        PresentWindow,  //プレゼントウインドウ表示中

        WebView,    //ヘルプページWebView表示

        WebViewClose,   //WebView閉じる

        /// <summary>
        /// Left only when the tutorial reaches Finish, which requests Main.
        /// </summary>
        TutorialWait,   //チュートリアル最初のウェイト


        /// <summary>
        /// Waits for the master fade-out, then changes the game scene to m_nextGameScene.
        /// </summary>
        Fade_Out,

    };

    /// <summary>小ウインドウ種別</summary>
    private enum eSubWindow {
        /// <summary>
        /// Chooses which window task the SubWindow_In entry creates.
        /// </summary>
        Gatya = 0,
        Customize,
        StgSelect,
        CamShot,
    };

    //==============================================================================
    // 変数.
    public bool m_dbgFlg;
    public ESeason m_dbgSeason;
    public bool m_dbgTutorial;

    /// <summary>
    /// Set in awake and cleared in onDestroy, so GetInstance and GetParamManager return null
    /// outside that span.
    /// </summary>
    private static PlazaDirector s_m_instance = null;

    /// <summary>
    /// The phase whose per-frame case runs in update. changePhase sets it, except when the present
    /// window closes and it is assigned directly.
    /// </summary>
    private ePhase m_nowPhase = ePhase.None;
    /// <summary>
    /// The phase request. update applies it and then resets it to None, so a later write in the
    /// same frame replaces an earlier one.
    /// </summary>
    private ePhase m_nextPhase = ePhase.None;
    /// <summary>
    /// The phase active before the last changePhase. The present window returns to it when it
    /// closes.
    /// </summary>
    private ePhase m_prevPhase = ePhase.None;
    /// <summary>
    /// The phase to enter after an open sub window has closed to make room for another window or
    /// the web view.
    /// </summary>
    private ePhase m_subWindowCloseNextPhase = ePhase.None;
    /// <summary>
    /// Where Fade_Out goes once the fade finishes.
    /// </summary>
    private EGameScene m_nextGameScene = EGameScene.None;

    private ESeason m_selectSeason = ESeason.None;

    /// <summary>
    /// Number of owned usakore, read from save data in awake. OpenLevelBonus caps it at 5.
    /// </summary>
    private int m_myUsakoreNum = 1;
    /// <summary>
    /// Filled in save-slot order in load and extended by addMyUsakore. The public methods take an
    /// index into this list.
    /// </summary>
    private List<PlazaUsakore> m_myUsaList = null;

    //うさこマネージャー
    private UsakoreManager m_usaMgr;
    public int m_dbgMyUsakoreNum = 1;   //テスト配置用

    //プラザUI
    private UICommonManager m_uiCommon = null;
    private UICommonButtonCallback m_callbackButton = null;
    private UICommonObjMoneyPanel m_moneyPanel = null;
    private UICommonObjLvGauge m_lvGauge = null;
    private int m_dispLevel = 0;        //画面上に表示されているレベル
    private bool m_dispLevelUpdate = false; //レベル表示更新するか
    private int m_prevExp = 0;
    private float m_expTimer = 0.0f;

    //サブウインドウ
    private PlazaSubWindowTask m_subWindow = null;
    /// <summary>
    /// Set before SubWindow_In is requested; the SubWindow_In entry reads it to pick the window
    /// class.
    /// </summary>
    private eSubWindow m_subWindowType = eSubWindow.Gatya;
    /// <summary>
    /// Set in start when the scene resumes with a sub window open, so that SubWindow_In goes
    /// through SubWindow_FadeIn. It is reset once used.
    /// </summary>
    private bool m_reqSubWindowFadeIn = false;

    //スクリーンショット画像閲覧ウインドウ
    private ScreenShotSNS.ScreenShotSNSWindowTask m_ssWindow = null;
    /// <summary>
    /// Crop rectangle in screen pixels. gameScreenShot computes it and the capture coroutine reads
    /// it.
    /// </summary>
    private Rect m_ssRect;  //テクスチャ座標
    /// <summary>
    /// The captured image and its PNG bytes are handed to the SNS window and dropped when that
    /// window ends.
    /// </summary>
    private Texture2D m_ssTex = null;
    private byte[] m_ssPng = null;

    //プレゼント
    private PresentWindowTask m_presentWindow = null;
    /// <summary>
    /// Built by PresentProcAndShow and used when the PresentWindow phase begins.
    /// </summary>
    private PresentWindowTask.InitData m_presentInitData = null;

    //プラザパラメータ
    private PlazaParamManager m_paramMgr = null;

    //チュートリアル
    private bool m_nowTutorial = false;

    //背景
    private List<PlazaObjBase> m_plazaObjList = null;
    /// <summary>
    /// Both of these are also in m_plazaObjList, which start uses to Init them together.
    /// </summary>
    private PlazaObjMenuButton m_menuBtn = null;
    private PlazaObjBG m_BG = null;

    //スクロール
    private Vector2 m_scrollPos = Vector2.zero;     //スクロール位置
    /// <summary>
    /// Kept apart from m_scrollPos so SetVisibleBG can pin the background at zero while the real
    /// scroll position is kept for restoring.
    /// </summary>
    private Vector2 m_dispScrollPos = Vector2.zero; //表示用スクロール位置

    //掴んでるうさこ
    private PlazaUsakore m_catchUsa = null;
    /// <summary>
    /// Sum of touch deltas since the grab; it decides between tap and drag on release.
    /// </summary>
    private Vector2 m_catchMove = Vector2.zero;
    /// <summary>
    /// Index into m_myUsaList of the held usakore, or -1 when nothing is held.
    /// </summary>
    private int m_catchUsaAryID = -1;

    //小ウインドウ
    private Shop.UIGatya m_uiGatya;
    /// <summary>
    /// Created in awake, loaded in load and initialised in start; the sub windows fetch them
    /// through the public getters.
    /// </summary>
    private Customize.UICustomize m_uiCustomize;
    private StgSelect.UISelect m_uiSelect;

    //チュートリアル用
    private ETutoStep m_nowTutoStep;    //今のチュートステップ
    /// <summary>
    /// Pending tutorial step. tutoUpdate applies it through changeTutoStep at its end; None means
    /// nothing is pending.
    /// </summary>
    private ETutoStep m_nextTutoStep;   //ステップ再生待ち
    private ETutoStep m_pushAfterTutoStep;  //ボタン押下後にセットするチュートステップ

    private Tutorial.UITutorialPlaza m_uiTuto;
    private TextWindowTask m_textWindow = null;

    private GameObject[] m_aryGuide = null; //固定で表示する白い手の親オブジェクト
    /// <summary>
    /// Tutorial message table, fetched in tutoInit and read by the text-window helpers.
    /// </summary>
    private Message m_tutoMsgBank = null;

    //==============================================================================
    // メソッド.
    protected override void awake () {
        s_m_instance = this;

        // m_EnableCamera is turned off as the first step of awake.
        m_EnableCamera = false;

        m_CoreGameManager.DateTimeUnlockCheck();

        //小ウインドウ生成.
        m_uiGatya = new Shop.UIGatya();
        m_uiCustomize = new Customize.UICustomize();
        m_uiSelect = new StgSelect.UISelect();


        m_plazaObjList = new List<PlazaObjBase>();

        m_paramMgr = new PlazaParamManager();     //プラザパラメータ生成


        //チュートリアル
        m_nowTutorial = false;
        // A tutorial marked finished in save data turns tutorial mode off. Otherwise the plaza
        // starts in tutorial mode, whichever screen the player came from.
        if (m_CoreGameManager.GetSaveDataTutorialFinish()) {
            m_CoreGameManager.SetTutorial(false);
            m_nowTutorial = false;
        } else {
            //セーブデータ上チュートリアルに入っていない。
            //=>プラザ画面は変わらないがここから入ることにする
            m_CoreGameManager.SetTutorial(true);
            m_nowTutorial = true;

            // A TutoStep of None means the tutorial has never begun, so money, exp, level and
            // items are reset only once. A resumed tutorial keeps its progress.
            if (m_CoreGameManager.GetTutoStep() == ETutoStep.None) {
                //チュートリアル初回時に行う処理
                //初期持ちアイテムを消す

                //お金をセット
                m_CoreGameManager.SetMoney(kTutorialFinishAddMoney);
                //経験値もリセット
                m_CoreGameManager.SetExp(0);
                m_CoreGameManager.SetLevel(0);


                //アイテム所持個数
                //0:獲得済み 1:未獲得
                m_CoreGameManager.ItemBoxItemReset(1);
            }
        }

        // Read here because load needs the count to create the characters and the season to pick
        // the plaza scene.
        m_myUsakoreNum = m_CoreGameManager.GetMyUsakoreNum();
        m_selectSeason = m_CoreGameManager.GetSaveDataSeason();

        m_myUsaList = new List<PlazaUsakore>();

        m_uiCommon = m_CoreGameManager.GetUICommonManager();
    }

    protected override void load() {
        string path = string.Empty;

        // Picks the additive plaza scene from the saved season. A season with no case leaves path
        // empty.
        switch (m_selectSeason) {
            case ESeason.Spring:
                path = UISceneName.kPlaza_1;
                break;
            case ESeason.Summer:
                path = UISceneName.kPlaza_2;
                break;
            case ESeason.Autumn:
                path = UISceneName.kPlaza_3;
                break;
            case ESeason.Winter:
                path = UISceneName.kPlaza_4;
                break;
        }
        // Unity loads the scene additively and asynchronously, so this director's objects stay and
        // the scene content arrives later.
        Application.LoadLevelAdditiveAsync(path);

        //プラザメッセージロード
        SystemManager.GetMessageManager().Load(EResourceMessage.PLAZA);

        //うさこ服名前メッセージロード
        SystemManager.GetMessageManager().Load(EResourceMessage.NAME_HUKU);
        SystemManager.GetMessageManager().Load(EResourceMessage.NAME_ACCE);

        //エフェクトロード
        m_CoreGameManager.GetEffectManager().Load(EEffectType.Change_1);    //着せ替えエフェクト1行
        m_CoreGameManager.GetEffectManager().Load(EEffectType.Sleep);
        m_CoreGameManager.GetEffectManager().Load(EEffectType.Heart);


        //サウンドロード
        m_SoundManager.LoadBGM(EBGMId.BGMID_000);
        m_SoundManager.LoadSE(ESEId.SEID_029);  //スクリーンショット
        m_SoundManager.LoadSE(ESEId.SEID_027);  //さくり音
        m_SoundManager.LoadSE(ESEId.SEID_005);  //ドラッグし始め
        m_SoundManager.LoadSE(ESEId.SEID_023);  //レベルアップ
        m_SoundManager.LoadSE(ESEId.SEID_032);  //ガチャボタン音・ガチャでアイテムが出る

        //うさこ切り替え時のキラリ音
        m_SoundManager.LoadSE(ESEId.SEID_028);

        // The parameter tables must be loaded and initialised before the loop below, because it
        // looks up clothing, accessory and color records.
        m_paramMgr.Load();
        m_paramMgr.Init();

        //小ウインドウロード.
        m_uiGatya.Load();
        m_CoreGameManager.GetEffectManager().Load(EEffectType.Change);
        m_uiCustomize.Load();
        m_uiSelect.Load();

        //UIロード
        m_uiCommon.LoadLocalizeText(UICommonManager.eLocalize.Plaza);

        //コアゲームマネージャから保存済み服着せ替えを読み込む
        m_usaMgr = UsakoreManager.GetInstance();
        // Creates one plaza character per owned slot i. The saved equip flags for slot i decide
        // which textures and parts are applied.
        for (int i = 0; i < m_myUsakoreNum; i++) {
            int useid = m_usaMgr.Create(UsakoreBase.eMode.Plaza);
            PlazaUsakore usaPla = (PlazaUsakore)m_usaMgr.GetUsakore(useid);
            // A failed lookup only logs a warning, and that slot adds nothing to m_myUsaList.
            if (usaPla != null) {
                if (m_CoreGameManager.IsState(i, MyUsakoreData.eState.EquipHuku)) {
                    int itemID = m_CoreGameManager.GetMyUsakoreEquipID(EItemCategory.Huku, i);
                    ParamHuku pRec = m_paramMgr.getParamHuku(itemID);
                    usaPla.LoadTextureHuku(itemID, pRec);
                    usaPla.SetPartsVisible(UsakoreBase.eParts.Huku, true);

                    //服タイプ
                    usaPla.SetHukuType((PlazaUsakore.eHukuType)pRec.typeID);

                    //しっぽを使うかどうか
                    bool tailVisible = (pRec.useTail == 1) ? true : false;
                    usaPla.SetPartsVisible(UsakoreBase.eParts.Tail, tailVisible);
                } else {
                    //服なし
                    usaPla.SetHukuType(PlazaUsakore.eHukuType.Normal);
                }
               

                // Accessories only load a texture and show the part; they do not change the
                // clothing type or tail.
                if (m_CoreGameManager.IsState(i, MyUsakoreData.eState.EquipAcce)) {
                    int itemID = m_CoreGameManager.GetMyUsakoreEquipID(EItemCategory.Acce, i);
                    ParamAcce pRec = m_paramMgr.getParamAcce(itemID);
                    usaPla.LoadTextureAcce(itemID, pRec);
                    usaPla.SetPartsVisible(UsakoreBase.eParts.Acce, true);
                }



                //からだ色
                int bodyColor = m_CoreGameManager.GetMyUsakoreEquipID(EItemCategory.BodyColor, i);
                ParamColor rec = m_paramMgr.getParamColor(bodyColor);
                usaPla.ApplyParamColor(rec);

                m_myUsaList.Add(usaPla);
            } else {
                Debug.LogWarning("Usakore NULL !! index = " + i + " ID = " + useid);
            }
        }

        //チュートリアル中はロードしておく
        if (m_nowTutorial) {
            // Tutorial UI and messages are loaded only in tutorial mode; tutoInit in start depends
            // on them.
            tutoLoad();
        }
    }

    protected override void start () {
        //小ウインドウ初期化
        m_uiGatya.Init();
        m_uiCustomize.Init();
        m_uiSelect.Init();

        m_callbackButton = m_CoreGameManager.GetUICommonButtonCallback();

        //UI生成
        m_moneyPanel = new UICommonObjMoneyPanel();
        // The money panel and level gauge are registered as tasks of this director after their own
        // init.
        m_moneyPanel.SelfInit();
        this.AddTask(m_moneyPanel);
        m_lvGauge = new UICommonObjLvGauge();
        m_lvGauge.SelfInit();
        this.AddTask(m_lvGauge);

        //プラザシーン生成
        m_BG = new PlazaObjBG();
        m_plazaObjList.Add(m_BG);
        m_menuBtn = new PlazaObjMenuButton();
        m_plazaObjList.Add(m_menuBtn);

        // Background and menu button are initialised together through the shared list.
        foreach (var obj in m_plazaObjList) {
            obj.Init();
        }
        Message m = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);



        //プラザに表示されているうさこ達（今の所うさこオンリー）
        int aryID = 0;

        // Centres the row of characters: they stand 230 apart and devOfs shifts the row left. With
        // 3 characters devOfs is 240, giving x = -240, -10 and 220.
        int devOfs = ((m_myUsakoreNum - 1) * 120);

        foreach (var usa in m_myUsaList) {
            string usaName = m_CoreGameManager.GetMyUsakoreName(aryID);
            // An empty saved name gets a default label, DEFAULT_NAME_1 plus the slot index, so
            // slot 2 takes the label two after the first default.
            if (usaName == null || usaName == string.Empty) {
                int no = (int)plazaMessage.ELabels.DEFAULT_NAME_1 + aryID;
                m_CoreGameManager.SetMyUsakoreName(aryID, m.GetString(no));
            }

            Vector3 initPos = new Vector3((230 * aryID) - devOfs, 0f, 0f);   //互いの位置を離す
            initMyUsakore(usa, initPos);
            // Characters stay frozen until phaseInit or the SubWindow_FadeIn entry turns updates
            // back on.
            usa.updateFlg = false;

            aryID++;
        }

        //サウンド
        m_SoundManager.PlayBGM(EBGMId.BGMID_000);

        // Turns on the common UI root for the ad space.
        m_CoreGameManager.GetUICommonManager().SetVisible(UICommonManager.eRootType.AdSpace, true);

        //表示更新
        m_moneyPanel.SetMoney(m_CoreGameManager.GetMoney());

        updateLvGauge();    //レベルゲージ更新


        // Restores the scroll position that onDestroy saved. Both copies are set equal so the
        // display matches the logic position.
        m_scrollPos = m_CoreGameManager.GetPlazaScrollPos();
        m_dispScrollPos = m_scrollPos;
        updateScrollPos();//スクロール位置


        //メニューボタンNEWマーク
        bool newMarkItemBox = m_CoreGameManager.NewItemExistItemBox();
        // The customize button shows NEW while the item box holds new items; the gatya button only
        // when a new gatya exists.
        SetMenuBtnNewMark(PlazaObjMenuButton.eParts.Cutomize, newMarkItemBox);

        if (m_CoreGameManager.NewGatyaExist()) {
            SetMenuBtnNewMark(PlazaObjMenuButton.eParts.Gatya, true);
        }

        //ステージセレクトNEW
        int[] newStgNumTbl = CreateNewStgLevelNumTbl();
        int newAllStgNum = 0;
        for (int i = 0; i < newStgNumTbl.Length; i++) {
            newAllStgNum += newStgNumTbl[i];
        }
        bool newMarkStg = newAllStgNum > 0;
        SetMenuBtnNewMark(PlazaObjMenuButton.eParts.StageSelect, newMarkStg);



        //メニューを開いている時のリトライを意識（スタンダードメニューオープン）→保存されているので開く
        m_reqSubWindowFadeIn = true;
        // If the saved game scene is one of the plaza's sub windows, that window reopens directly
        // and the fade-in runs after it is shown. Any other scene gets the normal Fade_In.
        switch (m_CoreGameManager.GetNowGameScene()) {
            case EGameScene.Plaza_Customize:
                m_subWindowType = eSubWindow.Customize;
                m_nextPhase = ePhase.SubWindow_In;
                break;
            case EGameScene.Plaza_Gatya:
                m_subWindowType = eSubWindow.Gatya;
                m_nextPhase = ePhase.SubWindow_In;
                break;
            case EGameScene.Plaza_StgSel:
                m_subWindowType = eSubWindow.StgSelect;
                m_nextPhase = ePhase.SubWindow_In;
                break;
            default:
                m_reqSubWindowFadeIn = false;
                m_nextPhase = ePhase.Fade_In;   //初回
                break;
        }


        //チュートリアル中はここを通る
        if (m_nowTutorial) {
            // tutoInit only queues the step, so GetTutoStep still reads the saved value. None
            // means a first run, and slot 0's clothing and accessory are removed.
            tutoInit();

            if (m_CoreGameManager.GetTutoStep() == ETutoStep.None) {
                RemoveMyUsakoreItem(0, EItemCategory.Huku);
                RemoveMyUsakoreItem(0, EItemCategory.Acce);

            }

        }


        // The effect camera used for plaza tap effects. Fade_Out and onDestroy remove it.
        m_CoreGameManager.GetEffectManager().CreateEffectCamera(EObjectLayer.Effect_12);    //プラザエフェクトでタップエフェクト使う


        m_uiCommon.Localize(UICommonManager.eLocalize.Plaza);

        // Clears any grab. The phase starts at None, so the request made above is applied at the
        // end of the first update.
        m_catchUsa = null;
        m_catchUsaAryID = -1;
        m_nowPhase = ePhase.None;
    }

    /// <summary>
    /// Handles the current phase each frame. Each case checks whether its work is done and requests
    /// the next phase. Tutorial updates run after the switch, and the request is applied last, so
    /// entry actions happen at the end of the frame and the new phase's case first runs the next
    /// frame.
    /// </summary>
    protected override void update () {
        switch (m_nowPhase) {
            case ePhase.Fade_In:
                //フェードイン時
                if (SystemManager.IsFade(EFadeType.MASTER)) {
                    //まだフェードイン中
                    break;
                }

                // Start is a pass-through: the next frame it routes to TutorialWait or Main.
                m_nextPhase = ePhase.Start;
                break;
            case ePhase.SubWindow_FadeIn:
                //サブウインドウ復元フェードイン時
                if (SystemManager.IsFade(EFadeType.MASTER)) {
                    //まだフェードイン中
                    break;
                }
                m_nextPhase = ePhase.SubWindow;
                break;

            case ePhase.Start:
                // During the tutorial every menu button is disabled; later tutorial steps enable
                // single buttons.
                if (m_nowTutorial) {
                    SetMenuBtnTouchFlg(false);
                    m_nextPhase = ePhase.TutorialWait;
                } else {
                    m_nextPhase = ePhase.Main;
                }
                break;
            case ePhase.Main:
                // Menu buttons are read before touches on the characters, so both can act in the
                // same frame.
                inputUpdateMenuButton();
                inputUpdateUsakore();

                //android「戻る」ボタンで戻る
                if (m_callbackButton.GetPushFlg() == UICommonButtonCallback.ePush.Back) {
                    SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                    m_nextGameScene = EGameScene.Title;
                    m_nextPhase = ePhase.Fade_Out;
                    break;
                }
                break;
            case ePhase.SubWindow_In:
                //サブウインドウを開く
                if (m_subWindow.IsShowCloseFinish()) {
                    //サブウインドウ表示完了したら
                    if (m_reqSubWindowFadeIn) {
                        //サブウインドウ復元フェードイン必要
                        m_reqSubWindowFadeIn = false;   //リセット
                        m_nextPhase = ePhase.SubWindow_FadeIn;
                    } else {
                        //フェードイン不要
                        m_nextPhase = ePhase.SubWindow;
                    }
                    
                }
                break;
            case ePhase.SubWindow:
                //サブウインドウ表示中

                //チュートリアル中とそれ以外では入力処理が異なる
                if (m_nowTutorial) {
                    tutoUpdateMenuBtn();

                } else {
                    inputUpdateMenuButton();        //開いている小ウインドウを閉じに行く可能性
                }

                //サブウインドウを閉じた時に来る
                if (!m_subWindow.IsShow()) {
                    m_nextPhase = ePhase.SubWindowClose;
                }

                break;
            case ePhase.SubWindowClose:
                //サブウインドウを閉じる
                if (m_subWindow.IsEnd()) {
                    m_subWindow.Destroy();
                    m_subWindow = null;
                    m_nextPhase = ePhase.Start;
                }
                break;
            case ePhase.SubWindowChangeCloseWait:   //サブウインドウ違うのを出すから凍結で終了させる
                //サブウインドウを閉じる(別のサブウインドウ開くため)
                if (m_subWindow.IsEnd()) {
                    m_subWindow.Destroy();
                    m_subWindow = null;
                    m_nextPhase = m_subWindowCloseNextPhase;
                }
                break;

            case ePhase.ScreenShotWait:
                //スクショ画像生成中
                break;
            case ePhase.SNSWindow:  //ユーザーアクション：スクリーンショット画像閲覧する／閲覧中
                //スクショ画像閲覧ウインドウ
                if (m_ssWindow.IsEnd()) {
                    m_ssWindow.Destroy();
                    m_ssWindow = null;
                    m_ssTex = null;
                    m_ssPng = null;
                    m_nextPhase = ePhase.Start;
                }
                break;

            case ePhase.PresentWindow:
                //プレゼントウインドウ
                if (m_presentWindow.IsEnd()) {
                    m_presentWindow.Destroy();
                    m_presentWindow = null;

                    if (m_subWindow != null) {
                        m_subWindow.updateFlg = true;
                    }
                    if (m_ssWindow != null) {
                        m_ssWindow.updateFlg = true;
                    }

                    m_nowPhase = m_prevPhase;
                }
                break;

            case ePhase.WebView:
                // Only Yes, the web view's close button, closes the page. Any other press is
                // cleared so it cannot reach later phases.
                if (m_callbackButton.GetPushFlg() == UICommonButtonCallback.ePush.Yes) {
                    SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                    m_nextPhase = ePhase.WebViewClose;
                } else {
                    m_callbackButton.PushFlgClear();
                }

                break;
            case ePhase.WebViewClose:
                // Waits until the web view is actually hidden. It is then uninstalled, the half
                // fade is undone and the close button hidden.
                if (!WebMediator.IsVisible()) {
                    WebMediator.unInstall();
                    SystemManager.FadeIn(EFadeType.HARF);
                    m_uiCommon.SetVisible(UICommonManager.eRootType.WebViewButton, false);
                    m_nextPhase = ePhase.Start;
                }
                break;

            // Nothing happens here; tutoUpdate ends this phase when it reaches Finish.
            case ePhase.TutorialWait:
                break;

            case ePhase.Fade_Out:
                //ゲームシーンチェンジ.
                if (SystemManager.IsFade(EFadeType.MASTER)) {
                    //フェードアウト中.
                    break;
                }
                //effectCameraレイヤーを削除
                m_CoreGameManager.GetEffectManager().DestroyAllEffectCamera();

                //ゲームシーンに移る
                m_CoreGameManager.ChangeGameScene(m_nextGameScene);

                break;
        }

        //メニューボタンはNEWマークなどのチュートリアル動かしている間も更新しておく
        if (m_nowTutorial) {
            tutoUpdateMenuBtn();
            tutoUpdate();
        }


        // A phase requested anywhere this frame, including inside the tutorial update, is entered
        // here.
        if (m_nextPhase != ePhase.None) {
            changePhase(m_nextPhase);
            m_nextPhase = ePhase.None;
        }
	}

    //リクエスト更新消し
    protected override void updateFinish() {
        // Clears the button push after each update, so a press that nothing handled this frame is
        // dropped.
        m_callbackButton.PushFlgClear();
    }

    protected override void onDestroy () {
        // Any open sub window is destroyed before the scene leaves.
        if (m_subWindow != null) {
            m_subWindow.Destroy();
            m_subWindow = null;
        }

        // Saves the scroll position so start can restore it next time the plaza opens.
        m_CoreGameManager.SetPlazaScrollPos(m_scrollPos);


        SetMenuBtnTouchFlg(false);

        if (m_uiCommon != null) {
            m_uiCommon.SetVisibleAll(false);
        }

        //エフェクトカメラ削除
        m_CoreGameManager.GetEffectManager().DestroyAllEffectCamera();

        //プラザ画面かうさこ広場にうさこ預ける
        m_usaMgr.SetPosUsakoreAll(Vector2.zero);
        m_usaMgr.DestroyUsakoreAll();

        // From here on GetInstance and GetParamManager return null.
        s_m_instance = null;
    }


    protected override void pauseStart () {
    }
    protected override void pauseEnd () {
    }

    /// <summary>Android「戻る」の処理</summary>
    protected override bool pushAndroidBackButton () {
        // Only Main and WebView react to the Android back button; the method returns false in
        // every case.
        switch (m_nowPhase) {
            case ePhase.Main:
                m_SoundManager.PlaySE(ESEId.SEID_001);
                m_nextGameScene = EGameScene.Title;
                m_nextPhase = ePhase.Fade_Out;
                break;
            case ePhase.WebView:
                m_SoundManager.PlaySE(ESEId.SEID_001);
                m_nextPhase = ePhase.WebViewClose;
                break;
        }
        return false;
    }

    //==============================================================================
    // フェーズ処理.
    private void changePhase ( ePhase nextPhase ) {
        // Runs the entry actions for nextPhase and then records it. For SubWindow_In and WebView
        // with a sub window open, it calls itself for SubWindowChangeCloseWait and returns early.
        // The requested phase is then entered later, once the old window has ended.
        switch ( nextPhase ) {
            case ePhase.Fade_In:
                //フェードイン開始.
                SystemManager.FadeIn( EFadeType.MASTER );
                // Shows the plaza UI and restarts the characters, then shows the ad.
                phaseInit();

                SystemManager.GetAdManager().adShow();
                break;
            case ePhase.SubWindow_FadeIn:
                //サブウインドウ復元フェードイン.
                SystemManager.FadeIn( EFadeType.MASTER );
                // Restoring an open window: menu touch and character updates come back on, while
                // the SubWindow_In entry keeps the characters hidden.
                m_menuBtn.visible = true;
                SetMenuBtnTouchFlg( true );
                foreach( var usa in m_myUsaList ) {
                    usa.updateFlg = true;
                }

                SystemManager.GetAdManager().adShow();
                break;

            case ePhase.Start:
                //何もない
                break;
            case ePhase.Main:
                phaseInit();
                break;

            case ePhase.SubWindow_In:
                //サブウインドウをオープンさせる
                m_usaMgr.SetVisibleUsakoreAll( false );
                foreach( var usa in m_myUsaList ) {
                    usa.stateEnable = false;
                    usa.SetRigidbodyEnable( false );
                    usa.colliderEnable = false;
                    usa.updateScaleEnable = false;
                    usa.updateDepthEnable = false;

                    //左向き
                    usa.direction = UsakoreBase.eDirection.Left;
                }
                // Only one sub window can be open: the current one is closed and this phase is
                // entered again after SubWindowChangeCloseWait.
                if (m_subWindow != null) {
                    //開いている小ウインドウを先に閉じる
                    m_subWindow.Close();
                    m_subWindowCloseNextPhase = ePhase.SubWindow_In;
                    changePhase(ePhase.SubWindowChangeCloseWait);
                    return;  //おわり
                }
                // The window class follows m_subWindowType, which the menu handlers or start set
                // before requesting this phase.
                switch( m_subWindowType ) {
                    case eSubWindow.StgSelect:
                        m_subWindow = new StgSelect.StgSelectWindowTask();
                        break;
                    case eSubWindow.Customize:
                        //着せ替えウインドウ.
                        m_subWindow = new Customize.CustomizeWindowTask();
                        break;
                    case eSubWindow.Gatya:
                        //ガチャウインドウ.
                        m_subWindow = new Shop.ShopWindowTask();
                        break;
                    default:
                        if( Debug.isDebugBuild ) {
                            Debug.LogWarning("UnknowType = " + m_subWindowType);
                        }
                        break;
                }
                //小ウインドウを出す
                this.AddTask(m_subWindow);
                m_subWindow.Show();
                break;
            case ePhase.SubWindow:
                //サブウインドウ表示中

                //チュートリアル手順：ゲームから戻ってきたら「とじる」を指す
                if (m_nowTutorial && m_nowTutoStep >= ETutoStep.Game_HowToPanel) {
                    SetTutoStep(ETutoStep.StgSel_AnnoPush_Back);
                }

                break;
            case ePhase.SubWindowClose:
                // The characters are hidden again while the window closes; the later Main entry
                // shows them through phaseInit.
                m_usaMgr.SetVisibleUsakoreAll( false );

                //経験値アップもあるため
                updateLvGauge();

                break;
            case ePhase.SubWindowChangeCloseWait:
                updateLvGauge();
                break;

            case ePhase.ScreenShotWait: //スクショ画像生成中
                break;
            case ePhase.SNSWindow:  //スクリーンショット画像の閲覧
                //スクショ画像閲覧ウインドウ
                ScreenShotSNS.ScreenShotSNSWindowTask.InitData ssData = new ScreenShotSNS.ScreenShotSNSWindowTask.InitData();
                ssData.screenShotTex = m_ssTex;
                ssData.screenShotPng = m_ssPng;
                m_ssWindow = new ScreenShotSNS.ScreenShotSNSWindowTask( ssData );
                m_ssWindow.Show();
                m_ssWindow.updateFlg = true;
                this.AddTask(m_ssWindow);
                break;

            case ePhase.PresentWindow:
                //プレゼント
                if (m_subWindow != null) {
                    m_subWindow.updateFlg = false;
                }
                if (m_ssWindow != null) {
                    m_ssWindow.updateFlg = false;
                }

                m_presentWindow = new PresentWindowTask( m_presentInitData );
                m_presentWindow.Show();
                this.AddTask(m_presentWindow);
                break;

            case ePhase.WebView: //ヘルプWebView表示
                // An open sub window must close first; the web view opens after
                // SubWindowChangeCloseWait.
                if (m_subWindow != null) {
                    //開いている小ウインドウを先に閉じる
                    m_subWindow.Close();
                    m_subWindowCloseNextPhase = ePhase.WebView;
                    changePhase(ePhase.SubWindowChangeCloseWait);
                    return;     //おわり
                }

                // The half fade darkens the plaza behind the page; WebViewClose fades it back in.
                SystemManager.FadeOut(EFadeType.HARF);

                WebMediator.Install();
                WebMediator.LoadUrl(CoreGameManager.GetHelpPageURL());
                // Margins are 5% of width or height for the first three arguments and 25% of
                // height for the last. On a 1080x1920 screen that gives 54, 96, 54 and 480.
                WebMediator.SetMargin((int)(Screen.width * 0.05f),
                                      (int)(Screen.height * 0.05f),
                                      (int)(Screen.width * 0.05f),
                                      (int)(Screen.height * 0.25f));
                WebMediator.Show();

                SetMenuBtnTouchFlg( false );

                //ウサコレ非表示
                m_usaMgr.SetVisibleUsakoreAll( false );
                foreach( var usa in m_myUsaList ) {
                    usa.stateEnable = false;
                    usa.SetRigidbodyEnable( false );
                }

                // The characters stop moving while hidden, and the common close button is shown
                // for the web view.
                m_uiCommon.SetVisible(UICommonManager.eRootType.WebViewButton, true);   //「とじる」ボタン表示
                break;

            case ePhase.WebViewClose:
                // Starts hiding the page; the WebViewClose case waits for it to become invisible.
                WebMediator.Hide();
                break;

            case ePhase.TutorialWait:
                //うさこを振らせ開始はステップが到達したときに
                if (m_nowTutoStep >= ETutoStep.StgSel_AnnoPush_Back_Wait) {
                    //「広場にいるうさこを好きなように振ってしまいましょう」再生
                    foreach (var usa in m_myUsaList) {
                        usa.visible = true;
                        usa.Start();    //振り開始
                    }

                    SetTutoStep(ETutoStep.Plaza_Text_2);
                }
                break;

            case ePhase.Fade_Out:
                //フェードアウト開始.
                SystemManager.GetAdManager().adHide();

                SystemManager.FadeOut( EFadeType.MASTER );
                break;
        }
        //処理中のフェーズ保存.
        m_prevPhase = m_nowPhase;

        //フェーズ更新.
        m_nowPhase = nextPhase;
    }
    /// <summary>
    /// Brings back the whole plaza: panels, background and menu, and restarts every character with
    /// physics, collider, state, scale and depth updates. Fade_In and Main use it.
    /// </summary>
    private void phaseInit() {
        m_moneyPanel.visible = true;
        m_lvGauge.visible = true;
        m_BG.visible = true;
        m_menuBtn.visible = true;
        // This call runs before m_nowPhase changes. When Main is being entered from update,
        // m_nextPhase still holds Main, so the camera button stays enabled. For Fade_In it is
        // disabled.
        SetMenuBtnTouchFlg( true );

        //うさこ再振付け許可
        foreach( var usa in m_myUsaList ) {
            usa.visible = true;
            usa.updateFlg = true;
            usa.SetRigidbodyEnable( true );
            usa.colliderEnable = true;
            usa.Start();
            usa.stateEnable = true;
            usa.updateScaleEnable = true;
            usa.updateDepthEnable = true;
        }
    }
    /// <summary>
    /// Turns a pressed menu button into a phase request with a click sound. The three window
    /// buttons also set which window to open.
    /// </summary>
    private void inputUpdateMenuButton() {
        switch (m_callbackButton.GetPushFlg()) {
            case UICommonButtonCallback.ePush.StageSelect:
                SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                m_subWindowType = eSubWindow.StgSelect;
                m_nextPhase = ePhase.SubWindow_In;
                break;
            case UICommonButtonCallback.ePush.Shop:
                SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                m_subWindowType = eSubWindow.Gatya;
                m_nextPhase = ePhase.SubWindow_In;
                break;
            case UICommonButtonCallback.ePush.UsaCustom:
                SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                m_subWindowType = eSubWindow.Customize;
                m_nextPhase = ePhase.SubWindow_In;
                break;
            case UICommonButtonCallback.ePush.GameHelp:
                SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                m_nextPhase = ePhase.WebView;
                break;
            case UICommonButtonCallback.ePush.CameraShoot:  //かめら広場
                // The camera button acts only in Main, even if touch was enabled elsewhere.
                if (m_nowPhase == ePhase.Main) {    //プラザ画像表示中しか押せない
                    SystemManager.GetSoundManager().PlaySE(ESEId.SEID_029);

                    //UI非表示
                    hideUI(true);
                    m_usaMgr.SetEnableUpdateUsakoreAll(false);

                    //スクリーンショット.
                    gameScreenShot();
                    m_nextPhase = ePhase.ScreenShotWait;
                }
                break;
        }
    }



    /// <summary>
    /// Moves the touch point to a screen-centred origin, then into plaza coordinates by subtracting
    /// the scroll. A touch at the centre with scroll x = 100 gives pos.x = -100.
    /// </summary>
    private void inputUpdateUsakore() {
        Vector2 delta = m_InputManager.GetTouchDeltaPositionRate();
        Vector2 touchPos = m_InputManager.GetTouchPositionRate();
        touchPos.x -= UserDefine.kScreenWidth * 0.5f;
        touchPos.y -= UserDefine.kScreenHeight * 0.5f;
        Vector2 pos = touchPos - m_scrollPos;
        bool scrollMove = true;
        bool autoScroll = false;

        // On touch down, the first character in list order whose hit test contains the point is
        // grabbed and plays its catch action.
        if (m_InputManager.IsTrigger(EInputCode.DECISION)) {
            //掴む対象取得
            int i = 0;
            m_catchUsaAryID = -1;
            foreach (var usa in m_myUsaList) {
                if (usa.IsTouch( pos )) {
                    m_catchUsaAryID = i;
                    m_catchUsa = usa;
                    m_catchMove = Vector2.zero;
                    m_catchUsa.Action(PlazaUsakore.eActState.Catch);
                    m_SoundManager.PlaySE(ESEId.SEID_005);
                    break;
                }
                i++;
            }
        } else if (m_InputManager.IsRelease(EInputCode.DECISION)) {
            // On release, a flick is judged only from the last frame's delta, not from the total
            // drag.
            bool flicked = false;

            //左右にフリックしたかを
            if (Mathf.Abs(delta.x) > kJudgeFlickLen) {
                //反転
                flicked = true;
                scrollMove = false;
            }

            if (m_catchUsa != null) {
                bool action = false;

                // A flick turns the held character round. A short tap (still over it, drag under
                // 32) picks it up and shows its saved name. Anything else just releases it.
                if (flicked) {
                    //反転.
                    m_catchUsa.Action(PlazaUsakore.eActState.Trun);
                    action = true;
                } else if (m_catchUsa.IsTouch( pos ) && Mathf.Abs( m_catchMove.magnitude ) < kJudgeCatchMove ) {
                    //持ち上げる
                    m_catchUsa.Action(PlazaUsakore.eActState.Pick);

                    //みんな名前色々なのでセーブデータから取得
                    string usaName = m_CoreGameManager.GetMyUsakoreName(m_catchUsaAryID);
                    m_catchUsa.ShowName(usaName);

                    action = true;
                }

                if (!action) {
                    m_catchUsa.Action(PlazaUsakore.eActState.Release);
                }
            }
            // The grab is cleared on every release, whether or not something was held.
            m_catchUsa = null;
            m_catchUsaAryID = -1;
        }

        // While a character is held the plaza does not scroll, unless the finger is near a screen
        // edge.
        if (m_catchUsa != null) {
            scrollMove = false;

            //掴んでいる時移動
            m_catchMove += delta;
            // Past ±210 from the centre the character is pinned at that edge in plaza coordinates.
            // With touchPos.x = 250 and scroll x = 100, localPos.x = 210 - 100 = 110.
            if (touchPos.x > kUsaCatchScrollEnableX || touchPos.x < -kUsaCatchScrollEnableX) {
                //一定の座標まで来たらスクロール
                scrollMove = true;
                autoScroll = true;

                Vector3 localPos = pos;
                localPos.y -= m_catchUsa.GetFlyingHeight();
                if (touchPos.x > kUsaCatchScrollEnableX) {
                    localPos.x = kUsaCatchScrollEnableX - m_scrollPos.x;
                }else if (touchPos.x < -kUsaCatchScrollEnableX) {
                    localPos.x = -kUsaCatchScrollEnableX - m_scrollPos.x;
                }

                // Height is kept between -170 and 80 after subtracting the character's flying
                // height.
                if (localPos.y > 80.0f) {
                    localPos.y = 80.0f;
                }else if (localPos.y < -170.0f) {
                    localPos.y = -170.0f;
                }
                m_catchUsa.localPos = localPos;
            }else if (m_catchMove.magnitude >= kJudgeCatchMove) {
                //タップ判定以上の距離を移動さらたら持ち上がってるとみという感じで
                Vector3 localPos = pos;
                localPos.y -= m_catchUsa.GetFlyingHeight(); //原点補正
                if (localPos.x > 520f) {
                    localPos.x = 520.0f;
                }else if (localPos.x < -520f) {
                    localPos.x = -520.0f;
                }

                if (localPos.y > 80.0f) {
                    localPos.y = 80.0f;
                }else if (localPos.y < -170.0f) {
                    localPos.y = -170.0f;
                }
                m_catchUsa.localPos = localPos;
            } 
        }

        // Scrolling needs a held touch. Auto-scroll moves against the side being touched at a
        // fixed speed; otherwise the plaza follows this frame's horizontal delta.
        if (scrollMove && m_InputManager.IsPress(EInputCode.DECISION)) {
            //移動して良い場合のみ処理を通す
            if (autoScroll) {
                //うさこが画面外に出ないようにオートスクロール
                if (touchPos.x > 0) {
                    m_scrollPos.x -= kAutoScrollMoveX * Time.deltaTime;
                }else {
                    m_scrollPos.x += kAutoScrollMoveX * Time.deltaTime;
                }
            } else {
                m_scrollPos.x += delta.x;
            }

            //スクロール制限
            if (m_scrollPos.x > kScrollLimitX) {
                m_scrollPos.x = kScrollLimitX;
            }else if (m_scrollPos.x < -kScrollLimitX) {
                m_scrollPos.x = -kScrollLimitX;
            }

            //表示用も更新
            m_dispScrollPos = m_scrollPos;
            updateScrollPos();
        }
    }
    /// <summary>
    /// The background and every character managed by the usakore manager are offset by the display
    /// scroll position.
    /// </summary>
    private void updateScrollPos() {
        //背景
        Vector3 bgPos = m_BG.localPos;
        bgPos.x = m_dispScrollPos.x;
        bgPos.y = m_dispScrollPos.y;
        m_BG.localPos = bgPos;

        //全部うさこ
        m_usaMgr.SetPosUsakoreAll(m_dispScrollPos);
    }

    /// <summary>
    /// Places a character and leaves physics and state off; a null argument is ignored.
    /// </summary>
    private void initMyUsakore( PlazaUsakore usa, Vector3 pos ) {
        if (usa != null) {
            usa.InitPlaza(pos);
            usa.SetRigidbodyEnable(false);

            usa.stateEnable = false;
        }
    }

    /// <summary>
    /// Creates one more plaza character with the Normal clothing type and color 0, and gives its
    /// slot a default name if the name is empty. It then lays out the whole row again, using
    /// m_myUsakoreNum, which the caller has already increased.
    /// </summary>
    private void addMyUsakore() {
        int useid = m_usaMgr.Create(UsakoreBase.eMode.Plaza);

        int idx = m_myUsaList.Count;
        Message m = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);
        PlazaUsakore usa = (PlazaUsakore)m_usaMgr.GetUsakore(useid);
        if (usa != null) {
            usa.SetHukuType(PlazaUsakore.eHukuType.Normal);

            int bodyColor = 0;
            usa.ApplyParamColor(m_paramMgr.getParamColor(bodyColor));

            string usaName = m_CoreGameManager.GetMyUsakoreName(idx);
            if (usaName == null || usaName == string.Empty) {
                int no = (int)plazaMessage.ELabels.DEFAULT_NAME_1 + idx;
                m_CoreGameManager.SetMyUsakoreName(idx, m.GetString(no));
            }

            m_myUsaList.Add(usa);

            //フラグ更新許可
            usa.updateFlg = true;
        }

        // With 3 characters after adding, devOfs is 240 and the row sits at x = -240, -10 and 220.
        int devOfs = ((m_myUsakoreNum - 1) * 120);

        // Every character is re-initialised, not only the new one, so all of them go back to the
        // row with physics and state off.
        for (int i = 0; i < m_myUsaList.Count; i++) {
            Vector3 initPos = new Vector3((230 * i) - devOfs, 0f, 0f);   //互いの位置を離す
            initMyUsakore( m_myUsaList[i], initPos );
        }
    }

    //レベルゲージ状態更新.
    private void updateLvGauge() {
        //表示するレベルと状態
        int level = m_CoreGameManager.GetLevel();
        // At or above the table's maximum level, the max-level label and a full gauge are shown.
        bool isMaxlevel = m_paramMgr.getParamLevelMax() <= level;

        if (isMaxlevel) {
            //最大レベル時は専用表記
            m_lvGauge.SetLevel(SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.LEVEL_MAX));
        } else {
            //うさこレベルはパラメータと同じなので表示レベルでそのまま使用可
            m_lvGauge.SetLevel(level);
        }

        float lvGaugePercent;

        //満タンで最大レベルかどうか
        if (isMaxlevel) {
            lvGaugePercent = 1.0f;
        } else {
            int holdExp = m_CoreGameManager.GetExp();   //現在の所持経験値

            // The useExp values act as cumulative totals: the gauge is progress from this level's
            // threshold to the next. Level 0 starts from 0.
            ParamLevelTbl nextPrmLv = m_paramMgr.getParamLevelUp(level + 1);
            float beforeUseExp = 0.0f;  //直前のレベルの上昇に使った経験値
            if (level > 0) {
                beforeUseExp = m_paramMgr.getParamLevelUp(level).useExp;
            }

            // Example: at level 2 with thresholds 100 (level 2) and 250 (level 3) and 160 exp
            // held, the gauge is (160 - 100) / (250 - 100) = 0.4.
            float gaugeVal = holdExp - beforeUseExp;    //現在持ってる経験値から上げるのに使った経験値を引く
            float maxGaugeVal = nextPrmLv.useExp - beforeUseExp;    //ゲージ最大値：次のレベルまでに必要な経験値
            lvGaugePercent = gaugeVal / maxGaugeVal;
        }
        

        m_lvGauge.SetGaugeRate(lvGaugePercent);
    }

    /// <summary>
    /// Hides or shows the menu button, money panel and level gauge together; the background and
    /// characters stay as they are.
    /// </summary>
    private void hideUI(bool yesHide) {
        bool visible = !yesHide;
        m_menuBtn.visible = visible;
        m_moneyPanel.visible = visible;
        m_lvGauge.visible = visible;
    }

    /// <summary>
    /// Works out the part of the screen that matches the reference layout and starts the capture
    /// coroutine.
    /// </summary>
    private void gameScreenShot() {
        float appW = Screen.width;        //画面幅
        float appH = Screen.height;       //画面高さ

        //基準画面サイズに対する倍率
        float scaleW = appW / UserDefine.kScreenWidth;
        float scaleH = appH / UserDefine.kScreenHeight;

        //横の倍率が小さい場合は縦を合わせる
        float adjustRatio = 1.0f;
        // When the screen is relatively taller than the reference, adjustRatio makes every
        // vertical value use the width scale: scaleH × (scaleW / scaleH) = scaleW.
        if (scaleW < scaleH) {
            adjustRatio = scaleW / scaleH;
        }

        //切り出す大きさを計算
        float shotH = kScreenShotH;
        // On a screen exactly twice the reference size, both scales are 2 and there is no padding.
        // texH is then 1446, and biasY is twice the reference height minus 1446.
        float texH = shotH * scaleH * adjustRatio;
        float appSuitH = UserDefine.kScreenHeight * scaleH * adjustRatio;
        float padding = appH - appSuitH;
        // Unity's ReadPixels counts y from the bottom, so biasY puts the top of the crop at the
        // top of the centred, fitted area (padding / 2 + appSuitH).
        float biasY = padding * 0.5f + appSuitH - texH;

        //横
        float texW = UserDefine.kScreenWidth * scaleW;


        m_ssRect = new Rect(0.0f, biasY, texW, texH);
        m_ssTex = null;
        m_ssPng = null;
        StartCoroutine(createScreenShotTexture2D());
    }

    /// <summary>
    /// Captures the crop set in m_ssRect and then requests the SNS window phase.
    /// </summary>
    private IEnumerator<WaitForEndOfFrame> createScreenShotTexture2D() {
        //1フレーム分待てとのこと
        yield return new WaitForEndOfFrame();

        //画像切り抜き
        m_ssTex = new Texture2D((int)m_ssRect.width, (int)m_ssRect.height, TextureFormat.RGB24, false);
        m_ssTex.ReadPixels(m_ssRect, 0, 0);
        m_ssTex.Apply();

        //PNG用バイナリ
        m_ssPng = m_ssTex.EncodeToPNG();
        // The SNSWindow request made next is applied at the end of the following update, because
        // this coroutine runs outside update.
        if (m_ssPng != null) {
            if (Debug.isDebugBuild) {
                Debug.Log("Texture EncodeToPNG !");
            }
        }

        //次ウインドウ表示（静止画像）
        m_nextPhase = ePhase.SNSWindow;
    }

    //==============================================================================
    //公開用.

    /// <summary>ガチャUI取得(うさガチャ側から呼ぶ)</summary>
    public Shop.UIGatya GetUIGatya() {
        return m_uiGatya;
    }
    /// <summary>着せ替え取得(うさ着せ側から呼ぶ)</summary>
    public Customize.UICustomize GetUICustomize() {
        return m_uiCustomize;
    }
    /// <summary>ステージセレクト取得(ステージセレクター側から呼ぶ)</summary>
    public StgSelect.UISelect GetUIStgSelect() {
        return m_uiSelect;
    }

    /// <summary>チュートリアル中かどうか</summary>
    public bool IsTutorial() {
        return m_nowTutorial;
    }

    /// <summary>
    /// A hidden background pins the display scroll at zero for the background and all characters.
    /// m_scrollPos is kept, so showing it again restores the scrolled position.
    /// </summary>
    public void SetVisibleBG(bool visible) {
        m_BG.visible = visible;

        //スクロールによって位置が変わるので座標更新
        if (visible) {
            m_dispScrollPos = m_scrollPos;
        } else {
            m_dispScrollPos = Vector2.zero; //固定
        }
        updateScrollPos();
    }

    public void SetMenuBtnNewMark(PlazaObjMenuButton.eParts type, bool visible) {
        m_menuBtn.SetVisibleNewMark(type, visible);
    }

    public void SetVisibleMoneyPanel(bool visible) {
        m_moneyPanel.visible = visible;
    }
    public void SetMoney(int money) {
        m_moneyPanel.SetMoney(money);
    }

    public void SetVisibleLvGauge(bool visible) {
        m_lvGauge.visible = visible;
    }


    /// <summary>
    /// 経験値を増やす
    /// </summary>
    public ExpUpWindowTask.Data AddExp(int addExp) {
        // Computes the numbers for the exp-up window and writes the new exp and level to the core
        // manager. A call raises the level by at most one; any extra exp just stays in the total.
        ExpUpWindowTask.Data data = new ExpUpWindowTask.Data();

        CoreGameManager coreMgr = SystemManager.GetCoreGameManager();
        int nowLv = coreMgr.GetLevel();            //今のレベル取得
        int holdExp = coreMgr.GetExp();    //現在持ち経験値取得


        data.nowLevel = nowLv;
        data.maxLevel = m_paramMgr.getParamLevelMax();

        //成長限界ならば中止
        if (data.maxLevel <= nowLv) {
            data.addLevel = 0;

            data.nowGaugeRate = 1.0f;
            data.afterGaugeRate = data.nowGaugeRate;
            return data;
        }


        ParamLevelTbl nextPrmLv = m_paramMgr.getParamLevelUp(nowLv + 1);
        float beforeUseExp = 0.0f;    //直前のレベルの上昇に使った経験値
        if (nowLv > 0) {
            beforeUseExp = m_paramMgr.getParamLevelUp(nowLv).useExp;
        }

        //現在のゲージ割合
        data.nowGaugeRate = (holdExp - beforeUseExp) / (nextPrmLv.useExp - beforeUseExp);


        //何回成長（＝増加レベル数）はここで計算

        holdExp += addExp;   //自身が持つ経験値を増やす
        data.addLevel = 0;

        // Adding 100 in that example gives 300 ≥ 250, so the level becomes 3. afterGaugeRate = 1 +
        // (300 - 250) / (400 - 250) ≈ 1.333; a value above 1 tells the window the gauge passed a
        // level.
        if (nextPrmLv.useExp <= holdExp) {
            //レベルアップ
            nowLv += 1;
            data.addLevel++;
            // Reaching the maximum level fixes the final rate at exactly 1.
            if (data.maxLevel <= nowLv) {
                //レベルアップ完了時の次レベルゲージ割合
                data.afterGaugeRate = 1.0f;
            } else {
                nextPrmLv = m_paramMgr.getParamLevelUp(nowLv + 1);
                beforeUseExp = m_paramMgr.getParamLevelUp(nowLv).useExp;
                data.afterGaugeRate = 1.0f + (holdExp - beforeUseExp) / (nextPrmLv.useExp - beforeUseExp);
            }
            
        } else {
            data.afterGaugeRate = (holdExp - beforeUseExp) / (nextPrmLv.useExp - beforeUseExp);
        }

        //増やした経験値を書き込む
        coreMgr.SetExp(holdExp);
        coreMgr.SetLevel(nowLv);

        return data;
    }

    /// <summary>
    /// プラザのレベルボーナス要素を解放する
    /// </summary>
    /// <param name="level">レベル</param>
    public void OpenLevelBonus(int level) {
        // Looks up the level-up record for that level and grants its bonus.
        ParamLevelTbl prmLv = m_paramMgr.getParamLevelUp(level);

        OpenLevelBonus(prmLv);
    }
    /// <summary>
    /// Only the first matching reward field is granted, checked in this order: coin, gatya, extra
    /// usakore, stage, item. The game data is then saved whichever branch ran.
    /// </summary>
    public void OpenLevelBonus(ParamLevelTbl prmLv) {
        if (prmLv.addCoin > 0) {
            //うさNET通貨加算
            int coin = m_CoreGameManager.GetSNSCoin();
            coin += prmLv.addCoin;
            m_CoreGameManager.SetSNSCoin(coin);
        }else if (prmLv.addGatyaID >= 0) {
            //ガチャ解放
            m_CoreGameManager.GatyaOpen((EGatyaType) prmLv.addGatyaID);
            SetMenuBtnNewMark(PlazaObjMenuButton.eParts.Gatya, true);

        }else if (prmLv.addMyUsa > 0) {
            //うさこ追加
            m_myUsakoreNum += 1;
            // At most 5 usakore. A sixth grant only resets the count to 5 and does not create a
            // character.
            if (m_myUsakoreNum <= 5) {
                m_CoreGameManager.SetMyUsakoreNum(m_myUsakoreNum);
                addMyUsakore();
            } else {
                m_myUsakoreNum = 5;
            }
        }else if (prmLv.openStg >= 0  || prmLv.openStgLv >= 0) {
            //ステージ解放
            m_CoreGameManager.SetSaveDataLevelPlay((EStageType)(prmLv.openStg - 1), (EStageLevel)(prmLv.openStgLv - 1), true);
            SetMenuBtnNewMark(PlazaObjMenuButton.eParts.StageSelect, true);

        }else if (prmLv.addItemID >= 0) {
            //アイテム解放
            EItemCategory cat = (EItemCategory)prmLv.addCategory;
            SystemManager.GetCoreGameManager().AddItemBoxItem(cat, prmLv.addItemID);
            // The customize NEW mark follows whether the item box now holds new items.
            bool newMarkItemBox = m_CoreGameManager.NewItemExistItemBox();
            SetMenuBtnNewMark(PlazaObjMenuButton.eParts.Cutomize, newMarkItemBox);

        }

        SystemManager.GameDataSave();
    }


    /// <summary>
    /// まだ未クリアのステージに含まれているステージの数
    /// </summary>
    public int[] CreateNewStgLevelNumTbl () {
        // Returns, for each stage type, the number of unlocked levels whose saved score is 0; the
        // array length is EStageType.MAX.
        CoreGameManager coreMgr = SystemManager.GetCoreGameManager();

        int[] newLevelNumTbl = new int[(int)EStageType.MAX];
        for (int i = 0; i < newLevelNumTbl.Length; i++) {
            newLevelNumTbl[i] = 0;

            for (int j = 0; j < (int)EStageLevel.MAX; j++) {
                if (coreMgr.GetSaveDataLevelPlay((EStageType)i, (EStageLevel)j)) {
                    uint score = coreMgr.GetSaveDataScore((EStageType)i, (EStageLevel)j);
                    // The score is unsigned, so this test is true only for a score of exactly 0.
                    if (score <= 0) {
                        newLevelNumTbl[i]++;
                    }
                }
            }
        }

        return newLevelNumTbl;
    }

    
    /// <summary>
    /// 特典が取得可能か
    /// </summary>
    /// <param name="type">種別</param>
    /// <param name="val">指定した種別に対する値（指定種別の値）</param>
    /// <param name="id">プレゼント取得用ID</param>
    public bool IsPresent(EPresentCondition type, int val, out int id) { 
        // This overload passes a completion rate of 0, so a GatyaComp check made through it
        // returns false.
        return IsPresent(type, val, 0, out id);
    }
    /// <summary>
    /// 特典が取得可能か(ガチャコンプ率指定)
    /// </summary>
    public bool IsPresent(EPresentCondition type, int val, int gatyaCompPer, out int id) {
        // id stays -1 on the early returns. Once an unclaimed entry is found, id is set to it even
        // if the requirement check below then fails.
        id = -1;    
        PresentParam[] prmTbl = m_paramMgr.getPresentParamTbl(type);
        if (prmTbl == null) {
            return false;
        }

        int num = prmTbl.Length;
        int no = 0;

        // For GatyaComp, val is the entry index itself. The other types take the first unclaimed
        // entry in order: with entries 0 and 1 claimed and 2 not, no = 2.
        if (type == EPresentCondition.GatyaComp) {
            no = val;
            if (m_CoreGameManager.IsSaveDataPresentFinish(type, no)) {
                return false;   //取得済み
            }
        } else {
            for (int i = 0; i < num; i++) {
                //見つかっていない場合
                if (!m_CoreGameManager.IsSaveDataPresentFinish(type, no)) {  //見つからない
                    break;
                }

                no++;
            }
        }


        //なかったか
        if (no >= num) {
            return false;
        }

        //ID格納
        id = no;


        //指定した種別に対する値が発見したIDの値以上ならOK
        switch (type) {
            // Item-count and post-count rewards need val at least the entry's reqVal; gatya
            // completion needs 100 percent.
            case EPresentCondition.TotalItemNum:
            case EPresentCondition.PostSNS:
                return val >= prmTbl[no].reqVal;
            case EPresentCondition.GatyaComp:
                return gatyaCompPer >= 100;
        }

        return false;
    }
    public void PresentProcAndShow(EPresentCondition type, int id, int val) {
        // 処理内容
        // 1. 種別とIDからパラメータ取得
        // 2. 獲得処理
        // 3. 演出ウインドウ開始
        PresentParam[] prmTbl = m_paramMgr.getPresentParamTbl(type);
        // Bad type or id returns before anything is granted or saved.
        if (prmTbl == null) {
            return ;
        }
        //範囲外IDか
        if (id >= prmTbl.Length) {
            return ;
        }

        ItemData itemData = null;

        PresentParam prm = prmTbl[id];

        //ウインドウ初期化データ作成
        m_presentInitData = new PresentWindowTask.InitData();

        // Rewards are granted at once, before the window appears. If both money and coins are set,
        // the Coin panel type wins because it is assigned last.
        if (prm.addMoney > 0) {
            m_presentInitData.panelType = PresentWindowTask.ePanleType.Face;
            m_CoreGameManager.AddMoney(prm.addMoney);
            this.SetMoney(m_CoreGameManager.GetMoney());
        }
        if (prm.addCoin > 0) {
            m_presentInitData.panelType = PresentWindowTask.ePanleType.Coin;
            int coin = m_CoreGameManager.GetSNSCoin();
            coin += prm.addCoin;
            m_CoreGameManager.SetSNSCoin(coin);
        }

        if (prm.addItemID >= 0) {
            EItemCategory cat = (EItemCategory)prm.addCategory;
            // The item goes into the item box and the customize NEW mark is refreshed.
            SystemManager.GetCoreGameManager().AddItemBoxItem(cat, prm.addItemID, 10);
            bool newMarkItemBox = m_CoreGameManager.NewItemExistItemBox();
            SetMenuBtnNewMark(PlazaObjMenuButton.eParts.Cutomize, newMarkItemBox);

            //演出アイテムボックスから持ってきたものにするため
            if (cat == EItemCategory.BodyColor) {
                m_presentInitData.panelType = PresentWindowTask.ePanleType.AddColor;
            }else {
                itemData = new ItemData();
                itemData.category = cat;
                itemData.id = prm.addItemID;
                itemData.visibleNew = newMarkItemBox;

                //レアリティ
                int rarity = 1;
                switch (cat) {
                    case EItemCategory.Huku:
                        rarity = m_paramMgr.getParamHuku(itemData.id).rarity;
                        break;
                    case EItemCategory.Acce:
                        rarity = m_paramMgr.getParamAcce(itemData.id).rarity;
                        break;
                }
                itemData.rarity = rarity;
            }
        }

        //獲得済み書き込み
        m_CoreGameManager.SetSaveDataPresentFinish(type, id, true);
        SystemManager.GameDataSave();

        if (itemData != null) {
            m_presentInitData.itemData = itemData;
        }

        //テキスト
        Message m = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);
        string temp = null;
        string result = null;
        switch (type) {
            case EPresentCondition.TotalItemNum:
                temp = m.GetString((int)plazaMessage.ELabels.GIFT_TITLE_COS);
                // The title number is id + 1, so the first entry shows 1.
                result = string.Format(temp, id + 1);
                m_presentInitData.title = result;

                temp = m.GetString((int)plazaMessage.ELabels.GIFT_COS_MSG);
                result = string.Format(temp, prm.reqVal);
                break;
            case EPresentCondition.GatyaComp:
                m_presentInitData.title = m.GetString((int)plazaMessage.ELabels.GIFT_TITLE_COMP_GATYA);
                result = m.GetString((int)plazaMessage.ELabels.GIFT_COMP_GATYA_MSG);
                break;

            case EPresentCondition.PostSNS:
                temp = m.GetString((int)plazaMessage.ELabels.GIFT_TITLE_POST);
                result = string.Format(temp, id + 1);
                m_presentInitData.title = result;

                // Above one post the message is formatted with the count; the first post has its
                // own message.
                if (val > 1) {
                    temp = m.GetString((int)plazaMessage.ELabels.GIFT_POST_MSG);
                    result = string.Format(temp, val);
                } else {
                    result = m.GetString((int)plazaMessage.ELabels.GIFT_POST_MSG_FIRST);
                }
                break;
        }
        // The text is built here and the PresentWindow phase is requested next. The window itself
        // is created on phase entry at the end of update.
        if (result != null) {
            m_presentInitData.mainText = result;
        }

        //次
        m_nextPhase = ePhase.PresentWindow;
    }

    public bool IsPresentWindowShow() {
        return m_nowPhase == ePhase.PresentWindow;
    }

    public void SetMenuBtnTouchFlg(bool yesTouch) {
        if (m_menuBtn == null) {
            return;
        }

        m_menuBtn.SetTouchEnable(yesTouch);
        // After touch is set, the camera button is forced off unless the current or requested
        // phase is Main. Enabling it outside Main has no effect.
        if (m_nowPhase != ePhase.Main && m_nextPhase != ePhase.Main) {
            //メイン以外ではカメラボタンを押せないように
            m_menuBtn.SetTouchEnable(PlazaObjMenuButton.eParts.CamShot, false);
        }
    }

    /// <summary>
    /// Same rule as the overload above, for a single part. A tutorial step can enable one button
    /// while the camera stays locked.
    /// </summary>
    public void SetMenuBtnTouchFlg(PlazaObjMenuButton.eParts menuType, bool yesTouch) {
        if (m_menuBtn == null) {
            return;
        }

        m_menuBtn.SetTouchEnable(menuType, yesTouch);
        if (m_nowPhase != ePhase.Main && m_nextPhase != ePhase.Main) {
            //メイン以外ではカメラボタンを押せないように
            m_menuBtn.SetTouchEnable(PlazaObjMenuButton.eParts.CamShot, false);
        }
    }

    /// <summary>
    /// Hides or shows the plaza UI, the background and every character; each character's state
    /// updates follow its visibility.
    /// </summary>
    public void SetVisiblePlaza(bool visible) {
        hideUI(!visible);

        m_BG.visible = visible;

        foreach (var usa in m_myUsaList) {
            usa.visible = visible;
            usa.stateEnable = visible;
        }
    }

    /////////////////////////////////////////////////////
    // うさこ着せ替え制御
    public void SetMyUsakoreItem(int aryUsaID, ItemData itemData) {
        // Out-of-range indices are ignored. Equipping writes the item id to save data, loads the
        // texture and, for clothing, applies the type and tail.
        if ( aryUsaID < 0 || aryUsaID >= m_myUsaList.Count ) {
            return ;
        }

        MyUsakoreData.eState state = MyUsakoreData.eState.EquipHuku;
        UsakoreBase.eParts parts = UsakoreBase.eParts.Huku;

        PlazaUsakore usa = m_myUsaList[aryUsaID];
        switch (itemData.category) {
            case EItemCategory.Huku:
            {
                ParamHuku pRec = m_paramMgr.getParamHuku(itemData.id);
                usa.LoadTextureHuku(itemData.id, pRec);

                //セーブデータ反映
                m_CoreGameManager.SetMyUsakoreEquipID(EItemCategory.Huku, aryUsaID, itemData.id);

                state = MyUsakoreData.eState.EquipHuku;
                parts = UsakoreBase.eParts.Huku;

                //服タイプ
                usa.SetHukuType((PlazaUsakore.eHukuType)pRec.typeID);

                //しっぽを使うかどうか
                bool tailVisible = (pRec.useTail == 1) ? true : false;
                usa.SetPartsVisible(UsakoreBase.eParts.Tail, tailVisible);
            }
            break;
            case EItemCategory.Acce:
            {
                ParamAcce pRec = m_paramMgr.getParamAcce(itemData.id);
                usa.LoadTextureAcce(itemData.id, pRec);

                //セーブデータ反映
                m_CoreGameManager.SetMyUsakoreEquipID(EItemCategory.Acce, aryUsaID, itemData.id);

                state = MyUsakoreData.eState.EquipAcce;
                parts = UsakoreBase.eParts.Acce;
            }
            break;
            // A body color is applied and saved only; it sets no equip flag and adds no history
            // entry.
            case EItemCategory.BodyColor:
            {
                ParamColor prmCol = m_paramMgr.getParamColor(itemData.id);
                usa.ApplyParamColor(prmCol);

                //セーブデータ反映
                m_CoreGameManager.SetMyUsakoreEquipID(EItemCategory.BodyColor, aryUsaID, itemData.id);
            }
            return;
        }



        // The first equip in a category sets the save flag and shows the part. Replacing an
        // equipped item keeps both and only changes the texture and id.
        if (!m_CoreGameManager.IsState(aryUsaID, state)) {
            //セーブデータ編集変更
            m_CoreGameManager.StateAdd(aryUsaID, state);

            //服表示
            usa.SetPartsVisible(parts, true);
        } 

        //所持履歴追加
        m_CoreGameManager.AddHistory(itemData.category, itemData.id);

    }
	/// <summary>
	/// Moves an item to aryUsaID. The first slot in order that wears the same id in that category
	/// loses it, then aryUsaID gets it. If that slot is aryUsaID itself, the item is removed and
	/// equipped again.
	/// </summary>
	public void SetMyUsakoreTakeItem(int aryUsaID, ItemData itemData) {
        MyUsakoreData.eState state = MyUsakoreData.eState.EquipHuku;
        switch( itemData.category ) {
            case EItemCategory.Huku:
                state = MyUsakoreData.eState.EquipHuku;
                break;
            case EItemCategory.Acce:
                state = MyUsakoreData.eState.EquipAcce;
                break;
        }

        for( int i = 0; i < m_myUsaList.Count; i++ ) {
            if( m_CoreGameManager.IsState( i, state ) ) {
                int id = m_CoreGameManager.GetMyUsakoreEquipID( itemData.category, i );
                if( id == itemData.id ) {
                    RemoveMyUsakoreItem( i, itemData.category );
                    break;
                }
            }
        }

        SetMyUsakoreItem( aryUsaID, itemData );
    }
    public void RemoveMyUsakoreItem(int aryUsaID, EItemCategory category)
    {
        // Out-of-range indices and body colors are ignored.
        if (aryUsaID < 0 || aryUsaID >= m_myUsaList.Count)
        {
            return ;
        }

        MyUsakoreData.eState state = MyUsakoreData.eState.EquipHuku;
        UsakoreBase.eParts parts = UsakoreBase.eParts.Huku;
        switch (category)
        {
            case EItemCategory.Huku:
                state = MyUsakoreData.eState.EquipHuku;
                parts = UsakoreBase.eParts.Huku;
                break;
            case EItemCategory.Acce:
                state = MyUsakoreData.eState.EquipAcce;
                parts = UsakoreBase.eParts.Acce;
                break;
            case EItemCategory.BodyColor:
                return ;
        }

        // Acts only while the equip flag is set: it clears the flag, removes the item, hides the
        // part and resets the clothing type to Normal for either category.
        if (m_CoreGameManager.IsState(aryUsaID, state))
        {
            //セーブデータ編集変更
            m_CoreGameManager.StateDel(aryUsaID, state);

            //服非表示
            m_myUsaList[aryUsaID].RemoveItem(category);

            //服非表示
            m_myUsaList[aryUsaID].SetPartsVisible(parts, false);

            //服タイプ初期化
            m_myUsaList[aryUsaID].SetHukuType(PlazaUsakore.eHukuType.Normal);

        }
    }

    /// <summary>
    /// 使っていないアイテムの個数を取得
    /// </summary>
    public int GetUseFreeItemNum (EItemCategory category, int itemID) {
        // Owned count minus the characters currently wearing that item id, never below 0. For
        // example, 3 owned and 1 worn gives 2.
        int holdNum = m_CoreGameManager.GetItemBoxItemFromItemID(category, itemID).num;

        MyUsakoreData.eState state = MyUsakoreData.eState.EquipHuku;
        switch (category)
        {
            case EItemCategory.Huku:
                state = MyUsakoreData.eState.EquipHuku;
                break;
            case EItemCategory.Acce:
                state = MyUsakoreData.eState.EquipAcce;
                break;
        }

        for (int i = 0; i < m_myUsaList.Count; i++) {
            if (m_CoreGameManager.IsState(i, state)) {
                int equipID = m_CoreGameManager.GetMyUsakoreEquipID(category, i);
                if (equipID == itemID) {
                    holdNum--;
                }
            }
        }

        if (holdNum < 0) {
            holdNum = 0;
        }
        return holdNum;
    }

    /// <summary>
    /// These per-character accessors ignore out-of-range indices: setters do nothing, and getters
    /// return zero or false.
    /// </summary>
    public void SetMyUsakoreLocalPos(int aryUsaID, Vector3 localPos) {
        if (aryUsaID < 0 || aryUsaID >= m_myUsaList.Count) {
            return ;
        }
        m_myUsaList[aryUsaID].localPos = localPos;
    }
    public Vector3 GetMyUsakorePos(int aryUsaID) {
        if (aryUsaID < 0 || aryUsaID >= m_myUsaList.Count) {
            return Vector3.zero;
        }
        return m_myUsaList[aryUsaID].pos;

    }
    public void SetMyUsakoreVisible(int aryUsaID, bool visible) {
        if (aryUsaID < 0 || aryUsaID >= m_myUsaList.Count) {
            return ;
        }
        m_myUsaList[aryUsaID].visible = visible;
    }
    public bool IsMyUsakoreTouch(int aryUsaID, Vector2 touchPos) {
        if (aryUsaID < 0 || aryUsaID >= m_myUsaList.Count) {
            return false;
        }
        return m_myUsaList[aryUsaID].IsTouch(touchPos);
    }

    public void DressUpActMyUsakore(int aryUsaID, PlazaUsakore.eDressUpAct type) {
        if (aryUsaID < 0 || aryUsaID >= m_myUsaList.Count) {
            return ;
        }

        m_myUsaList[aryUsaID].DressUpAction(type);
    }

    /// <summary>プラザパラメータ取得</summary>
    public static PlazaParamManager GetParamManager() {
        // Returns null when no plaza director exists, so callers must check.
        if (s_m_instance == null) {
            return null;
        }
        return s_m_instance.m_paramMgr;
    }

    public static PlazaDirector GetInstance() {
        return s_m_instance;
    }

    /// <summary>
    /// Indexes the guide objects by eGuide; tutoInit must have filled the array first.
    /// </summary>
    private GameObject getGuide(eGuide type) {
        return m_aryGuide[(int) type];
    }

    //==============================================================================
    // チュートリアル処理.

    private void tutoLoad() {
        //UIとメッセージロード
        m_uiTuto = new Tutorial.UITutorialPlaza();
        m_uiTuto.Load();
        SystemManager.GetMessageManager().Load(EResourceMessage.TUTORIAL);

    }

    private void tutoInit() {
        // The message table fetched here feeds every tutorial text window.
        m_tutoMsgBank = SystemManager.GetMessageManager().GetData(EResourceMessage.TUTORIAL);

        m_uiTuto.Init();
        // This order must match eGuide: Hand first, then Arrow.
        UICommonManager.eRootType[] tbl = {
            UICommonManager.eRootType.GuideHand,
            UICommonManager.eRootType.GuideArrow,
        };
        m_aryGuide = new GameObject[(int) eGuide.Max];
        for (int i = 0; i < m_aryGuide.Length; i++) {
            m_aryGuide[i] = m_uiCommon.GetRootObj(tbl[i]);
        }
        hideGuide();

        // The current step starts at None, so the first tutoUpdate runs the entry action of the
        // saved step, or of Plaza_Text on a first run. Resuming mid-tutorial repeats that step's
        // entry action.
        m_nowTutoStep = ETutoStep.None;
        m_nextTutoStep = m_CoreGameManager.GetTutoStep();
        if (m_nextTutoStep == ETutoStep.None) {
            m_nextTutoStep = ETutoStep.Plaza_Text;
        }
    }


    /// <summary>
    /// Text steps wait for their window to end, destroy it and queue the next step. Button steps
    /// wait for the sub windows or tutoUpdateMenuBtn to set the next step through SetTutoStep.
    /// </summary>
    private void tutoUpdate() {
        switch (m_nowTutoStep) {
            case ETutoStep.Plaza_Text:
                if (!m_textWindow.IsEnd()) {
                    break;
                }

                m_textWindow.Destroy();
                m_textWindow = null;

                m_nextTutoStep = ETutoStep.Plaza_AnnoPush_MenuGatya;   //ガチャボタンを導く
                break;
            case ETutoStep.Plaza_AnnoPush_MenuGatya:
                //ガチャボタンを押すとこの部分は終了
                break;

            case ETutoStep.Gatya_Text_1:
                if (!m_textWindow.IsEnd()) {
                    break;
                }

                m_textWindow.Destroy();
                m_textWindow = null;

                m_nextTutoStep = ETutoStep.Gatya_Text_2;  //次の会話行く
                break;
            case ETutoStep.Gatya_Text_2:
                if (!m_textWindow.IsEnd()) {
                    break;
                }

                m_textWindow.Destroy();
                m_textWindow = null;

                m_nextTutoStep = ETutoStep.Gatya_AnnoPushBuy;  //カプセルの購入ボタンを導く
                break;
            case ETutoStep.Gatya_AnnoPushBuy:
                //ユーザーがボタンを押してアイテムを獲得したら終わる
                break;

            case ETutoStep.Gatya_GetItemWait:
                //アイテム獲得待ち
                break;

            case ETutoStep.Gatya_Text_3:
                if (!m_textWindow.IsEnd()) {
                    break;
                }

                m_textWindow.Destroy();
                m_textWindow = null;

                m_nextTutoStep = ETutoStep.Gatya_AnnoPush_MenuCustomize;
                break;
            case ETutoStep.Gatya_AnnoPush_MenuCustomize:
                //着せ替えボタンを押すとこの部分は終了
                break;

            case ETutoStep.Cstm_AnnoPush_GetItem:
                //アイテムボックス－指差しで獲得したアイテムを指差す
                break;
            case ETutoStep.Cstm_AnnoPush_GetItem_Wait:
                //獲得したアイテムがスナップするまで振る舞いを止める
                break;

            case ETutoStep.Cstm_Text:
                if (!m_textWindow.IsEnd()) {
                    break;
                }

                m_textWindow.Destroy();
                m_textWindow = null;

                // The how-to panel shown with the customize text is hidden when that text ends.
                m_uiTuto.SetVisible(Tutorial.UITutorialPlaza.eRootType.ParentHowToPanel, false);

                //まとめて分案内する処理に変わった
                m_nextTutoStep = ETutoStep.Cstm_AnnoPush_MenuStgSel;
                break;

            case ETutoStep.Cstm_AnnoPush_MenuStgSel:
                //ステージセレクト-ボタン指差し
                //チュートリアルとして始まっている場合は逆らえない
                break;
            case ETutoStep.StgSel_AnnoPush_StgTyp:
                //ステージタイプ選択指差し
                break;
            case ETutoStep.StgSel_AnnoPush_StgLevel:
                //引き続き（タイプ+レベルを止めずに伝達）
                break;

            case ETutoStep.Game_HowToPanel:
                //ゲームでやり方を説明する
                //停止処理
                break;

                //チュートリアル用と違い
            case ETutoStep.StgSel_AnnoPush_Back:
                //戻る指す
                break;
            case ETutoStep.StgSel_AnnoPush_Back_Wait:
                break;

            case ETutoStep.Plaza_Text_2:
                if (!m_textWindow.IsEnd()) {
                    break;
                }

                m_textWindow.Destroy();
                m_textWindow = null;


                //お金を100相当を贈りたい
                m_nextTutoStep = ETutoStep.PresentMoney;
                break;
            case ETutoStep.PresentMoney:
                // The money present window was created by the PresentMoney entry; the money is
                // added only after it closes.
                if (!m_presentWindow.IsEnd()) {
                    //ウインドウが終了しない(表示中はまとう）
                    break;
                }
                m_presentWindow.Destroy();
                m_presentWindow = null;

                //お金強制加算
                m_CoreGameManager.AddMoney(kTutorialFinishAddMoney);
                int money = m_CoreGameManager.GetMoney();
                this.SetMoney(money);


                m_nextTutoStep = ETutoStep.Finish;
                break;


            // Runs on the frame after changeTutoStep saved the finish. It turns tutorial mode off
            // and requests Main, which restores the plaza and menu touch.
            case ETutoStep.Finish:
                //完了したことをセーブ
                m_CoreGameManager.SetTutorial(false);
                m_nowTutorial = false;

                m_nextPhase = ePhase.Main;

                break;
        }

        // The next step's entry actions run at the end of this update; a step set later in the
        // frame waits for the next call.
        if (m_nextTutoStep != ETutoStep.None) {
            changeTutoStep(m_nextTutoStep);        //チュートリアルを起こす

            m_nextTutoStep = ETutoStep.None;
            
        }
    }

    /// <summary>
    /// Runs a step's entry actions (guides, text windows, button touch) and then stores the step in
    /// the core manager each time.
    /// </summary>
    private void changeTutoStep(ETutoStep next) {
        switch (next) {
            case ETutoStep.Plaza_Text:
                //メッセージ表示
                tutorialMessage.ELabels[] tutoPlazaLabel = {
                    tutorialMessage.ELabels.TUTO_1,
                    tutorialMessage.ELabels.TUTO_2,
                    tutorialMessage.ELabels.TUTO_3,
                };
                showTextWindow( tutoPlazaLabel );
                break;

            case ETutoStep.Plaza_AnnoPush_MenuGatya:
                //ガチャのボタンを指差し
                //ボタンを指差す
                showGuide(eGuide.Hand, 58.0f, -280.0f,  eHandMode.Down);
                SetMenuBtnTouchFlg( PlazaObjMenuButton.eParts.Gatya, true );
                break;

            #region ガチャ
            case ETutoStep.Gatya_Text_1:
                hideGuide();    //指指す場合は非表示に

                tutorialMessage.ELabels[] tutoGatyaLabel_1 = {
                    tutorialMessage.ELabels.TUTO_4,
                };
                showTextWindow( tutoGatyaLabel_1 );
                break;

            case ETutoStep.Gatya_Text_2:
                hideGuide();    //矢印も非表示に
                //ガチャ内部では赤い矢印表示
                showGuide(eGuide.Arrow, -180.0f, 420.0f,  eHandMode.Up);

                string[] tutoGatyaStr_2 = new string[1];  //配列だけど１の配列
                //文章を好きなサイズに
                string gatyaText = m_tutoMsgBank.GetString((int)tutorialMessage.ELabels.TUTO_13);
                // The money unit is placed in the format of the second gatya text.
                tutoGatyaStr_2[0] = string.Format(gatyaText, SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.MONEY_UNIT));
                showTextWindow(tutoGatyaStr_2);

                break;

            case ETutoStep.Gatya_AnnoPushBuy:
                hideGuide();

                //赤い矢印はこれ以上使わない
                showGuide(eGuide.Hand, -178.0f, -168.0f, eHandMode.Up); //白い手
                break;

            case ETutoStep.Gatya_GetItemWait:
                hideGuide();    //白い手も非表示
                break;

            case ETutoStep.Gatya_Text_3:
                //ガチャの演出が終了している
                tutorialMessage.ELabels[] tutoGatyaLabel_3 = {
                    tutorialMessage.ELabels.TUTO_5,
                    tutorialMessage.ELabels.TUTO_6
                };
                showTextWindow(tutoGatyaLabel_3);

                break;

            case ETutoStep.Gatya_AnnoPush_MenuCustomize:    //着せ替えボタンの指示
                showGuide(eGuide.Hand, -50.0f, -280.0f, eHandMode.Down);
                SetMenuBtnTouchFlg(PlazaObjMenuButton.eParts.Cutomize, true);
                break;
            #endregion

            #region 着せ替え
            
            case ETutoStep.Cstm_AnnoPush_GetItem:
                //アイテムボックスから着せ替えを指差し
                showGuide(eGuide.Hand, -254f, 21.0f, eHandMode.Up);
                break;
            case ETutoStep.Cstm_AnnoPush_GetItem_Wait:
                hideGuide();

                //アイテムがスナップしてうさこに乗って移動し始めたら終わり
                break;
            case ETutoStep.Cstm_Text:
                tutorialMessage.ELabels[] tutoCstmLabel = {
                    tutorialMessage.ELabels.TUTO_7,
                    tutorialMessage.ELabels.TUTO_8,
                    tutorialMessage.ELabels.TUTO_9,
                    tutorialMessage.ELabels.TUTO_10
                };


                TextWindowTask.InitData initData = new TextWindowTask.InitData();
                string[] strTextList = new string[tutoCstmLabel.Length];
                string strGatyaReq = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.MONEY_UNIT);
                // Only the last customize line is formatted with the money unit; the others are
                // used as they are.
                for (int i = 0; i < tutoCstmLabel.Length; i++) {
                    if (tutoCstmLabel[i] == tutorialMessage.ELabels.TUTO_10) {
                        strTextList[i] = string.Format(m_tutoMsgBank.GetString((int)tutoCstmLabel[i]), strGatyaReq);
                    } else {
                        strTextList[i] = m_tutoMsgBank.GetString((int)tutoCstmLabel[i]);
                    }
                }

                m_uiTuto.SetVisible(Tutorial.UITutorialPlaza.eRootType.ParentHowToPanel, true);
                m_uiTuto.SetVisible(Tutorial.UITutorialPlaza.eRootType.HowToPanel, false);



                // This text uses the Line6 layout, moved down, and opens at index 1. The how-to
                // panel object is attached to the window.
                initData.type = TextWindowTask.eType.Line6;
                initData.textList = strTextList;

                //吹き出しサイズが他とデカいので下げます
                initData.textLocalPos = new Vector3(0, -42f, 0f);
                initData.showTextIndex = 1; //2行目表示
                initData.sprObj = m_uiTuto.GetRootObj( Tutorial.UITutorialPlaza.eRootType.HowToPanel );   //分身
                initData.sprObj.transform.localPosition = new Vector3(0f, -98f, 0f);
                m_textWindow = new TextWindowTask( initData );

                //まとめて出す
                m_textWindow.Show();
                this.AddTask( m_textWindow );


                break;
            #endregion

            case ETutoStep.Cstm_AnnoPush_MenuStgSel:
                //ステージセレクトのボタンを指指す
                showGuide(eGuide.Hand, -155.0f, -280.0f, eHandMode.Down);
                SetMenuBtnTouchFlg(PlazaObjMenuButton.eParts.StageSelect, true);
                break;

            #region ステージ選択
            case ETutoStep.StgSel_AnnoPush_StgTyp:
                //ステージタイプ選択指差し
                showGuide(eGuide.Hand, 0f, 158.0f, eHandMode.Up);

                break;
            case ETutoStep.StgSel_AnnoPush_Wait:
                hideGuide();
                break;
            case ETutoStep.StgSel_AnnoPush_StgLevel:
                showGuide(eGuide.Hand, 0f, 158.0f, eHandMode.Up);
                break;

            case ETutoStep.Game_HowToPanel:
                //ゲーム中に教える

                //ステージ選択チュートリアル終了
                //停止処理
                hideGuide();
                break;

            //チュートリアル用と違い
            case ETutoStep.StgSel_AnnoPush_Back:
                //とじる指す
                showGuide(eGuide.Hand, -260f, -280f, eHandMode.Down);
                // All menu buttons are disabled first, then only Back is enabled.
                SetMenuBtnTouchFlg(false);      //ほかボタンタッチ不可
                SetMenuBtnTouchFlg(PlazaObjMenuButton.eParts.Back, true);
                break;
            case ETutoStep.StgSel_AnnoPush_Back_Wait:
                //プラザに戻れば終了
                break;

            #endregion

            //これ以降操作説明
            case ETutoStep.Plaza_Text_2:
                hideGuide();
                tutorialMessage.ELabels[] tutoPlazaLabel_2 = {
                    tutorialMessage.ELabels.TUTO_12,
                };
                showTextWindow(tutoPlazaLabel_2);
                break;

            case ETutoStep.PresentMoney:
                PresentWindowTask.InitData presentData = new PresentWindowTask.InitData();

                Message m = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);
                presentData.title = m.GetString((int)plazaMessage.ELabels.TUTO_FINISH_TITLE);

                string temp = m.GetString((int)plazaMessage.ELabels.ADD_MONEY);
                string reqText = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.MONEY_UNIT);
                // The format gets the amount that is added later and the money unit.
                presentData.mainText = string.Format(temp, kTutorialFinishAddMoney, reqText);

                //演出
                m_presentWindow = new PresentWindowTask(presentData);
                m_presentWindow.Show();
                this.AddTask(m_presentWindow);
                break;

            case ETutoStep.Finish:
                //セーブ時すぐに一番最後に行くので変わる前に
                m_CoreGameManager.SaveDataTutorialFinish();  //チュートリアル終了情報セーブ

                //セーブ
                SystemManager.GameDataSave();
                break;
        }

        //今のステップ変更
        m_nowTutoStep = next;
        // Stored at once, so a scene change keeps the step for the next tutoInit.
        m_CoreGameManager.SetTutoStep(m_nowTutoStep);
    }

    /// <summary>
    /// Only the stage-select, shop and customize buttons react. Each clears the push at once, so no
    /// other handler sees the same press this frame.
    /// </summary>
    private void tutoUpdateMenuBtn() {
        //広場に戻らないと到達しないところ
        switch (m_callbackButton.GetPushFlg()) {
            case UICommonButtonCallback.ePush.StageSelect:
                SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                m_subWindowType = eSubWindow.StgSelect;
                m_nextPhase = ePhase.SubWindow_In;
                hideGuide();    //指してるの外す
                m_callbackButton.PushFlgClear();
                break;

            case UICommonButtonCallback.ePush.Shop:
                SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                m_subWindowType = eSubWindow.Gatya;
                m_nextPhase = ePhase.SubWindow_In;
                hideGuide();    //指してるの外す
                m_callbackButton.PushFlgClear();
                break;
            case UICommonButtonCallback.ePush.UsaCustom:
                SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                m_subWindowType = eSubWindow.Customize;
                m_nextPhase = ePhase.SubWindow_In;
                hideGuide();    //指してるの外す
                m_callbackButton.PushFlgClear();
                break;
        }
    }

    /// <summary>
    /// Up gives rotation 0 and Down 180 about Z; Rigth and Left keep 0. The guide is placed at the
    /// given local position and activated.
    /// </summary>
    private void showGuide(eGuide type, float posX, float posY, eHandMode mode) {
        float rotZ = 0;
        switch (mode) {
            case eHandMode.Up:
                rotZ = 0;
                break;

            case eHandMode.Down:
                rotZ = 180f;
                break;
            
        }

        GameObject obj = getGuide(type);
        obj.transform.rotation = Quaternion.AngleAxis(rotZ, Vector3.forward);
        obj.transform.localPosition = new Vector3(posX, posY);

        obj.SetActiveRecursively(true);
    }

    /// <summary>
    /// Deactivates every guide object in m_aryGuide.
    /// </summary>
    private void hideGuide () {
        foreach (var guideObj in m_aryGuide) {
            guideObj.SetActiveRecursively(false);
        }
    }

    private void hideGuide(eGuide type) {
        getGuide(type).SetActiveRecursively(false);
    }

    /// <summary>
    /// Builds one line per label in order and shows them in one text window, which is stored in
    /// m_textWindow so tutoUpdate can wait for it.
    /// </summary>
    private void showTextWindow(tutorialMessage.ELabels[] useLabelTbl) {

        TextWindowTask.InitData initData = new TextWindowTask.InitData();
        string[] strTextList = new string[useLabelTbl.Length];
        for (int i = 0; i < useLabelTbl.Length; i++) {
            strTextList[i] = m_tutoMsgBank.GetString((int)useLabelTbl[i]);
        }


        initData.textList = strTextList;


        m_textWindow = new TextWindowTask( initData );

        //まとめて出す
        m_textWindow.Show();
        this.AddTask( m_textWindow );

    }
    /// <summary>
    /// Shows ready-made strings, used when a line needs formatting first.
    /// </summary>
    private void showTextWindow(string[] textTbl) {
        TextWindowTask.InitData initData = new TextWindowTask.InitData();
        initData.textList = textTbl;

        m_textWindow = new TextWindowTask( initData );

        //まとめて出す
        m_textWindow.Show();
        this.AddTask( m_textWindow );
    }

    /// <summary>
    /// Only queues the step. tutoUpdate applies it, and tutoUpdate runs only while m_nowTutorial is
    /// true.
    /// </summary>
    public void SetTutoStep(ETutoStep step) {
        m_nextTutoStep = step;
    }
    public ETutoStep GetTutoStep() {
        return m_nowTutoStep;
    }
}
