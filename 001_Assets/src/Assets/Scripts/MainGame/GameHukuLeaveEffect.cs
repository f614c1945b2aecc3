using UnityEngine;

namespace MainGame
{
    public class GameHukuLeaveEffect : MainGameBase
    {
        /// <summary>
        /// Indexes each slot's variants and matches both the "normal"/"critical" child paths and
        /// the columns of kSpriteNameTbl.
        /// </summary>
        public enum eType : int
        {
            Normal = 0,
            Best,

            Max,
        };

        /// <summary>
        /// Wraps one variant object: its root, every tweener under it, and the sprite on its first
        /// child.
        /// </summary>
        private class TweenAnim
        {
            public GameObject rootObj;
            public UITweener[] aryTweener;
            public UISprite spr;

            public TweenAnim(GameObject rootObj)
            {
                // A missing object leaves every field null, so Play does nothing and IsPlaying
                // reports false.
                if (rootObj == null)
                {
                    return;
                }

                this.rootObj = rootObj;
                // Activated during collection because GetComponentsInChildren skips inactive
                // components by default; hidden again afterwards.
                this.rootObj.SetActiveRecursively(true);
                this.aryTweener = this.rootObj.transform.GetComponentsInChildren<UITweener>();

                this.spr = this.rootObj.transform.GetChild(0).GetComponent<UISprite>();

                this.rootObj.SetActiveRecursively(false);
            }

            /// <summary>
            /// Restarts every tweener from its reset state in the given direction, and activates
            /// the root so they run.
            /// </summary>
            public void Play(bool forward)
            {
                if (this.aryTweener == null)
                {
                    return;
                }

                foreach (UITweener tw in this.aryTweener)
                {
                    this.rootObj.active = true;
                    tw.Reset();
                    tw.Play(forward);
                }
            }

            public bool IsPlaying()
            {
                if (this.aryTweener == null)
                {
                    return false;
                }

                if (this.rootObj.active == false)
                {
                    return false;
                }

                // A tweener counts as running while its component is enabled, and the variant is
                // busy if any one is. For example, one of three enabled still returns true.
                int active = 0;
                foreach (UITweener tw in this.aryTweener)
                {
                    if (tw.enabled)
                    {
                        active++;
                    }
                }

                return active > 0;
            }

            /// <summary>
            /// Setting goes through SetActiveRecursively so children follow; getting reads only the
            /// root's own flag.
            /// </summary>
            public bool active
            {
                set
                {
                    this.rootObj.SetActiveRecursively(value);
                }
                get { return this.rootObj.active; }
            }
        }

        /// <summary>
        /// One pool slot. active marks the slot as claimed, separately from whether its objects are
        /// shown.
        /// </summary>
        private class EffObjData
        {
            public bool active;
            public GameObject rootObj;
            public TweenAnim[] aryObj;

            public TweenAnim getObj(eType type)
            {
                return this.aryObj[(int)type];
            }
        }

        private const int kBufNum = 6;

        private EffObjData[] m_effList = new EffObjData[kBufNum + 1];

        /// <summary>
        /// Row chosen by the integer language value from SystemManager.GetLanguage(); columns
        /// follow eType.
        /// </summary>
        private static readonly string[][] kSpriteNameTbl = {
            new string[]{ "nugashi_normal", "nugashi_critical" },
            new string[]{ "nugashi_normal_EN", "nugashi_critical_EN" },
        };


        protected override bool myInit()
        {
            GameObject resRoot = m_parentDirector.GetUIMainGame().GetRootObj( UIMainGame.eRootType.Nugashi);
            if (resRoot == null)
            {
                return false;
            }
            m_effList[0] = new EffObjData();
            m_effList[0].rootObj = resRoot;

            for (int i = 1; i <= kBufNum; i++)
            {
                GameObject newObj = MonoBehaviour.Instantiate(resRoot) as GameObject;
                newObj.transform.parent = resRoot.transform.parent;
                newObj.transform.localPosition = resRoot.transform.localPosition;
                newObj.transform.localScale = Vector3.one;
                newObj.name = resRoot.name + "_" + (i + 1);

                m_effList[i] = new EffObjData();
                m_effList[i].rootObj = newObj;
            }

            string[] aryPath = { "normal", "critical" };
            int langIndex = (int)SystemManager.GetLanguage();

            // Covers all seven slots, including slot 0, so each copy gets its own TweenAnim
            // wrappers and sprite names.
            foreach (EffObjData eff in m_effList)
            {
                eff.aryObj = new TweenAnim[(int)eType.Max];
                for (int i = 0; i < eff.aryObj.Length; i++)
                {
                    GameObject go = Common.Utility.FindChild(eff.rootObj, aryPath[i]);
                    eff.aryObj[i] = new TweenAnim(go);
                    eff.aryObj[i].spr.spriteName = kSpriteNameTbl[langIndex][i];
                }
            }

            return true;
        }

        /// <summary>
        /// Every slot starts unclaimed with its root and both variants hidden.
        /// </summary>
        protected override void myStart()
        {
            foreach (EffObjData eff in m_effList)
            {
                eff.active = false;
                eff.rootObj.active = false;
                foreach (TweenAnim tw in eff.aryObj)
                {
                    tw.active = false;
                }
            }
        }

        protected override void myUpdate()
        {
            foreach (EffObjData eff in m_effList)
            {
                if (eff.active)
                {
                    // A claimed slot is released only when none of its tweeners is enabled.
                    // Releasing hides its root and both variants.
                    if (isPlaying(eff) == false)
                    {
                        eff.active = false;
                        eff.rootObj.active = false;
                        foreach (TweenAnim tw in eff.aryObj)
                        {
                            tw.active = false;
                        }
                    }
                }
            }
        }

        protected override void myDestroy()
        {
        }

        /// <summary>
        /// Shows or hides every slot and both variants, whichever was played, and leaves the
        /// claimed flags unchanged.
        /// </summary>
        protected override void setVisible(bool visible)
        {
            foreach( EffObjData eff in m_effList)
            {
                eff.rootObj.active = visible;
                foreach (TweenAnim tw in eff.aryObj)
                {
                    tw.active = visible;
                }
            }
        }


        private bool isPlaying(EffObjData eff)
        {
            int count = 0;
            foreach (TweenAnim tw in eff.aryObj)
            {
                if (tw.IsPlaying())
                {
                    count++;
                }
            }

            return count > 0;
        }

        /// <summary>
        /// Example: a Best request while slot 0 is claimed sets up slot 1 and returns 1. Only the
        /// requested variant is activated; the other stays hidden.
        /// </summary>
        public int PlayAnim( Vector3 pos, eType type)
        {
            int id = 0;

            foreach (EffObjData eff in m_effList)
            {
                if (eff.active == false)
                {
                    Vector3 localPos = eff.rootObj.transform.localPosition;
                    // Sets world x and y from pos, with z taken from the root's current local
                    // position.
                    eff.rootObj.transform.position = new Vector3(pos.x, pos.y, localPos.z);
                    eff.active = true;
                    eff.rootObj.active = true;

                    eff.getObj(type).active = true;
                    eff.getObj(type).Play(true);

                    return id;
                }

                id++;
            }

            return -1;
        }

        /// <summary>
        /// Returns false for ids outside the pool, including -1. Otherwise it reports whether any
        /// tweener in that slot is still running.
        /// </summary>
        public bool IsPlayingAnim(int id)
        {
            if (id < 0 || id >= m_effList.Length)
            {
                return false;
            }

            return isPlaying(m_effList[id]);
        }
    }
}
