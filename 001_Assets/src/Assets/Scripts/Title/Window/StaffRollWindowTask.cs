/*
 * Runs the staff-roll window as a small step machine: None, then Show, Main, Close, CloseWait.
 * Show and Close only set a pending step. Each update first handles the current step, then applies
 * any pending step through changeStep, which shows or hides the root and sets the half fade. start
 * must run before any step is taken: it finds the parts, resets the scroll bar and hides the
 * window. Opening the window takes one update to reach Main. Closing takes three updates to reach
 * SetEnd.
 */
using UnityEngine;
using Common;

namespace Title
{
    /// <summary>
    /// スタッフロールのウインドウ
    /// </summary>
    public class StaffRollWindowTask : SubWindowBaseTask
    {
        /// <summary>
        /// 汎用ステップ管理用列挙子
        /// </summary>
        private enum eStep
        {
            None = 0,
            Show,       // 表示
            Main,       // メイン
            Close,      // 閉じる
            CloseWait,  // 閉じる終わり待ち
        };

        /// <summary>
        /// 構築
        /// </summary>
        /// <param name="data">データ</param>
        public StaffRollWindowTask(Data data)
        {
            m_data = data;
            m_nowStep = eStep.None;
            m_nextStep = eStep.None;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void start()
        {
            // ルート取得
            m_root = m_data.uiTitle.GetRootObj(UITitle.eRootType.StaffRoll);

            // These names must stay in eParts order (ScrollPanel, BG, FrontObjList), because the
            // loop below fills slot i from names[i].
            string[] names = new string[]{
                "scllor_panel"
                , "win"
                , "front"
            };

            // パーツ取得
            m_aryParts = new GameObject[(int)eParts.Max];
            // The loop length comes from eParts.Max, which is 3, matching the three names.
            for (int i = 0; i < m_aryParts.Length; i++)
            {
                m_aryParts[i] = Utility.Find(m_root, names[i]);
            }

            // スクロールパネル
            m_uiDrgPanel = getParts(eParts.ScrollPanel).GetComponent<UIDraggablePanel>();
            // The scroll position starts at zero each time the window is built.
            m_uiDrgPanel.verticalScrollBar.scrollValue = 0.0f;

            // This legacy Animation component is the one that playAnimBG and isPlayingAnimBG
            // drive.
            m_windowAnim = m_root.animation;

            // 非表示
            m_root.SetActiveRecursively(false);
        }

        /// <summary>
        /// 更新
        /// </summary>
        protected override void update()
        {
            switch (m_nowStep)
            {
                case eStep.Show:
                    {
                        // Show lasts a single update and then moves to Main.
                        m_nextStep = eStep.Main;
                    }
                    break;

                case eStep.Main:
                    {
                        InputManager inputMgr = SystemManager.GetInputManager();

                        // 押したら
                        if (inputMgr.IsPress(EInputCode.DECISION) == true)
                        {
                            // A drag is turned into a scroll change by dividing the vertical delta
                            // by the screen height of 960. For example, a delta of 96 adds 0.1 to
                            // scrollValue.
                            Vector2 deltaVec = inputMgr.GetTouchDeltaPositionRate();
                            // ドラッグ操作
                            if (m_uiDrgPanel.verticalScrollBar != null)
                            {
                                m_uiDrgPanel.verticalScrollBar.scrollValue += deltaVec.y / UserDefine.kScreenHeight;
                            }
                        }

                        // 閉じる指示
                        if (m_data.btnCallback.GetPushFlg() == TitleButtonCallback.ePush.Close)
                        {
                            // Close only sets the pending step, which is applied at the end of
                            // this update.
                            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
                            Close();
                        }
                        // The push flag is cleared on every Main update, so any button push other
                        // than Close is dropped.
                        m_data.btnCallback.PushFlgClear();
                    }
                    break;

                case eStep.Close:
                    {
                        // The Close step is entered on one update, moves to CloseWait on the next,
                        // and the task ends on the one after that.
                        m_nextStep = eStep.CloseWait;
                    }
                    break;

                case eStep.CloseWait:
                    {
                        SetEnd();
                    }
                    break;
            };

            // ステップ変更
            if (m_nextStep != eStep.None)
            {
                // At most one step change happens per update. The pending value is then reset, so
                // a Show or Close called between frames takes effect on the next update.
                changeStep(m_nextStep);
                m_nextStep = eStep.None;
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        protected override void destroy()
        {
        }

        /// <summary>
        /// ステップ切り替え
        /// </summary>
        /// <param name="next">ステップ名</param>
        private void changeStep(eStep next)
        {
            switch (next)
            {
                // Activates the whole window and applies the HARF fade at once, with a time of 0.
                case eStep.Show:
                    {
                        // 表示
                        m_root.SetActiveRecursively(true);
                        
                        // フェードイン
                        SystemManager.FadeOut(EFadeType.HARF, 0.0f);
                    }
                    break;

                case eStep.Main:
                    {
                    }
                    break;

                case eStep.Close:
                    {
                    }
                    break;

                // Reverses what Show did: FadeIn with HARF, then the window is deactivated.
                case eStep.CloseWait:
                    {
                        // フェードアウト
                        SystemManager.FadeIn(EFadeType.HARF, 0.0f);
                        
                        // 非表示
                        m_root.SetActiveRecursively(false);
                    }
                    break;
            }
            // The current step is stored only after that step's entry work has run.
            m_nowStep = next;
        }

        #region パーツ操作系

        /// <summary>
        /// 指定のパーツ取得
        /// </summary>
        /// <param name="type">指定タイプ</param>
        /// <returns></returns>
        private GameObject getParts(eParts type)
        {
            return m_aryParts[(int)type];
        }

        /// <summary>
        /// 背景のアニメ
        /// </summary>
        private enum eAnim
        {
            BG_In = 0,  // インアニメ
            BG_Out,     // 終わりのアニメ
            Max,
        };

        /// <summary>
        /// 背景のアニメを再生する
        /// </summary>
        /// <param name="anim">アニメ種類</param>
        private void playAnimBG(eAnim anim)
        {
            // These names must stay in eAnim order, because the array is indexed by the cast
            // value.
            string[] animNames = new string[]
            {
                "bg_in",
                "bg_out",
            };

            m_windowAnim.Play(animNames[(int)anim]);
        }

        /// <summary>
        /// 背景のアニメを再生中か調べる
        /// </summary>
        /// <returns>再生中ならtrue</returns>
        private bool isPlayingAnimBG()
        {
            // This is true while any clip on the root's Animation is playing, not only the
            // background clips.
            return m_windowAnim.isPlaying;
        }

        /// <summary>
        /// パーツの種類
        /// </summary>
        private enum eParts
        {
            ScrollPanel = 0,    // スクロールパネル
            BG,                 // 背景
            FrontObjList,       // 前面のオブジェリスト
            Max,
        };

        #endregion  // パーツ操作系

        #region 基底実装

        /// <summary>
        /// 表示
        /// </summary>
        public override void Show()
        {
            m_nextStep = eStep.Show;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public override void Close()
        {
            m_nextStep = eStep.Close;
        }

        /// <summary>
        /// 表示しているか調べる
        /// </summary>
        /// <returns>表示しているならtrue</returns>
        public override bool IsShow()
        {
            // This is false during the one-update Show step and during closing, and true only in
            // Main.
            return (m_nowStep == eStep.Main);
        }

        /// <summary>
        /// 閉じ終わっているか調べる
        /// </summary>
        /// <returns>常にtrue</returns>
        public override bool IsShowCloseFinish()
        {
            // The window has no closing animation to wait for, so this reports that it has
            // finished.
            return true;
        }

        #endregion

        #region 変数

        GameObject m_root;              // ルート
        GameObject[] m_aryParts;        // パーツ

        eStep m_nowStep;                // 現在のステップ
        eStep m_nextStep;               // 次のステップ

        /// <summary>
        /// データ
        /// </summary>
        public class Data
        {
            public UITitle uiTitle;         // タイトルのUI
            public TitleButtonCallback btnCallback; // ボタンのコールバック
        }
        /// <summary>
        /// Holds the title UI, used to find the root, and the button callback that Main polls for
        /// Close.
        /// </summary>
        Data m_data;                    // よく使うので抜き出しておく

        UIDraggablePanel m_uiDrgPanel;  // ドラッグできるパネル
        Animation m_windowAnim;

        #endregion
    }
}
