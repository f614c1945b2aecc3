/*
 * Drives the in-game start and finish announcements by playing Unity Animation clips on two
 * children of the Announce UI root: "start" for the ready/go banner and "end" for the clear or
 * game-over banner. A caller queues a request with PlayAnnounce. The next myUpdate hands it to
 * changeAnnounce, which shows the matching object, picks the finish sprite and sound, and plays
 * the clip named in kAnimNameTbl. While an announcement is current, myUpdate hides its object once
 * the clip stops, and IsAnnounce lets callers wait for that. Sprite names are chosen per language
 * from kSprNameTbl.
 */
using UnityEngine;

namespace MainGame
{
    public class GameAnnounce : MainGameBase
    {
        /// <summary>
        /// The first three values double as indexes into kAnimNameTbl. None (99) is the idle marker
        /// and lies outside every table.
        /// </summary>
        public enum eAnnoType : int
        {
            GameStart = 0,
            Finish_Clear,
            Finish_GameOver,
            Max,

            None = 99,
        };

        /// <summary>
        /// Indexes m_aryAnim and lines up with the "start" and "end" paths in myInit.
        /// </summary>
        private enum eAnim : int
        {
            Start = 0,
            Finish,

            Max,
        };
        private enum eSprite : int
        {
            Ready = 0,
            Go,
            Finish,

            Max,
        };

        /// <summary>
        /// Column index into each row of kSprNameTbl.
        /// </summary>
        private enum eSprName : int
        {
            Ready = 0,
            Go,
            Finish_Clear,
            Finish_GameOver,

            Max
        };

        /// <summary>
        /// Indexed by eAnnoType: GameStart (0) plays "ready_inout", Finish_Clear (1) plays
        /// "finsh_inout" and Finish_GameOver (2) plays "finsh2_inout".
        /// </summary>
        private static readonly string[] kAnimNameTbl = {
            "ready_inout", "finsh_inout", "finsh2_inout"
        };

        /// <summary>
        /// One row per language, chosen by the integer value of SystemManager.GetLanguage(); the
        /// second row holds the "_EN" names. Columns follow eSprName.
        /// </summary>
        private static readonly string[][] kSprNameTbl = {
            new string[]{ "anno_ready", "anno_go", "anno_finsh", "anno_finsh2" },
            new string[]{ "anno_ready_EN", "anno_go_EN", "anno_finsh_EN", "anno_finsh2_EN" }
        };

        private GameObject m_root = null;
        private UISprite[] m_arySprite = null;

        private eAnnoType m_nowAnnounce;
        /// <summary>
        /// Set by PlayAnnounce and consumed on the next myUpdate, so a request takes effect one
        /// update after the call.
        /// </summary>
        private eAnnoType m_nextAnnounce;

        private UISprite getSprite(eSprite type)
        {
            return m_arySprite[(int)type];
        }

        private Animation[] m_aryAnim = new Animation[(int)eAnim.Max];

        private Animation getAnim(eAnim type)
        {
            return m_aryAnim[(int)type];
        }

        /// <summary>
        /// Returns the state of the animation's default clip; myUpdate reads its time to decide
        /// when to play the start sound.
        /// </summary>
        private AnimationState getAnimState(eAnim type)
        {
            return m_aryAnim[(int)type][m_aryAnim[(int)type].clip.name];
        }


        protected override bool myInit()
        {
            m_root = m_parentDirector.GetUIMainGame().GetRootObj(UIMainGame.eRootType.Announce);
            if (m_root == null)
            {
                return false;
            }

            string[] pathTbl = {
                "start", "end"
            };
            for (int i = 0; i < (int)eAnim.Max; i++)
            {
                m_aryAnim[i] = Common.Utility.FindChild(m_root, pathTbl[i]).animation;
            }

            string[] sprPathTbl = {
                "start/ready", "start/go", "end/finsh"
            };
            m_arySprite = new UISprite[(int)eSprite.Max];
            for (int i = 0; i < m_arySprite.Length; i++)
            {
                GameObject obj = Common.Utility.FindChild(m_root, sprPathTbl[i]);
                m_arySprite[i] = obj.GetComponent<UISprite>();
            }

            // myStart hides the whole root and clears both announcement slots, so after init
            // everything is hidden and idle.
            this.myStart();

            // Ready and Go never change, so their localized names are set once here. The single
            // Finish sprite is renamed for each finish announcement in changeAnnounce.
            getSprite(eSprite.Ready).spriteName = getSpriteName(eSprName.Ready);
            getSprite(eSprite.Ready).MakePixelPerfect();

            getSprite(eSprite.Go).spriteName = getSpriteName(eSprName.Go);
            getSprite(eSprite.Go).MakePixelPerfect();

            return true;
        }



