/*
 * Finds the shared UI hierarchy under the "UI common" object once the additive scene requested by
 * Load is in place. It caches one GameObject and its starting local position per eRootType, so
 * other UI code can fetch, show, hide and reposition pieces by enum instead of by path. Init must
 * run before any getter: it builds the caches, hides every listed object, keeps the root alive
 * across scene loads and fills the System texts. Localize writes message-bank strings or fixed
 * strings into labels found by path, once per eLocalize category, and records each finished
 * category in m_aryLocalizeFinish. LoadLocalizeText requests the message resource that Localize
 * reads for a category.
 */
using UnityEngine;

public class UICommonManager {
    private enum eMsgBank {
        Title,
        Game,
        Plaza,
        System,
        Max
    }

    /// <summary>
    /// Categories of label text; each value indexes m_aryLocalizeFinish, and Max only sizes that
    /// array and is not a category.
    /// </summary>
    public enum eLocalize {
        Title,
        Game,
        Plaza,
        System,
        Max
    }

    /// <summary>
    /// Indexes m_aryPanel and pairs by position with strPanelPath in Init, so Panel_10 pairs with
    /// "10_camera/Anchor/Panel".
    /// </summary>
    private enum ePanel {
        Panel_02,
        Panel_10,
        Panel_16,
        Panel_17,
        
        Max
    }

    /// <summary>
    /// Each value indexes m_aryGameObj and m_aryInitLocalPos and pairs by position with strPath in
    /// Init. For example GacyaPanel (10) maps to "10_camera/Anchor/Panel/gacya_win_1" and
    /// PremiumGacyaPanel (11) maps to ".../gacya_win_2". A new value needs its path at the same
    /// position, because the sized initializer must hold exactly Max strings or it will not
    /// compile.
    /// </summary>
    public enum eRootType {
        CharaScrollObj,
        CharaFrontScrollObj,
        CharaResource,
        ButtonList_Result,
        ButtonList_Menu,
        ButtonList_Title,
        PageArrow_A,
        PageArrow_B,
        LvGauge,
        UsadoruPanel,
        GacyaPanel,
        PremiumGacyaPanel,
        NewMark,
        PhotoSNS,
        UsaName,
        ButtonList_Pause,
        ChangeWindow,
        ExpUpWindow,
        RemoveItemWindow,
        GacyaWindow_A,
        GacyaWindow_B,
        PremiumGacyaWindow,
        ItemPanel,
        GuideHand,
        GuideArrow,
        WebViewButton,
        Haert,
        AdSpace,
        ConfirmWindow,
        PresentWindow,

        NetworkWait,
        CommonWindow_Line6,
        CommonWindow_TitleBer,
        CommonWindow_Line4,

        SNSWindow,
        TwitterWindowWithPic,
        TwitterWindow,
        
        Max
    }

    private const string kPanelPath_10 = "10_camera/Anchor/Panel/";
    private const string kPanelPath_16 = "16_camera/Anchor/Panel/";
    private const string kPanelPath_17 = "17_camera/Anchor/Panel/";

    /// <summary>
    /// Scene object named "UI common"; every path in this class is resolved relative to it.
    /// </summary>
    private GameObject m_root;
    /// <summary>
    /// Indexed by eRootType; an entry stays null when its path was not found at Init.
    /// </summary>
    private GameObject[] m_aryGameObj;
    /// <summary>
    /// Local positions captured at Init before anything moves, so callers can put objects back;
    /// entries whose object was not found keep Vector3.zero.
    /// </summary>
    private Vector3[] m_aryInitLocalPos;

    /// <summary>
    /// Indexed by ePanel; an entry is null where the panel object or its UIPanel component is
    /// absent.
    /// </summary>
    private UIPanel[] m_aryPanel;


    /// <summary>
    /// One flag per eLocalize value, set by Localize so each category is written only once until
    /// Init clears the flags.
    /// </summary>
    private bool[] m_aryLocalizeFinish;


    public UICommonManager()
    {
        // Sized here so the flags exist before Init runs; Init only resets them.
        m_aryLocalizeFinish = new bool[(int)eLocalize.Max];
    }



    public void Load()
    {
        // Starts loading the common UI scene additively and returns at once; the objects Init
        // looks for exist only after that load has completed.
        Application.LoadLevelAdditiveAsync( UISceneName.kCommon );
    }

