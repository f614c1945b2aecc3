/*
 * Runs a scrollable SNS bonus window as a step machine, plus a level-up reward window further
 * down. Show() and Close(), and the Twitter and Facebook callbacks, only write a pending step into
 * m_nextStep. update() first runs the current step's case and then applies any pending step
 * through changeStep(), which performs that step's entry actions. The state the steps share is the
 * pushed button, the SNS type and target derived from it, and the ID string read from the message
 * bank. A finished follow, like or post awards SNS coins, saves the game and marks that type and
 * target as finished, so the button is disabled later. LvUpPresentWindowTask chooses a panel type
 * and a message from one level-table row.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The window starts hidden and untouchable, becomes visible on the Show step, and ends with SetEnd
/// once the closing animation has stopped.
/// </summary>
public class ListSNSWindowTask : SubWindowBaseTask
{
    /// <summary>
    /// Steps of the window. None in m_nextStep means no change is pending.
    /// </summary>
    enum eStep
    {
        None = 0,

        Show,
        Main,
        ConfirmWindow,
        NetworkWait,
        PresentWindow,
        FailedWindow,
        TwitterWindow,

        Close,
        CloseWait,
    }

    /// <summary>
    /// Indexes the animName array in playAnimBG, so the order must match "bg_in", "bg_out".
    /// </summary>
    enum eAnim
    {
        BG_In = 0,
        BG_Out,

        Max,
    }
    /// <summary>
    /// Index into m_aryLabel; the order must match labelAndPath in start().
    /// </summary>
    enum eLabel
    {
        CoinNum = 0,

        Max,
    }

    /// <summary>
    /// Index into m_aryParts; the order must match partsAndPath in start().
    /// </summary>
    enum eParts
    {
        ScrollPanel = 0,
        BG,
        FrontObjList,
        BackButton,

        Max,
    }

    /// <summary>
    /// Index into m_aryBtn and btnAndPath. None sits after Max, so it is outside the array, and
    /// loops that stop at Max never reach it.
    /// </summary>
    enum eBtn
    {
        PostTweet = 0,
        PostWall,
        Follow_1,
        Follow_2,
        Follow_3,
        Follow_4,
        Like_1,

        Max,
        None,
    }

    /// <summary>
    /// One SNS button: its root object and the optional "txt_fin" label. finishText stays null when
    /// that child is missing.
    /// </summary>
    class ButtonSNS
    {
        public GameObject root;
        public UILabel finishText;
    }

    /// <summary>
    /// Divisor that turns a touch delta into a scroll-bar change: a delta of 96 moves scrollValue
    /// by 0.1.
    /// </summary>
    private const float kScrollContentHeight = 960.0f;
    
    /// <summary>
    /// Plain array index with no range check; valid only for values below eParts.Max after start()
    /// has run.
    /// </summary>
    private GameObject GetParts( eParts type )
    {
        return m_aryParts[(int)type];
    }
    private UILabel GetLabel( eLabel type )
    {
        return m_aryLabel[(int)type];
    }
    private ButtonSNS GetButton( eBtn type )
    {
        return m_aryBtn[(int)type];
    }

    CoreGameManager m_coreMgr;

    Message m_plazaMsgBank;

    GameObject m_root;
    GameObject[] m_aryParts;

    UILabel[] m_aryLabel;
    ButtonSNS[] m_aryBtn;

    /// <summary>
    /// m_nowStep is the step whose case update() runs. m_nextStep is a requested step that is
    /// applied at the end of update().
    /// </summary>
    eStep m_nowStep = eStep.None;
    eStep m_nextStep = eStep.None;
    /// <summary>
    /// Step to enter once the confirm window reports IsEnd. It is reset to Main each time the
    /// confirm window opens.
    /// </summary>
    eStep m_confirmAfterStep = eStep.None;

    /// <summary>
    /// Button that started the current action. Main resets it to None, and it picks the message and
    /// finish text on the present step.
    /// </summary>
    eBtn m_pushBtnType = eBtn.None;

    UICommonManager m_uiCommon;
    UICommonButtonCallback m_callbackButton;
    UIDraggablePanel m_uiDrgPanel; //ドラッグPanel
    /// <summary>
    /// Set once a press has dragged far enough; while set, button pushes are not handled.
    /// </summary>
    bool m_nowScroll;
    /// <summary>
    /// Set on the first pressed frame so that later frames read the drag delta instead of
    /// re-arming.
    /// </summary>
    bool m_touchTrigger;

    Animation m_windowAnim;

    //-------

    SNSDefine.eTarget m_snsTarget;
    /// <summary>
    /// Type and target of the current action, set when ConfirmWindow or PresentWindow is entered.
    /// </summary>
    SNSDefine.eSNS m_snsType;
    /// <summary>
    /// Account or page ID read from the message bank for the current target; cleared on Main.
    /// </summary>
    string m_snsID;

    ConfirmWindowTask m_confirmWindow;
    PresentWindowTask m_presentWindow;
    TextWindowTask m_failedWindow;
    ConfirmPostWindowTask m_snsPostWindow;

    //-------
    ITwitter m_twitter;
    /// <summary>
    /// Post text built once in start(); both the tweet dialog and the post window use it.
    /// </summary>
    private string m_tweetText;

    FacebookTask m_fb;
    /// <summary>
    /// True while a "me/likes" request is pending, so the next Facebook Success result is read as a
    /// like list and not as a finished post.
    /// </summary>
    bool m_requestExistLike;
    /// <summary>
    /// URL queued by the confirm step. NetworkWait opens it once and then clears it.
    /// </summary>
    string m_openURL;

    /// <summary>
    /// Looks up the UI objects, sets the finish labels from saved state, builds the tweet text and
    /// registers the SNS callbacks. It leaves the window inactive until Show is requested.
    /// </summary>
    protected override void start()
    {
        m_coreMgr = SystemManager.GetCoreGameManager();
        m_coreMgr.DateTimeUnlockCheck();

        m_plazaMsgBank = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);

        m_uiCommon = m_coreMgr.GetUICommonManager();
        m_callbackButton = m_coreMgr.GetUICommonButtonCallback();
        m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.PremiumGacyaWindow);

        // Paths under m_root, in eParts order. The array is sized by eParts.Max, so the two must
        // have the same length.
        string[] partsAndPath =
        {
            "scllor_panel",
            "win",
            "front",
            "front/button/modoru"
        };
        m_aryParts = new GameObject[(int)eParts.Max];
        for (int i = 0; i < m_aryParts.Length; ++i)
        {
            m_aryParts[i] = Common.Utility.Find(m_root, partsAndPath[i]);
        }

        {
            // Label paths are looked up under the scroll panel, not under m_root.
            string[] labelAndPath =
            {
                "coin/txt_num"
            };

            GameObject panel = GetParts(eParts.ScrollPanel);
            m_aryLabel = new UILabel[(int)eLabel.Max];
            for (int i = 0; i < m_aryLabel.Length; ++i)
            {
                GameObject obj = Common.Utility.Find(panel, labelAndPath[i]);
                m_aryLabel[i] = obj.GetComponent<UILabel>();
            }
        }
        {
            GameObject panel = GetParts(eParts.ScrollPanel);
            // Button paths under the scroll panel, in eBtn order from PostTweet (0) to Like_1 (6).
            string[] btnAndPath =
            {
                "1_twitter/button",
                "2_face/button",
                "3_follow/grid/button1",
                "3_follow/grid/button2",
                "3_follow/grid/button3",
                "3_follow/grid/button4",
                "4_iine/grid/button1",
            };
            m_aryBtn = new ButtonSNS[(int)eBtn.Max];
            for (int i = 0; i < m_aryBtn.Length; ++i)
            {
                ButtonSNS data = new ButtonSNS();
                data.root = Common.Utility.Find(panel, btnAndPath[i]);

                // Only buttons that have a "txt_fin" child get a finish label;
                // setFinishTextVisible ignores the rest.
                GameObject txtFinObj = Common.Utility.Find(data.root, "txt_fin");
                if(txtFinObj != null)
                {
                    data.finishText = txtFinObj.GetComponent<UILabel>();
                }

                m_aryBtn[i] = data;

                // The two post buttons skip the saved-state check here, so only follow and like
                // buttons get their finish text set at start.
                eBtn btnType = (eBtn)i;
                if (btnType == eBtn.PostTweet)
                {
                    continue;
                }
                if (btnType == eBtn.PostWall)
                {
                    continue;
                }

                SNSDefine.eSNS sns = this.getButtonSNS_Type(btnType);
                SNSDefine.eTarget target = this.getButtonSNS_Target(btnType);
                // Finished state is keyed by SNS type and target, so Follow_2 (Twitter) and Like_1
                // (Facebook) are stored apart even though both use OnlineStoreMW.
                bool isFinish = m_coreMgr.IsSNS_Finish(sns, target);

                this.setFinishTextVisible(btnType, isFinish);
            }
        }

        {
            GameObject panel = GetParts(eParts.ScrollPanel);
            m_uiDrgPanel = panel.GetComponent<UIDraggablePanel>();

            // Sets the scroll value back to 0 each time the window is built.
            if(m_uiDrgPanel.verticalScrollBar != null)
            {
                m_uiDrgPanel.verticalScrollBar.scrollValue = 0.0f;
            }
        }

        m_windowAnim = m_root.animation;
        m_nowScroll = false;
        m_touchTrigger = false;

        m_updateChildTask = true;

        m_snsID = string.Empty;

        // Shows the saved coin count before the window first appears.
        this.setCoinNum(m_coreMgr.GetSNSCoin());
        // The root stays inactive until changeStep(Show) activates it, and touch stays off until
        // Main.
        m_root.SetActiveRecursively(false);
        this.setTouchEnable(false);

        {
            //投稿文を作っておく
            string plazaMsg = m_plazaMsgBank.GetString((int)plazaMessage.ELabels.POST_TEXT_TW);
            // The tweet message fills its {0} and {1} placeholders with the App Store and Google
            // Play URLs.
            string iosURL = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.APP_URL_AppStore);
            string androidURL = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.APP_URL_GooglePlay);
            m_tweetText = string.Format(plazaMsg, iosURL, androidURL);

            m_twitter = m_coreMgr.GetTwitter();
            // Both callbacks only set m_nextStep, so their effects are applied by the following
            // update().
            m_twitter.SetCallBack(this.CallBackTwitter);

            m_fb = m_coreMgr.GetFacebook();
            m_fb.SetCallback(this.CallBackFacebook);
            m_fb.SetResultShowToastEnable(false);
            // No like check is pending at start.
            m_requestExistLike = false;
        }
    }

    /// <summary>
    /// Runs the current step's case, then applies any pending step at the bottom. A request made
    /// inside a case takes effect in the same call, unless the case returns early.
    /// </summary>
    protected override void update()
    {
        switch (m_nowStep)
        {
            case eStep.Show:
                {
                    // Show lasts until the BG_In animation stops playing.
                    if (IsShowCloseFinish() == true)
                    {
                        m_nextStep = eStep.Main;
                    }
                }
                break;
            case eStep.Main:
                {
                    //戻る
                    InputManager inMgr = SystemManager.GetInputManager();
                    // The early return skips the step-change block below, so the Close step is
                    // entered on the next update.
                    if (inMgr.IsTrigger(EInputCode.ANDROID_BACK))
                    {
                        SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
                        this.Close(); //戻る
                        return;
                    }
                    else
                    {
                        // Scrolling is driven by hand from the touch delta rather than by the drag
                        // panel.
                        if (inMgr.IsPress(EInputCode.DECISION))
                        {
                            if (m_touchTrigger == false)
                            {
                                // The first pressed frame only arms the drag and clears
                                // m_nowScroll. The break leaves the switch, so button flags are
                                // not read on that frame.
                                m_touchTrigger = true;
                                m_nowScroll = false;
                                break;
                            }
                            else
                            {
                                Vector2 tDeltaP = inMgr.GetTouchDeltaPositionRate();
                                if (m_uiDrgPanel.verticalScrollBar != null)
                                {
                                    // Example: a delta y of 48 adds 0.05 to scrollValue.
                                    m_uiDrgPanel.verticalScrollBar.scrollValue += tDeltaP.y / kScrollContentHeight;
                                    if(m_nowScroll == false)
                                    {
                                        // Once the drag delta reaches 12 in one frame, button
                                        // handling stays off until the next press re-arms at the
                                        // first pressed frame.
                                        if(Mathf.Abs(tDeltaP.y) >= 12.0f)
                                        {
                                            m_nowScroll = true;
                                        }
                                    }
                                }
                            }
                        }
                        else if (inMgr.IsRelease(EInputCode.DECISION))
                        {
                            // Release only disarms the trigger. m_nowScroll stays set until the
                            // next press, so a push on the release frame after a drag is not
                            // handled.
                            m_touchTrigger = false;
                        }
                        
                        if(m_nowScroll == false)
                        {
                            // The flag is cleared only on frames where it is read, so a push that
                            // arrives while m_nowScroll is set stays pending.
                            switch (m_callbackButton.GetPushFlg())
                            {
                                // In this window the Yes flag acts as the back button.
                                case UICommonButtonCallback.ePush.Yes:
                                    //戻る
                                    {
                                        SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                                        this.Close();
                                    }
                                    break;
                                case UICommonButtonCallback.ePush.PostTweet:
                                    {
                                        // Without a Twitter object the push is consumed and
                                        // nothing happens.
                                        if (m_twitter != null)
                                        {
                                            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                                            m_pushBtnType = eBtn.PostTweet;
                                            m_twitter.SetTweetText(m_tweetText);
                                            // The dialog result comes back through CallBackTwitter
                                            // while the window waits in NetworkWait.
                                            m_twitter.RequestShowDialog(SNSDefine.getSNSName(SNSDefine.eSNS.Twitter), true);
                                            m_nextStep = eStep.NetworkWait;
                                        }
                                    }
                                    break;
                                case UICommonButtonCallback.ePush.PostWall:
                                    {
                                        if (m_fb != null)
                                        {
                                            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                                            m_pushBtnType = eBtn.PostWall;
                                            // The feed dialog gets a link, name and caption. Its
                                            // result arrives through CallBackFacebook as Success,
                                            // Cancelled or Error.
                                            Dictionary<string, string> feedParam = new Dictionary<string, string>();
                                            string appName = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.APP_NAME);
                                            string caption = m_plazaMsgBank.GetString((int)plazaMessage.ELabels.POST_TEXT_FB);
                                            feedParam.Add("link", this.getNowMarketURL());
                                            feedParam.Add("name", appName);
                                            feedParam.Add("caption", caption);
                                            m_fb.Dialog("feed", feedParam);
                                            m_nextStep = eStep.NetworkWait;
                                        }
                                    }
                                    break;
                                case UICommonButtonCallback.ePush.FollowOfficialMW:
                                    {
                                        SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                                        // Follow and like buttons only record which button was
                                        // pushed. The ConfirmWindow entry derives the SNS type,
                                        // target and ID from it.
                                        m_pushBtnType = eBtn.Follow_1;
                                        m_nextStep = eStep.ConfirmWindow;
                                    }
                                    break;
                                case UICommonButtonCallback.ePush.FollowOnlineStoreMW:
                                    {
                                        SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                                        m_pushBtnType = eBtn.Follow_2;
                                        m_nextStep = eStep.ConfirmWindow;
                                    }
                                    break;
                                case UICommonButtonCallback.ePush.FollowYuruAnimal:
                                    {
                                        SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                                        m_pushBtnType = eBtn.Follow_3;
                                        m_nextStep = eStep.ConfirmWindow;
                                    }
                                    break;
                                case UICommonButtonCallback.ePush.FollowBUGS_POPO:
                                    {
                                        SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                                        m_pushBtnType = eBtn.Follow_4;
                                        m_nextStep = eStep.ConfirmWindow;
                                    }
                                    break;
                                case UICommonButtonCallback.ePush.LikeOnlineStoreMW:
                                    {
                                        SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                                        m_pushBtnType = eBtn.Like_1;
                                        m_nextStep = eStep.ConfirmWindow;
                                    }
                                    break;
                            }
                            m_callbackButton.PushFlgClear();
                        }
                    }
                }
                break;
            case eStep.ConfirmWindow:
                {
                    // Yes or No closes the confirm window and picks the following step. That step
                    // is entered only after IsEnd, so the window finishes closing first.
                    switch (m_callbackButton.GetPushFlg())
                    {
                        case UICommonButtonCallback.ePush.Yes:
                            {
                                SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                                m_confirmWindow.Close();
                                switch (m_snsType)
                                {
                                    case SNSDefine.eSNS.Twitter:
                                        {
                                            if (m_twitter != null)
                                            {
                                                // m_snsID must hold a decimal number for long.Parse;
                                                // it is the account ID passed to the follow request.
                                                long id = long.Parse(m_snsID);
                                                m_twitter.TwitterUserFollow(id);
                                                m_confirmAfterStep = eStep.NetworkWait;
                                            }
                                        }
                                        break;
                                    case SNSDefine.eSNS.Facebook:
                                        {
                                            int label = SNSDefine.getIdMsgLabelNo(m_snsType, m_snsTarget);
                                            // The page URL is built from the target's ID message.
                                            // update() opens it in NetworkWait, and the like check
                                            // runs when the app resumes.
                                            m_openURL = "http://www.facebook.com/" + m_plazaMsgBank.GetString(label);
                                            m_confirmAfterStep = eStep.NetworkWait;
                                        }
                                        break;
                                    // Used only for SNS types other than Twitter and Facebook.
                                    default:
                                        {
                                            //Failedウィンドウ
                                            m_confirmAfterStep = eStep.FailedWindow;
                                        }
                                        break;
                                }
                            }
                            break;
                        case UICommonButtonCallback.ePush.No:
                            {
                                SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                                m_confirmWindow.Close();
                                // No returns to Main. If the window ends without either push, the
                                // Main default set on entry is used.
                                m_confirmAfterStep = eStep.Main;
                            }
                            break;
                    }
                    m_callbackButton.PushFlgClear();

                    // The window is destroyed and the reference cleared before the step changes,
                    // so the next ConfirmWindow entry creates a new one.
                    if (m_confirmWindow.IsEnd())
                    {
                        m_confirmWindow.Destroy();
                        m_confirmWindow = null;

                        m_nextStep = m_confirmAfterStep;
                    }
                }
                break;

            case eStep.NetworkWait:
                {
                    // Opens a queued URL only once. Otherwise this step just waits for a callback
                    // to set the following step.
                    if (m_openURL != null && m_openURL != string.Empty)
                    {
                        Application.OpenURL(m_openURL);
                        m_openURL = null;
                    }
                }
                break;

            case eStep.PresentWindow:
                {
                    // After the bonus window ends the window returns to Main, which hides the
                    // network overlay and re-enables touch.
                    if (m_presentWindow.IsEnd())
                    {
                        m_presentWindow.Destroy();
                        m_presentWindow = null;

                        m_nextStep = eStep.Main;
                    }
                }
                break;
            case eStep.FailedWindow:
                {
                    if (m_failedWindow.IsEnd())
                    {
                        m_failedWindow.Destroy();
                        m_failedWindow = null;

                        m_nextStep = eStep.Main;
                    }
                }
                break;
            case eStep.TwitterWindow:
                {
                    // Main is the default. NetworkWait is entered only when the Yes push led to a
                    // Tweet call that returned true.
                    if (m_snsPostWindow.IsEnd())
                    {
                        m_nextStep = eStep.Main;
                        if (m_snsPostWindow.GetFinishType() == ConfirmPostWindowTask.eFinish.PushYes)
                        {
                            if (m_twitter != null)
                            {
                                bool isSend = m_twitter.Tweet(m_snsPostWindow.GetInputText());
                                if (isSend == true)
                                {
                                    m_nextStep = eStep.NetworkWait;
                                }
                            }
                        }

                        m_snsPostWindow.Destroy();
                        m_snsPostWindow = null;
                    }
                }
                break;
            case eStep.Close:
                {
                    // Close waits for BG_Out to stop playing; CloseWait then ends the task on the
                    // next update.
                    if (IsShowCloseFinish() == true)
                    {
                        m_nextStep = eStep.CloseWait;
                    }
                }
                break;
            case eStep.CloseWait:
                {
                    this.SetEnd();
                }
                break;
        }

        //Stepが変更されていたら、初期化
        if (m_nextStep != eStep.None)
        {
            // Entry actions run once per requested step, and m_nextStep is cleared so they do not
            // repeat.
            this.changeStep(m_nextStep);

            m_nextStep = eStep.None;
        }
    }

    /// <summary>
    /// When the app resumes while waiting on a Facebook action for the OnlineStoreMW target, it
    /// asks once for the user's likes. This holds only for the like button, since Follow_2 is a
    /// Twitter action.
    /// </summary>
    protected override void pause(bool pause)
    {
        if(pause == false)
        {
            if(m_nowStep == eStep.NetworkWait)
            {
                switch(m_snsType)
                {
                    case SNSDefine.eSNS.Twitter:
                        {
                        }
                        break;
                    case SNSDefine.eSNS.Facebook:
                        {
                            if (m_requestExistLike == false && m_snsTarget == SNSDefine.eTarget.OnlineStoreMW)
                            {
                                // The result comes back as Success in CallBackFacebook, where
                                // m_requestExistLike routes it to the like-ID check.
                                m_fb.Request("me/likes", null, "GET");
                                m_requestExistLike = true;
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only the Twitter object is cleaned when the task is destroyed.
    /// </summary>
    protected override void destroy()
    {
        if(m_twitter != null)
        {
            m_twitter.Clean();
        }
    }

    /// <summary>
    /// Runs the entry actions for the new step, then stores it as the current one, so update() runs
    /// that step's case from the next call.
    /// </summary>
    private void changeStep(eStep next)
    {
        switch (next)
        {
            case eStep.Show:
                {
                    m_root.SetActiveRecursively(true);

                    this.playAnimBG(eAnim.BG_In);
                    this.setTouchEnable(false);
                }
                break;

            case eStep.Main:
                {
                    // Returning to Main clears the previous action, hides the network overlay and
                    // re-enables touch, which also greys out finished buttons.
                    m_snsID = string.Empty;
                    m_pushBtnType = eBtn.None;

                    m_uiCommon.SetVisible(UICommonManager.eRootType.NetworkWait, false);
                    this.setTouchEnable(true);
                }
                break;
            case eStep.ConfirmWindow:
                {
                    this.setTouchEnable(false);

                    // Example: Follow_3 gives Twitter and YuruAnimal. The ID message for that pair
                    // becomes m_snsID, which is used later by the follow call.
                    m_snsType = this.getButtonSNS_Type(m_pushBtnType);
                    m_snsTarget = this.getButtonSNS_Target(m_pushBtnType);
                    int label = SNSDefine.getIdMsgLabelNo(m_snsType, m_snsTarget);
                    m_snsID = m_plazaMsgBank.GetString(label);

                    ConfirmWindowTask.InitData iniData = new ConfirmWindowTask.InitData();
                    string mainMsg = string.Empty;
                    string confirmMsg = string.Empty;
                    // Twitter targets use the follow title and question, Facebook targets the like
                    // ones. Other types leave both messages empty.
                    switch(m_snsType)
                    {
                        case SNSDefine.eSNS.Twitter:
                            {
                                mainMsg = m_plazaMsgBank.GetString((int)plazaMessage.ELabels.TITLE_FOLLOW);
                                confirmMsg = m_plazaMsgBank.GetString((int)plazaMessage.ELabels.CONFIRM_FOLLOW);
                            }
                            break;
                        case SNSDefine.eSNS.Facebook:
                            {
                                mainMsg = m_plazaMsgBank.GetString((int)plazaMessage.ELabels.TITLE_LIKE);
                                confirmMsg = m_plazaMsgBank.GetString((int)plazaMessage.ELabels.CONFIRM_LIKE);
                            }
                            break;
                    }
                   
                    iniData.title = mainMsg;
                    int nameLabel = SNSDefine.getNameMsgLabelNo(m_snsTarget);
                    string targetName = m_plazaMsgBank.GetString(nameLabel);
                    // The question's {0} placeholder receives the target's display name from the
                    // message bank.
                    iniData.mainText = string.Format(confirmMsg, targetName);
                    m_confirmWindow = new ConfirmWindowTask(iniData);
                    m_confirmWindow.Show();
                    this.AddTask<ConfirmWindowTask>(m_confirmWindow);

                    m_confirmAfterStep = eStep.Main;
                }
                break;

            case eStep.NetworkWait:
                {
                    // The overlay stays visible until Main, PresentWindow or FailedWindow hides
                    // it.
                    m_uiCommon.SetVisible(UICommonManager.eRootType.NetworkWait, true);
                    this.setTouchEnable(false);
                }
                break;

            case eStep.PresentWindow:
                {
                    m_uiCommon.SetVisible(UICommonManager.eRootType.NetworkWait, false);

                    // Type and target are recomputed from the pushed button, so the reward matches
                    // the button even if a callback arrives late.
                    m_snsType = this.getButtonSNS_Type(m_pushBtnType);
                    m_snsTarget = this.getButtonSNS_Target(m_pushBtnType);

                    // The finish state is stored only when a button is known; with None the coins
                    // are still added.
                    if (m_pushBtnType != eBtn.None)
                    {
                        this.setFinishPushNowSNS();
                    }

                    //コイン追加
                    int addCoin = SNSDefine.getFinishAddCoin( m_snsTarget );
                    // Example: 5 coins plus a reward of 3 gives 8, which is saved at once and
                    // shown as "X8".
                    int nowCoin = m_coreMgr.GetSNSCoin();
                    nowCoin += addCoin;

                    m_coreMgr.SetSNSCoin(nowCoin);
                    SystemManager.GameDataSave();

                    this.setCoinNum(nowCoin);

                    PresentWindowTask.InitData iniData = new PresentWindowTask.InitData();
                    int msgLabel = (int)plazaMessage.ELabels.SNS_BONUS_TITLE;
                    iniData.title = m_plazaMsgBank.GetString(msgLabel);

                    string msgPresent = string.Empty;
                    // Post targets get the tweet or wall-post message and other targets get the
                    // follow or like message. The message's {0} receives the coin amount.
                    switch (m_snsType)
                    {
                        case SNSDefine.eSNS.Twitter:
                            {
                                switch (m_snsTarget)
                                {
                                    case SNSDefine.eTarget.PostMsg:
                                        {
                                            msgLabel = (int)plazaMessage.ELabels.COMP_TWEET;
                                            msgPresent = m_plazaMsgBank.GetString(msgLabel);
                                        }
                                        break;
                                    default:
                                        {
                                            msgLabel = (int)plazaMessage.ELabels.COMP_FOLLOW;
                                            msgPresent = m_plazaMsgBank.GetString(msgLabel);
                                        }
                                        break;
                                }
                            }
                            break;
                        case SNSDefine.eSNS.Facebook:
                            {
                                switch (m_snsTarget)
                                {
                                    case SNSDefine.eTarget.PostMsg:
                                        {
                                            msgLabel = (int)plazaMessage.ELabels.COMP_POST_WALL;
                                            msgPresent = m_plazaMsgBank.GetString(msgLabel);
                                        }
                                        break;
                                    default:
                                        {
                                            msgLabel = (int)plazaMessage.ELabels.COMP_LIKE;
                                            msgPresent = m_plazaMsgBank.GetString(msgLabel);
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                    iniData.mainText = string.Format(msgPresent, addCoin);
                    iniData.panelType = PresentWindowTask.ePanleType.Coin;
                    m_presentWindow = new PresentWindowTask(iniData);
                    m_presentWindow.Show();
                    this.AddTask<PresentWindowTask>(m_presentWindow);
                }
                break;
            case eStep.FailedWindow:
                {
                    // Failure hides the overlay and shows one line of error text. Main follows
                    // once the user closes it.
                    m_uiCommon.SetVisible(UICommonManager.eRootType.NetworkWait, false);

                    int msgLabel = (int)plazaMessage.ELabels.SNS_ERROR;
                    TextWindowTask.InitData iniData = new TextWindowTask.InitData();
                    iniData.type = TextWindowTask.eType.Line4;
                    iniData.textList = new string[1];
                    iniData.textList[0] = m_plazaMsgBank.GetString(msgLabel);

                    m_failedWindow = new TextWindowTask(iniData);
                    m_failedWindow.Show();
                    this.AddTask<TextWindowTask>(m_failedWindow);
                }
                break;
            case eStep.TwitterWindow:
                {
                    // The post window starts with the prepared tweet text; update() sends the text
                    // returned by GetInputText.
                    this.setTouchEnable(false);

                    ConfirmPostWindowTask.InitData iniData = new ConfirmPostWindowTask.InitData();
                    iniData.title = "Twitter";
                    iniData.mainText = m_tweetText;
                    iniData.previewTex = null;
                    iniData.snsType = SNSDefine.eSNS.Twitter;

                    m_snsPostWindow = new ConfirmPostWindowTask(iniData);
                    m_snsPostWindow.Show();
                    this.AddTask<ConfirmPostWindowTask>(m_snsPostWindow);
                }
                break;
            case eStep.Close:
                {
                    this.playAnimBG(eAnim.BG_Out);
                }
                break;
            case eStep.CloseWait:
                {
                    // The root is hidden just before SetEnd runs on the next update.
                    m_root.SetActiveRecursively(false);
                }
                break;
        }

        m_nowStep = next;
    }

    /// <summary>
    /// Clip names are indexed by eAnim, so both must stay in the same order.
    /// </summary>
    private void playAnimBG( eAnim anim )
    {
        string[] animName =
        {
            "bg_in",
            "bg_out",
        };

        m_windowAnim.Play(animName[(int)anim]);
    }
    /// <summary>
    /// True while any clip on the root's Animation is playing; IsShowCloseFinish uses this to end
    /// Show and Close.
    /// </summary>
    private bool isPlayingAnimBG()
    {
        return m_windowAnim.isPlaying;
    }

    /// <summary>
    /// Example: 12 is shown as "X12".
    /// </summary>
    private void setCoinNum(int num)
    {
        GetLabel(eLabel.CoinNum).text = string.Format("X{0}", num.ToString());
    }

    /// <summary>
    /// Turns drag scrolling, the back button and every SNS button on or off as a whole. Enabling
    /// checks the saved state, so finished buttons stay disabled and grey.
    /// </summary>
    private void setTouchEnable(bool enable)
    {
        //ドラッグスクロール
        if(m_uiDrgPanel.verticalScrollBar != null)
        {
            m_uiDrgPanel.verticalScrollBar.enabled = enable;
        }

        //戻る
        if (GetParts(eParts.BackButton).collider != null)
        {
            // The back button's child sprites are tinted white when enabled and grey when
            // disabled.
            GetParts(eParts.BackButton).collider.enabled = enable;

            UISprite[] aryChildSprite = GetParts(eParts.BackButton).transform.GetComponentsInChildren<UISprite>();
            foreach (UISprite childSprite in aryChildSprite)
            {
                if(enable == true)
                {
                    childSprite.color = Color.white;
                }
                else
                {
                    childSprite.color = Color.gray;
                }
            }
        }

        if (enable == true)
        {
            // Covers the seven buttons from PostTweet to Like_1.
            for(eBtn i = eBtn.PostTweet; i < eBtn.Max; ++i)
            {
                SNSDefine.eSNS sns = this.getButtonSNS_Type(i);
                SNSDefine.eTarget target = this.getButtonSNS_Target(i);
                bool isFinish = m_coreMgr.IsSNS_Finish(sns, target);

                if (isFinish == true)
                {
                    this.setTouchEnable(i, false);
                }
                else
                {
                    this.setTouchEnable(i, true);
                }
            }
        }
        else
        {
            for (eBtn i = eBtn.PostTweet; i < eBtn.Max; ++i)
            {
                this.setTouchEnable(i, enable);
            }
        }
    }
    /// <summary>
    /// Switches every collider under one button and tints its sprites white or grey to match.
    /// </summary>
    private void setTouchEnable(eBtn type, bool enable)
    {
        Collider[] aryCollider = GetButton(type).root.transform.GetComponentsInChildren<Collider>();
        if (aryCollider != null)
        {
            foreach (Collider childCollider in aryCollider)
            {
                childCollider.enabled = enable;
            }
        }

        UISprite[] aryChildSprite = GetButton(type).root.transform.GetComponentsInChildren<UISprite>();
        if (aryChildSprite != null)
        {
            foreach (UISprite childSprite in aryChildSprite)
            {
                if (enable == true)
                {
                    childSprite.color = Color.white;
                }
                else
                {
                    childSprite.color = Color.gray;
                }
            }
        }
    }
    /// <summary>
    /// Buttons with no finish label are ignored.
    /// </summary>
    private void setFinishTextVisible(eBtn type, bool visible)
    {
         if(GetButton(type).finishText == null)
         {
             return;
         }

         GetButton(type).finishText.enabled = visible;
    }
    /// <summary>
    /// Stores the finished state for the current type and target and shows the finish label of the
    /// pushed button.
    /// </summary>
    private void setFinishPushNowSNS()
    {
        m_coreMgr.SetSNS_Finish(m_snsType, m_snsTarget, true);
        this.setFinishTextVisible(m_pushBtnType, true);
    }
    
    /// <summary>
    /// Btnから、SNS種別を判断
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private SNSDefine.eSNS getButtonSNS_Type(eBtn type)
    {
        // Any value without a case, such as None, logs a warning and falls back to Twitter.
        switch(type)
        {
            case eBtn.PostTweet:
                return SNSDefine.eSNS.Twitter;
            case eBtn.Follow_1:
                return SNSDefine.eSNS.Twitter;
            case eBtn.Follow_2:
                return SNSDefine.eSNS.Twitter;
            case eBtn.Follow_3:
                return SNSDefine.eSNS.Twitter;
            case eBtn.Follow_4:
                return SNSDefine.eSNS.Twitter;
            case eBtn.Like_1:
                return SNSDefine.eSNS.Facebook;
            case eBtn.PostWall:
                return SNSDefine.eSNS.Facebook;
        }

        Debug.LogWarning("Unknown Btn Type = " + type);
        return SNSDefine.eSNS.Twitter;
    }
    /// <summary>
    /// Btnから、SNSターゲットを判断
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private SNSDefine.eTarget getButtonSNS_Target(eBtn type)
    {
        // Both post buttons map to PostMsg; the type from getButtonSNS_Type tells them apart. Any
        // value without a case logs a warning and falls back to OfficialMW.
        switch(type)
        {
            case eBtn.PostTweet:
                return SNSDefine.eTarget.PostMsg;
            case eBtn.PostWall:
                return SNSDefine.eTarget.PostMsg;
            case eBtn.Follow_1:
                return SNSDefine.eTarget.OfficialMW;
            case eBtn.Follow_2:
                return SNSDefine.eTarget.OnlineStoreMW;
            case eBtn.Follow_3:
                return SNSDefine.eTarget.YuruAnimal;
            case eBtn.Follow_4:
                return SNSDefine.eTarget.BUGS_POPO;
            case eBtn.Like_1:
                return SNSDefine.eTarget.OnlineStoreMW;
        }

        Debug.LogWarning("Unknown Btn Type = " + type);
        return SNSDefine.eTarget.OfficialMW;
    }

    /// <summary>
    /// Returns the Google Play URL from the system messages; no platform is checked.
    /// </summary>
    private string getNowMarketURL()
    {
        return SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.APP_URL_GooglePlay);
    }

    /// <summary>
    /// Show and Close only request a step; update() enters it.
    /// </summary>
    public override void Show()
    {
        m_nextStep = eStep.Show;
    }
    public override void Close()
    {
        m_nextStep = eStep.Close;
    }
    /// <summary>
    /// True only while the window waits for input in Main.
    /// </summary>
    public override bool IsShow()
    {
        return m_nowStep == eStep.Main;
    }
    public override bool IsShowCloseFinish()
    {
        return this.isPlayingAnimBG() == false;
    }

    /// <summary>
    /// Turns Twitter results into step requests. LOGIN_SUCCESS and any message without a case leave
    /// the step unchanged.
    /// </summary>
    public void CallBackTwitter(Twitter.ECallBackMsg msg)
    {
        if (Debug.isDebugBuild == true)
        {
            Debug.Log("callBackTwitter = " + msg);
        }

        switch (msg)
        {
            case Twitter.ECallBackMsg.LOGIN_SUCCESS:
                break;
            case Twitter.ECallBackMsg.LOGIN_FAILED:
                {
                    m_nextStep = eStep.FailedWindow;
                }
                break;
            // A follow and a post both lead to the coin reward.
            case Twitter.ECallBackMsg.FOLLOW_SUCCESS:
            case Twitter.ECallBackMsg.POST_SUCCESS:
                {
                    m_nextStep = eStep.PresentWindow;
                }
                break;
            case Twitter.ECallBackMsg.POST_CANCELLED:
                {
                    m_nextStep = eStep.Main;
                }
                break;
            case Twitter.ECallBackMsg.FOLLOW_FAILURE:
            case Twitter.ECallBackMsg.ERROR:
                {
                    m_nextStep = eStep.FailedWindow;
                }
                break;

        }
    }

    /// <summary>
    /// Turns Facebook results into step requests. When a like check is pending, Success is read as
    /// the user's like list.
    /// </summary>
    public void CallBackFacebook(FacebookTask.eMsg msg, string result)
    {
        if (Debug.isDebugBuild == true)
        {
            Debug.Log("callBackFacebook = " + msg);
            Debug.Log("result = " + result);
        }

        switch (msg)
        {
            case FacebookTask.eMsg.LoginSuccess:
                break;
            case FacebookTask.eMsg.Success:
                {
                    // The flag is cleared first, so only one Success result is read as a like
                    // list.
                    if (m_requestExistLike == true)
                    {
                        m_requestExistLike = false;
                        string json = m_fb.GetResult();
                        if (json != null && json != string.Empty)
                        {
                            // Example: if the list holds an entry whose id equals the target's ID
                            // message, the reward follows. A list without it, an empty result or
                            // no data leads to FailedWindow.
                            FBResponseLikes likes = LitJson.JsonMapper.ToObject<FBResponseLikes>(json);
                            if (likes.data != null)
                            {
                                int label = SNSDefine.getIdMsgLabelNo(m_snsType, m_snsTarget);
                                string checkLikeID = m_plazaMsgBank.GetString(label);
                                Debug.Log("checkLikeID = " + checkLikeID);
                                foreach (FBResponseLike like in likes.data)
                                {
                                    Debug.Log("like ID = " + like.id);
                                    if (like.id != null && like.id.CompareTo(checkLikeID) == 0)
                                    {
                                        m_nextStep = eStep.PresentWindow;
                                        return;
                                    }
                                }
                            }
                        }
                        m_nextStep = eStep.FailedWindow;
                    }
                    else
                    {
                        // Without a pending like check, Success means the feed dialog post
                        // finished, so the reward follows.
                        m_nextStep = eStep.PresentWindow;
                    }
                }
                break;
            case FacebookTask.eMsg.LoginCancelled:
            // Cancelling a login or a dialog returns to Main with no reward.
            case FacebookTask.eMsg.Cancelled:
                {
                    m_nextStep = eStep.Main;
                }
                break;
            case FacebookTask.eMsg.LoginError:
            case FacebookTask.eMsg.Error:
                {
                    m_nextStep = eStep.FailedWindow;
                }
                break;
        }
    }
}

/// <summary>
/// Level上がり用の報酬画面
/// </summary>
public class LvUpPresentWindowTask : PresentWindowTask
{
    /// <summary>
    /// Inputs for the level-up window: the title text and the level-table row that decides the
    /// panel and the message.
    /// </summary>
    public class LvUpInitData
    {
        public string title;
        public ParamLevelTbl prmLvTbl;
        public ItemData itemData;
    }

    private LvUpInitData m_data;

    private ItemPanel m_itemPanel; //アイテムの絵表示用

    /// <summary>
    /// Panel type chosen in start() and returned by getPanelType.
    /// </summary>
    private ePanleType m_panelType;

    public LvUpPresentWindowTask(LvUpInitData initData)
    {
        m_data = initData;
    }

    /// <summary>
    /// Runs the base setup before writing the title and reward message.
    /// </summary>
    protected override void start()
    {
        base.start();

        getLabel(eLabel.Title).text = m_data.title;

        // Face is the panel when the table row is null or when no reward field matches.
        m_panelType = ePanleType.Face;
        Message msg = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);
        if (m_data.prmLvTbl != null)
        {
            // The first matching reward wins, in the order coin, gacha, face, stage, item. IDs
            // count as set at 0 or above, amounts only above 0. Example: addCoin 0 and addGatyaID
            // 2 choose the gacha panel.
            string strMsg = string.Empty;
            //コイン
            if (m_data.prmLvTbl.addCoin > 0)
            {
                m_panelType = ePanleType.Coin;
                strMsg = msg.GetString((int)plazaMessage.ELabels.ADD_COIN);
            }
            //ガチャ
            else if (m_data.prmLvTbl.addGatyaID >= 0)
            {
                m_panelType = ePanleType.Gatya;
                strMsg = msg.GetString((int)plazaMessage.ELabels.ADD_GATYA);
            }
            //表情追加
            else if (m_data.prmLvTbl.addMyUsa > 0)
            {
                m_panelType = ePanleType.Face;
                strMsg = msg.GetString((int)plazaMessage.ELabels.ADD_MYUSA);
            }
            //動物・ｽﾃｰｼﾞ追加
            else if(m_data.prmLvTbl.openStg >= 0 || m_data.prmLvTbl.openStgLv >= 0)
            {
                m_panelType = ePanleType.Stg;
                strMsg = msg.GetString((int)plazaMessage.ELabels.ADD_STAGE);
            }
            else if (m_data.prmLvTbl.addItemID >= 0)
            {
                // Clothes and accessories keep the Face panel with the costume message. A body
                // colour switches to the colour panel. Any other category leaves the message
                // empty.
                EItemCategory category = (EItemCategory)m_data.prmLvTbl.addCategory;
                switch (category)
                {
                    case EItemCategory.Huku:
                    case EItemCategory.Acce:
                        {
                            strMsg = msg.GetString((int)plazaMessage.ELabels.ADD_COSTUME);
                        }
                        break;
                    case EItemCategory.BodyColor:
                        {
                            m_panelType = ePanleType.AddColor;
                            strMsg = msg.GetString((int)plazaMessage.ELabels.ADD_COLOR);
                        }
                        break;
                }
            }

            // With a row present, the message label is always overwritten, even with an empty
            // string.
            getLabel(eLabel.Message).text = strMsg;
        }
    }

    protected override ePanleType getPanelType()
    {
        return m_panelType;
    }
}