        protected override void myStart()
        {
            m_root.SetActiveRecursively(false);

            m_playStartSE = false;

            m_nowAnnounce = m_nextAnnounce = eAnnoType.None;
        }

        /// <summary>
        /// Limits the GameStart sound to one play. It is reset only in myStart, so the sound fires
        /// once per start cycle.
        /// </summary>
        private bool m_playStartSE;

        protected override void myUpdate()
        {
            switch (m_nowAnnounce)
            {
                case eAnnoType.GameStart:
                    if (m_playStartSE == false)
                    {
                        // GOと同時に始まったら出力
                        if (getAnimState(eAnim.Start).time >= 1.2f)
                        {
                            m_playStartSE = true;
                            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_013);
                        }
                    }
                    break;
                case eAnnoType.Finish_Clear:
                    break;
                case eAnnoType.Finish_GameOver:
                    break;
            }

            // The current announcement stays set after its clip ends, so this deactivates its
            // object again on every later update. A non-None m_nowAnnounce does not by itself mean
            // anything is visible.
            if (m_nowAnnounce != eAnnoType.None)
            {
                if (IsAnnounce() == false)
                {
                    getAnnounceAnim(m_nowAnnounce).gameObject.SetActiveRecursively(false);
                }
            }

            // Runs after the end check, so a request made while another announcement plays
            // replaces it on this update. A request of None changes nothing.
            if (m_nextAnnounce != eAnnoType.None)
            {
                changeAnnounce(m_nextAnnounce);
                m_nextAnnounce = eAnnoType.None;
            }
        }

        protected override void setVisible(bool visible)
        {
        }

        /// <summary>
        /// Expects one of the three real types, because getAnnounceAnim and kAnimNameTbl cover only
        /// those.
        /// </summary>
        private void changeAnnounce(eAnnoType next)
        {
            m_nowAnnounce = next;
            getAnnounceAnim(m_nowAnnounce).gameObject.SetActiveRecursively(true);

            switch (m_nowAnnounce)
            {
                case eAnnoType.GameStart:
                    break;
                case eAnnoType.Finish_Clear:
                    // Clear and game over share the "end" object and its one sprite, so the name
                    // is swapped before the clip starts. MakePixelPerfect then resizes the sprite
                    // to the new image.
                    getSprite(eSprite.Finish).spriteName = getSpriteName(eSprName.Finish_Clear);
                    getSprite(eSprite.Finish).MakePixelPerfect();

                    SystemManager.GetSoundManager().PlaySE(ESEId.SEID_011);
                    break;
                case eAnnoType.Finish_GameOver:
                    getSprite(eSprite.Finish).spriteName = getSpriteName(eSprName.Finish_GameOver);
                    getSprite(eSprite.Finish).MakePixelPerfect();

                    SystemManager.GetSoundManager().PlaySE(ESEId.SEID_012);
                    break;
            }

            // For example, Finish_GameOver (2) plays "finsh2_inout" on the "end" animation.
            string animName = kAnimNameTbl[(int)m_nowAnnounce];
            getAnnounceAnim(m_nowAnnounce).Play(animName);
        }


        /// <summary>
        /// Maps both finish types to the same "end" animation. Any other value, including None,
        /// logs a warning in debug builds and yields null.
        /// </summary>
        private Animation getAnnounceAnim(eAnnoType type)
        {
            switch (type)
            {
                case eAnnoType.GameStart:
                    return getAnim(eAnim.Start);
                case eAnnoType.Finish_Clear:
                case eAnnoType.Finish_GameOver:
                    return getAnim(eAnim.Finish);
                default:
                    if (Debug.isDebugBuild)
                    {
                        Debug.LogWarning("Unknown Type = " + type);
                    }
                    break;
            }
            return null;
        }

        private string getSpriteName(eSprName type)
        {
            int langIndex = (int)SystemManager.GetLanguage();
            return kSprNameTbl[langIndex][(int)type];
        }

        public void PlayAnnounce(eAnnoType type)
        {
            m_nextAnnounce = type;
        }

        /// <summary>
        /// Returns true only while the current announcement's clip is playing. It returns false if
        /// nothing has been shown since myStart, and a request still queued by PlayAnnounce does
        /// not count.
        /// </summary>
        public bool IsAnnounce()
        {
            if (m_nowAnnounce == eAnnoType.None)
            {
                return false;
            }

            return getAnnounceAnim(m_nowAnnounce).isPlaying;
        }

        /// <summary>
        /// Checks the given type's animation directly, so Finish_Clear and Finish_GameOver both
        /// report the shared "end" animation.
        /// </summary>
        public bool IsAnnounce(eAnnoType type)
        {
            return getAnnounceAnim(type).isPlaying;
        }
    }
}