    public bool Init()
    {
        // GameObject.Find only sees active objects, so the root must be active in the loaded
        // scene. If it is not found, Init returns false before touching any cache, so it can be
        // called again later.
        m_root = GameObject.Find( "UI common" );
        if ( m_root == null )
        {
            Debug.Log( "UI common = NULL !!");
            return false;
        }

        // Clearing every category means Localize rewrites the labels on the hierarchy that has
        // just been found.
        for ( int i = 0; i < m_aryLocalizeFinish.Length; ++i )
        {
            m_aryLocalizeFinish[i] = false;
        }


        // Activates the whole tree first. The loop below then switches off each listed object
        // after reading its position, so objects not listed in strPath stay active.
        m_root.SetActiveRecursively( true );

        m_aryGameObj = new GameObject[(int)eRootType.Max];
        m_aryInitLocalPos = new Vector3[(int)eRootType.Max];

        // Order must match eRootType. CharaResource ("02_camera/.../scroll_obj/chara") lies under
        // the CharaScrollObj path, so switching off index 0 already switches it off.
        var strPath = new string[(int)eRootType.Max]
        {
            "02_camera/Anchor/Panel/scroll_obj",
            "03_camera/Anchor/Panel/scroll_obj",
            "02_camera/Anchor/Panel/scroll_obj/chara",
            "10_camera/Anchor/Panel/button",
            "10_camera/Anchor/Panel/button_menu",
            "10_camera/Anchor/Panel/button_title",
            "10_camera/Anchor/Panel/page_1",
            "10_camera/Anchor/Panel/page_2",
            "10_camera/Anchor/Panel/usa_gauge",
            "10_camera/Anchor/Panel/usadoru",
            "10_camera/Anchor/Panel/gacya_win_1",
            "10_camera/Anchor/Panel/gacya_win_2",
            "10_camera/Anchor/Panel/new",
            "10_camera/Anchor/Panel/phot_sns",
            "10_camera/Anchor/Panel/usa_name",
            "16_camera/Anchor/Panel/button",
            "16_camera/Anchor/Panel/change_win_1",
            "16_camera/Anchor/Panel/change_win_2",
            "16_camera/Anchor/Panel/change_win_3",
            "16_camera/Anchor/Panel/gacya_win_2",
            "16_camera/Anchor/Panel/gacya_win_3",
            "16_camera/Anchor/Panel/gacya_win_4",
            "16_camera/Anchor/Panel/huku_acce_info",
            "16_camera/Anchor/Panel/yubi",
            "16_camera/Anchor/Panel/yajirushi",
            "16_camera/Anchor/Panel/web_button_1",
            "16_camera/Anchor/Panel/heart",
            "17_camera/Anchor/Panel/adspace",
            "17_camera/Anchor/Panel/confirm_win",
            "17_camera/Anchor/Panel/Present_win_1",
            "17_camera/Anchor/Panel/network_wait",
            "17_camera/Anchor/Panel/han_win_1",
            "17_camera/Anchor/Panel/han_win_2",
            "17_camera/Anchor/Panel/han_win_3",
            "17_camera/Anchor/Panel/SNS_win",
            "17_camera/Anchor/Panel/SNS_win_twi1",
            "17_camera/Anchor/Panel/SNS_win_twi2",
        };
        
        
        for ( int i = 0; i < strPath.Length; ++i )
        {
            // A missing path leaves a null entry and a zero position instead of failing Init.
            m_aryGameObj[i] = Common.Utility.FindChild( m_root, strPath[ i ] );
            if ( m_aryGameObj[i] != null )
            {
                m_aryInitLocalPos[i] = m_aryGameObj[i].transform.localPosition;
                m_aryGameObj[i].SetActiveRecursively( false );
            }
        }

            

        // Only the scroll object itself is turned back on, not recursively. Its children stay
        // inactive, including the CharaResource object switched off at index 2.
        if ( m_aryGameObj[(int)eRootType.CharaScrollObj] != null )
        {
            m_aryGameObj[(int)eRootType.CharaScrollObj].active = true;
        }


        // Order must match ePanel.
        var strPanelPath = new string[(int)ePanel.Max]
        {
            "02_camera/Anchor/Panel",
            "10_camera/Anchor/Panel",
            "16_camera/Anchor/Panel",
            "17_camera/Anchor/Panel"
        };
        m_aryPanel = new UIPanel[(int)ePanel.Max];

        for ( int i = 0; i < m_aryPanel.Length; ++i )
        {
            GameObject panelObj = Common.Utility.FindChild( m_root, strPanelPath[i] );
            if ( panelObj != null )
            {
                // GetComponent returns null when the object has no UIPanel, so an entry can be
                // null even when the object exists.
                m_aryPanel[i] = panelObj.GetComponent<UIPanel>();
            }
        }


        // Keeps the common UI alive when later scenes load, so the cached references remain valid.
        GameObject.DontDestroyOnLoad( m_root );


        // System texts come straight from SystemManager and need no LoadLocalizeText call, so they
        // can be filled at once.
        Localize( eLocalize.System );


        return true;
    }

