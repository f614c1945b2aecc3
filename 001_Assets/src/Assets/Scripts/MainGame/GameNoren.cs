using UnityEngine;

namespace MainGame
{
    public class GameNoren : MainGameBase
    {
        /// <summary>
        /// animFrameStop multiplies this by the clip length, so 1.0 selects the last frame.
        /// </summary>
        private const float kWaitTime = 1.0f;

        /// <summary>
        /// myUpdate moves Main_Init to Main at once, In to Out when the clip stops, and Out back to
        /// Main_Init when it stops again. InEndWait waits kWaitTime seconds, then rewinds and moves
        /// to Out.
        /// </summary>
        private enum eStep : int
        {
            Main_Init = 0,
            Main,

            In,
            InEndWait,
            Out,
        };

        /// <summary>
        /// Order must match the child paths in myInit. Only the BG parts are tinted; the marks keep
        /// their own colour.
        /// </summary>
        public enum eParts : int
        {
            BG_1 = 0,
            BG_2,
            BG_3,
            Mark_1,
            Mark_2,
            Mark_3,

            Max,
        };

        /// <summary>
        /// One colour per EStageType in enum order.
        /// </summary>
        private static readonly Color[] kColorTbl = {
            Common.Utility.ConvertColor(0xB1, 0x32, 0x16),
            Common.Utility.ConvertColor(0x16, 0xB1, 0x46),
            Common.Utility.ConvertColor(0x16, 0x4F, 0xB1),
            Common.Utility.ConvertColor(0xFF, 0x94, 0xBA),
        };



        private GameObject m_resRoot = null;
        private UISprite[] m_aryParts = null;

        private eStep m_nowStep;

        private float m_timer;


        private UISprite getParts(eParts type)
        {
            return m_aryParts[(int)type];
        }

        protected override bool myInit()
        {
            m_resRoot = m_parentDirector.GetUIMainGame().GetRootObj( UIMainGame.eRootType.Noren);
            if (m_resRoot == null)
            {
                return false;
            }

            string[] aryPath = {
                "Sprite (noren_01)", "Sprite (noren_02)", "Sprite (noren_03)",
                "Sprite (noren_mark_1)", "Sprite (noren_mark_2)", "Sprite (noren_mark_3)"
            };
            m_aryParts = new UISprite[(int)eParts.Max];

            for (int i = 0; i < (int)eParts.Max; i++)
            {
                m_aryParts[i] = Common.Utility.FindChild( m_resRoot, aryPath[i]).GetComponent<UISprite>();
            }

            setStageColor();

            return true;
        }

        protected override void myStart()
        {
            // Shown and reset to Main_Init on each start, so the next update freezes the clip at
            // its end again.
            m_resRoot.SetActiveRecursively(true);

            m_nowStep = eStep.Main_Init;
            m_timer = 0f;
        }

        protected override void myUpdate()
        {
            switch (m_nowStep)
            {
                case eStep.Main_Init:
                    // Holds the clip on its end frame, at 1.0 × length.
                    animFrameStop(kWaitTime);
                    m_nowStep = eStep.Main;
                    break;
                case eStep.Main:
                    break;

                case eStep.In:
                    // Waits for the forward play started by PlayAnim to finish before freezing the
                    // clip at its end.
                    if (m_resRoot.animation.isPlaying)
                    {
                        break;
                    }
                    animFrameStop(kWaitTime);

                    m_nowStep = eStep.Out;
                    break;
                case eStep.InEndWait:
                    m_timer += Time.deltaTime;
                    if ( m_timer > kWaitTime)
                    {
                        rewindAnim();
                        m_nowStep = eStep.Out;
                    }
                    break;
                case eStep.Out:
                    if (m_resRoot.animation.isPlaying)
                    {
                        break;
                    }
 
                    m_nowStep = eStep.Main_Init;
                    break;
            }
        }

        protected override void myDestroy()
        {
        }

        protected override void setVisible(bool visible)
        {
            m_resRoot.SetActiveRecursively( visible);
        }

        private void setStageColor()
        {
            EStageType type = SystemManager.GetCoreGameManager().GetSelectStage();
            Color col = kColorTbl[(int)type];

            getParts(eParts.BG_1).color = col;
            getParts(eParts.BG_2).color = col;
            getParts(eParts.BG_3).color = col;
        }

        private void animFrameStop(float timeRate)
        {
            Animation anime = m_resRoot.animation;
            anime.Play();
            // Play starts the clip, speed 0 holds it, and the time set afterwards picks the frame.
            // Example: a 2 s clip with timeRate 1.0 is held at time 2 s.
            anime[anime.clip.name].speed = 0f;
            anime[anime.clip.name].time = anime[anime.clip.name].length * timeRate;
        }

        private void rewindAnim()
        {
            Animation anime = m_resRoot.animation;
            anime.Play();
            anime[anime.clip.name].speed = -1f;
            // A reverse play from time 0 would have nothing to play, so the time jumps to the end
            // and the clip runs backwards from its last frame.
            if (anime[anime.clip.name].time <= 0f)
            {
                anime[anime.clip.name].time = anime[anime.clip.name].length;
            }
        }

        /// <summary>
        /// When called while idle, the clip sits at time == length from Main_Init. The check below
        /// moves it back to 0, so it plays forward in full.
        /// </summary>
        public void PlayAnim()
        {
            m_timer = 0f;

            m_nowStep = eStep.In;

            Animation anime = m_resRoot.animation;
            anime.Play();
            anime[anime.clip.name].speed = 1f;
            // A clip at or past its end would finish at once, so it is reset to 0 and replayed
            // from the start.
            if( anime[anime.clip.name].time >= anime[anime.clip.name].length)
            {
                anime[anime.clip.name].time = 0f;
            }
        }
    }
}
