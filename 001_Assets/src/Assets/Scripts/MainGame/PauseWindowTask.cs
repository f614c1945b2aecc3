/*
 * Drives the pause window as a small step machine: None, Show, Main, Close, CloseWait. Show() and
 * Close() only record a request in m_nextStep. update() runs the current step and then applies any
 * request through changeStep, which runs the entry actions of the new step. In Main, the back key
 * and the shared common-button flags decide the outcome. Resume closes at once; Retry and
 * BackSelect tell the director and close behind a master fade; Sound toggles volume and keeps the
 * window open. The Close step waits for that fade, then CloseWait hides the buttons and lifts the
 * half fade.
 */
using UnityEngine;

namespace MainGame
{
//----------------------------------------------------------
//! @brief ポーズウィンドウ
//!
//! ・SubWindowBaseTaskのため、ポーズを解除しない限りウィンドウが閉じないようになっている
//----------------------------------------------------------
public class PauseWindowTask : SubWindowBaseTask {
    //! ステップ
    private enum eStep
    {
        /// <summary>
        /// Idle step. update does nothing here until Show() makes a request.
        /// </summary>
        None = 0,
        Show,       //! ウィンドウが現れる瞬間
        Main,       //! 常設
        Close,      //! ウィンドウを閉じる瞬間（フェードアウトした状態）
        CloseWait,  //! ウィンドウを閉じた状態
    }
    private UICommonManager m_uiCommon = null; //!  メニューボタンと共有のアイテム
    private UICommonButtonCallback m_callbackButton = null;

    //!  内部管理の遷移情報
    private eStep m_nowStep;
    private eStep m_nextStep;

    bool m_fadeOut = false;

    //----------------------------------------------------------
    //!
    //! @brief 開始
    //!
    //----------------------------------------------------------
    protected override void start()
    {
        m_updateChildTask = false;

        // Both objects are shared with the rest of the common UI. The button flags read in Main
        // come from m_callbackButton.
        m_uiCommon = SystemManager.GetCoreGameManager().GetUICommonManager();
        m_callbackButton = SystemManager.GetCoreGameManager().GetUICommonButtonCallback();

        // With both steps at None the window stays inactive until Show() is called.
        m_nowStep = m_nextStep = eStep.None;
    }

    //----------------------------------------------------------
    //! @brief 更新
    //!
    //----------------------------------------------------------
    protected override void update()
    {

        // 状態遷移
        switch (m_nowStep) {

            case eStep.Show: {
                // The Show step lasts exactly one update, because its entry actions already ran in
                // changeStep.
                m_nextStep = eStep.Main;
            }break;

            //!  基本的な動作
            case eStep.Main:{

                // 戻るボタン
                if (SystemManager.GetInputManager().IsTrigger(EInputCode.ANDROID_BACK))
                {
                    // サウンド再生
                    SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                    // Close only makes a request; the switch to the Close step happens at the end
                    // of this update.
                    Close();// 終了処理へ
                }
                else {
                    // At most one button flag is handled per frame; other values fall through with
                    // no action.
                    switch (m_callbackButton.GetPushFlg()) {
                        case UICommonButtonCallback.ePush.Resume: {
                            // サウンド再生
                            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                            Close();// 終了処理へ
                        }break;

                        case UICommonButtonCallback.ePush.Retry: {
                            // サウンド再生
                            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                            // The retry request goes to the director. The window still closes
                            // through the master fade below.
                            MainGameDirector.GetInstance().SetRetryFlg();

                            // m_fadeOut must be set before Close(), so that changeStep(Close)
                            // starts the master fade and the Close step waits for it.
                            m_fadeOut = true;
                            Close();// 終了処理へ
                        }
                        break;

                        case UICommonButtonCallback.ePush.BackSelect: {
                            // サウンド再生
                            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                            // The director is given the next scene; it is not changed here.
                            MainGameDirector.GetInstance().SetNextGameScene(EGameScene.Plaza_StgSel);

                            m_fadeOut = true;
                            Close();// 終了処理へ
                        }
                        break;

                        case UICommonButtonCallback.ePush.Sound: {
                            // サウンド再生
                            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

                            // Toggling sound leaves the window in Main; the button image is
                            // refreshed right after.
                            SystemManager.GetCoreGameManager().SwitchSoundVolumeON_Off();

                            // ボタンのON-OFF
                            SystemManager.GetCoreGameManager().UpdateSoundButton();
                        }
                        break;
                    }
                    
                    // クリア
                    m_callbackButton.PushFlgClear();
                }
            }break;

            //!  閉じる指定がされた場合に発生
            case eStep.Close:{

                // フェードアウトが必要か
                if (m_fadeOut && SystemManager.IsFade(EFadeType.MASTER))
                {
                    // フェードが終了していない
                    break;
                }

                // フェードアウトの条件が揃っているので、実際に画面を閉じる
                m_nextStep = eStep.CloseWait;
            }break;

            //!  閉じている待機状態
            case eStep.CloseWait:{

            }break;

        }

        // 次ステップ要求
        if (m_nextStep != eStep.None)
        {
            // A requested step is applied at the end of the update and its entry actions run then.
            // None means that no request is pending.
            changeStep(m_nextStep);
            m_nextStep = eStep.None;
        }
    }