    /// <summary>
    /// Returns null both for values outside 0 to 36 (Max is 37) and for objects whose path was not
    /// found at Init.
    /// </summary>
    public GameObject GetRootObj( eRootType rootType )
    {
        if ( rootType < 0 || rootType >= eRootType.Max )
        {
            return null;
        }

        return m_aryGameObj[(int)rootType];
    }

    /// <summary>
    /// Out-of-range values also return Vector3.zero, so the result alone does not tell them apart
    /// from an object that started at the origin.
    /// </summary>
    public Vector3 GetInitLocalPos( eRootType rootType )
    {
        if ( rootType < 0 || rootType >= eRootType.Max )
        {
            return Vector3.zero;
        }

        return m_aryInitLocalPos[(int)rootType];
    }

    /// <summary>
    /// Out-of-range values are ignored; otherwise the object is shown or hidden together with all
    /// its children.
    /// </summary>
    public void SetVisible( eRootType rootType, bool visible )
    {
        if ( rootType < 0 || rootType >= eRootType.Max )
        {
            return;
        }

        m_aryGameObj[ (int)rootType ].SetActiveRecursively( visible );
    }

    /// <summary>
    /// Toggles every found object with its children. It then turns both character scroll objects
    /// back on by themselves, so even hiding everything leaves those two active while their
    /// children follow the visible flag.
    /// </summary>
    public void SetVisibleAll( bool visible )
    {
        for ( int i = 0; i < (int)eRootType.Max; ++i )
        {
            if ( m_aryGameObj[i] != null )
            {
                m_aryGameObj[i].SetActiveRecursively( visible );
            }
        }
        if ( m_aryGameObj[(int)eRootType.CharaScrollObj] != null )
        {
            m_aryGameObj[(int)eRootType.CharaScrollObj].active = true;
        }
        if ( m_aryGameObj[(int)eRootType.CharaScrollObj] != null )
        {
            m_aryGameObj[(int)eRootType.CharaScrollObj].active = true;
        }
        if ( m_aryGameObj[(int)eRootType.CharaFrontScrollObj] != null )
        {
            m_aryGameObj[(int)eRootType.CharaFrontScrollObj].active = true;
        }
    }


    /// <summary>
    /// Sets each label's text to the message numbered msgNo in msgBank. A path with no object or no
    /// UILabel is skipped silently, so a wrong path only leaves that label unchanged.
    /// </summary>
    private void localization( Message msgBank, LocalizeLabelData[] tbl )
    {
        foreach ( LocalizeLabelData data in tbl )
        {
            GameObject label = Common.Utility.FindChild( m_root, data.objPath );
            if ( label != null )
            {
                UILabel uiLabel = label.GetComponent<UILabel>();
                if ( uiLabel != null )
                {
                    uiLabel.text = msgBank.GetString( data.msgNo );
                }
            }
        }

    }

    /// <summary>
    /// Same lookup and skipping as the overload above, but it writes a ready-made string instead of
    /// a message number.
    /// </summary>
    private void localization( LocalizeTextData[] tbl )
    {
        foreach ( LocalizeTextData data in tbl )
        {
            GameObject label = Common.Utility.FindChild( m_root, data.objPath );
            if ( label != null )
            {
                UILabel uiLabel = label.GetComponent<UILabel>();
                if ( uiLabel != null )
                {
                    uiLabel.text = data.text;
                }
            }
        }
    }

    /// <summary>
    /// Requests the resource for Title, Plaza or Game. Localize reads the Title and Plaza resources
    /// back with GetData. System has no case here, because its texts come from GetSystemMessageNo.
    /// Once Localize has marked a category done, nothing is requested; this method never sets the
    /// flag itself.
    /// </summary>
    public void LoadLocalizeText( eLocalize type )
    {
        if ( type < 0 || type >= eLocalize.Max )
        {
            return;
        }

        if ( m_aryLocalizeFinish[ (int)type ] )
        {
            return;
        }

        switch ( type )
        {
        case eLocalize.Title:
            SystemManager.GetMessageManager().Load( EResourceMessage.TITLE );
            break;

        case eLocalize.Plaza:
            SystemManager.GetMessageManager().Load( EResourceMessage.PLAZA );
            break;

        case eLocalize.Game:
            SystemManager.GetMessageManager().Load( EResourceMessage.GAME );
            break;
        }
    }

    /// <summary>
    /// Fills the category's labels and then marks it done, so repeat calls return early until Init
    /// clears the flags.
    /// </summary>
    public void Localize( eLocalize type )
    {
        if ( type < 0 || type >= eLocalize.Max )
        {
            return;
        }

        if ( m_aryLocalizeFinish[ (int)type ] )
        {
            return;
        }


        switch ( type )
        {
        case eLocalize.Title:
            {
                // Each entry pairs a label path with a message number in the TITLE resource; for
                // example, message 2 goes to the label of grid/2.
                Message msgBank = SystemManager.GetMessageManager().GetData( EResourceMessage.TITLE );
                var localizeInfo = new LocalizeLabelData[]
                {
                    new LocalizeLabelData("10_camera/Anchor/Panel/button_title/grid/1/Label",1),
                    new LocalizeLabelData("10_camera/Anchor/Panel/button_title/grid/2/Label",2),
                    new LocalizeLabelData("10_camera/Anchor/Panel/button_title/grid/3/Label",3),
                };
                localization( msgBank, localizeInfo );
            }
            break;

        case eLocalize.Plaza:
            {
                Message msgBank = SystemManager.GetMessageManager().GetData( EResourceMessage.PLAZA );
                // Some numbers fill several labels: message 9 sets the coin headings of both
                // gacya_win_2 and gacya_win_4, and message 61 sets all four 3_follow button
                // labels.
                var localizeInfo = new LocalizeLabelData[]
                {
                    new LocalizeLabelData("10_camera/Anchor/Panel/gacya_win_1/win_1/txt_mess",5),
                    new LocalizeLabelData("10_camera/Anchor/Panel/gacya_win_2/win_1/txt_mess",10),
                    new LocalizeLabelData("10_camera/Anchor/Panel/gacya_win_2/button/grid/1/txt",11),
                    new LocalizeLabelData("10_camera/Anchor/Panel/gacya_win_2/button/grid/2/txt",12),
                    new LocalizeLabelData("10_camera/Anchor/Panel/gacya_win_2/coin/txt_midashi",9),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/front/title_bar/txt_midashi",40),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/1_twitter/txt_midashi",41),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/1_twitter/txt_mess",42),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/2_face/txt_midashi",43),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/2_face/txt_mess",44),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/txt_midashi",45),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/txt_mess",46),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/grid/button1/txt_fin",61),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/grid/button2/txt_fin",61),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/grid/button3/txt_fin",61),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/grid/button4/txt_fin",61),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/4_iine/txt_midashi",47),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/4_iine/txt_mess",48),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/4_iine/grid/button1/txt_fin",62),
                    new LocalizeLabelData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/coin/txt_midashi",9),
                    new LocalizeLabelData("10_camera/Anchor/Panel/phot_sns/button_phot/grid/1/txt",38),
                };
                localization( msgBank, localizeInfo );


                // Messages 65 to 68, one per button position, fill the {0} slot of the format
                // strings below.
                var tweetMessage = new string[]
                {
                    msgBank.GetString( 65 ),
                    msgBank.GetString( 66 ),
                    msgBank.GetString( 67 ),
                    msgBank.GetString( 68 ),
                };
                // Messages 49 and 50 are used as format strings: 49 for the four 3_follow buttons
                // and 50 for the single 4_iine button.
                var tweetWarning = msgBank.GetString( 49 );
                var tweetWarning2 = msgBank.GetString( 50 );
                // System message 4 also labels unrelated buttons below, such as ok in change_win_3
                // and grid/2 in phot_sns.
                var tweetCancel = SystemManager.GetSystemMessageNo( 4 );
                // Button n under 3_follow gets message 49 with {0} replaced by tweetMessage[n-1];
                // for example, button3 gets message 49 formatted with message 67. The 4_iine
                // button uses message 50 with message 66.
                var localizeInfo2 = new LocalizeTextData[]
                {
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/grid/button1/txt_midashi",string.Format( tweetWarning, tweetMessage[0] ) ),
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/grid/button2/txt_midashi",string.Format( tweetWarning, tweetMessage[1] ) ),
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/grid/button3/txt_midashi",string.Format( tweetWarning, tweetMessage[2] ) ),
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/3_follow/grid/button4/txt_midashi",string.Format( tweetWarning, tweetMessage[3] ) ),
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_4/scllor_panel/4_iine/grid/button1/txt_midashi",string.Format( tweetWarning2, tweetMessage[1] ) ),
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_4/front/button/modoru/txt",tweetCancel),
                    new LocalizeTextData("16_camera/Anchor/Panel/change_win_3/button/grid/1/txt",msgBank.GetString( 32 ) ),
                    new LocalizeTextData("16_camera/Anchor/Panel/change_win_3/button/grid/2/txt",msgBank.GetString( 33 ) ),
                    new LocalizeTextData("16_camera/Anchor/Panel/change_win_3/button/grid/ok/txt",tweetCancel),
                    new LocalizeTextData("10_camera/Anchor/Panel/phot_sns/button_phot/grid/2/txt",tweetCancel),
                };
                // The two lists target different labels, so writing this list after the
                // number-based one overwrites nothing.
                localization( localizeInfo2 );
            }
            break;

        case eLocalize.Game:
            break;

        case eLocalize.System:
            {
                // Messages 1 to 4 are fetched once and reused across many windows, while 8, 9 and
                // 10 are fetched for each entry.
                var systemOk = SystemManager.GetSystemMessageNo( 1 );
                var systemYes = SystemManager.GetSystemMessageNo( 2 );
                var systemNo = SystemManager.GetSystemMessageNo( 3 );
                var systemCancel = SystemManager.GetSystemMessageNo( 4 );
                var localizeInfo = new LocalizeTextData[]
                {
                    new LocalizeTextData("16_camera/Anchor/Panel/change_win_1/button_yesno/yes/txt", systemYes ),
                    new LocalizeTextData("16_camera/Anchor/Panel/change_win_1/button_yesno/no/txt", systemNo ),
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_2/button/ok/txt", systemCancel ),
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_2/win_1/txt_midashi", SystemManager.GetSystemMessageNo( 8 ) ),
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_3/front/button/ok/txt", systemCancel ),
                    new LocalizeTextData("16_camera/Anchor/Panel/gacya_win_3/front/title_bar/txt_midashi", SystemManager.GetSystemMessageNo( 9 ) ),
                    new LocalizeTextData("16_camera/Anchor/Panel/web_button_1/button_ok/txt", systemCancel ),
                    new LocalizeTextData("17_camera/Anchor/Panel/confirm_win/button/ok/txt", systemYes ),
                    new LocalizeTextData("17_camera/Anchor/Panel/confirm_win/button/no/txt", systemNo ),
                    new LocalizeTextData("17_camera/Anchor/Panel/han_win_1/button/ok/txt", systemOk ),
                    new LocalizeTextData("17_camera/Anchor/Panel/han_win_2/button/ok/txt", systemOk ),
                    new LocalizeTextData("17_camera/Anchor/Panel/han_win_3/button/ok/txt", systemOk ),
                    new LocalizeTextData("17_camera/Anchor/Panel/Present_win_1/button/ok/txt", systemCancel ),

                    new LocalizeTextData("17_camera/Anchor/Panel/SNS_win/button/ok/txt", SystemManager.GetSystemMessageNo( 10 ) ),
                    new LocalizeTextData("17_camera/Anchor/Panel/SNS_win/button/no/txt", systemCancel ),
                    new LocalizeTextData("17_camera/Anchor/Panel/SNS_win_twi1/button/ok/txt", SystemManager.GetSystemMessageNo( 10 ) ),
                    new LocalizeTextData("17_camera/Anchor/Panel/SNS_win_twi1/button/no/txt", systemCancel ),
                    new LocalizeTextData("17_camera/Anchor/Panel/SNS_win_twi2/button/ok/txt", SystemManager.GetSystemMessageNo( 10 ) ),
                    new LocalizeTextData("17_camera/Anchor/Panel/SNS_win_twi2/button/no/txt", systemCancel ),
                };
                localization( localizeInfo );
            }
            break;
        }

        // Reached for every valid category, including Game, which writes no labels but is still
        // marked done.
        m_aryLocalizeFinish[ (int)type ] = true;
    }

    
    /// <summary>
    /// Not a singleton itself: it returns the instance held by the core game manager, so it works
    /// only once SystemManager has that manager.
    /// </summary>
    public static UICommonManager GetInstance()
    {
        return SystemManager.GetCoreGameManager().GetUICommonManager();
    }
}