    //----------------------------------------------------------
    //! @brief 破棄
    //!
    //----------------------------------------------------------
    protected override void destroy()
    {
    }

    //----------------------------------------------------------
    //! @brief ステップを変更
    //!
    //! @param next 次に遷移するステップ
    //----------------------------------------------------------
    void changeStep(eStep next)
    {
        // ステップの開始処理
        switch (next) {
            // Entry into Show: the pause buttons appear and a half fade dims the screen. m_fadeOut
            // is reset so an earlier Retry or BackSelect does not carry over, and the sound button
            // image is brought up to date.
            case eStep.Show: {
                // ボタンON
                m_uiCommon.SetVisible(UICommonManager.eRootType.ButtonList_Pause, true);

                // フェード
                SystemManager.FadeOut(EFadeType.HARF);

                // フラグクリア
                m_fadeOut = false;

                // ボタンのON-OFF
                SystemManager.GetCoreGameManager().UpdateSoundButton();
            }break;

            case eStep.Main:{}break;

            case eStep.Close:{
                // フェードが必要ならフェードON
                if (m_fadeOut)
                {
                    // Only Retry and BackSelect set m_fadeOut, so only they start the master fade,
                    // using the default fade time.
                    SystemManager.FadeOut(EFadeType.MASTER, UserDefine.kDefaultFadeTime);
                }
            }break;

            // Entry into CloseWait hides the pause buttons and fades the half fade back in.
            case eStep.CloseWait:{
                // ボタンOFF
                m_uiCommon.SetVisible(UICommonManager.eRootType.ButtonList_Pause, false);

                // フェード
                SystemManager.FadeIn(EFadeType.HARF);

            }break;
        }

        // ステップを設定
        m_nowStep = next;
    }


    //----------------------------------------------------------
    //! @brief 表示開始指示
    //!
    //! この関数を叩くと表示が開始される
    //----------------------------------------------------------
    public override void Show()
    {
        // 既に利用中の場合は処理を無視する
        if (m_nowStep == eStep.Show)
        {
            // A repeated call is ignored only while the window is in the Show step. A call from
            // Main or CloseWait restarts Show and runs its entry actions again.
            return;
        }
        m_nextStep = eStep.Show;
    }

    //----------------------------------------------------------
    //! @brief 表示終了指示
    //!
    //! この関数を叩くと表示の終了が開始される
    //----------------------------------------------------------
    public override void Close()
    {
        // 既に表示非表示の遷移中
        if( m_nowStep == eStep.Close)
        {
            return;
        }
        // A repeated call is ignored only while in Close. A call from CloseWait enters Close
        // again.
        m_nextStep = eStep.Close;
    }

    //----------------------------------------------------------
    //! @brief 表示状態かどうか
    //!
    //! アクティブである場合 true
    //! 現在表示を開始、表示を終了している際は false 
    //----------------------------------------------------------
    public override bool IsShow()
    {
        // ステップをチェックしていく
        if (m_nowStep == eStep.Main)
        {
            // Only Main counts as shown; None, Show, Close and CloseWait all return false.
            return true;
        }
        return false;
    }

    //----------------------------------------------------------
    //! @brief 表示開始中・表示停止中かどうか
    //!
    //! 再度表示停止・表示開始を実行して良い状態なら true
    //----------------------------------------------------------
    public override bool IsShowCloseFinish()
    {
        // ステップをチェックしていく
        if(m_nowStep == eStep.Show || m_nowStep == eStep.Close)
        {
            // True in None, Main and CloseWait, the steps in which a new Show or Close request can
            // start cleanly.
            return false;
        }
        return true;
    }
}
}
