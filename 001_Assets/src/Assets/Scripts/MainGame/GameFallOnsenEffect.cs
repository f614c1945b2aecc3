using UnityEngine;

namespace MainGame
{
    public class GameFallOnsenEffect : MainGameBase
    {
        private const int kBufNum = 4;

        /// <summary>
        /// Slot 0 is the scene's original object; slots 1 to kBufNum hold clones.
        /// </summary>
        private GameObject[] m_shibukiList = new GameObject[kBufNum + 1];

        private GameObject m_resRoot = null;

        /// <summary>
        /// Indexed by the selected EStageType cast to int, one colour per stage.
        /// </summary>
        private static readonly Color[] kColorTbl = {
            Common.Utility.ConvertColor(0x88, 0xdd, 0xdd),
            Common.Utility.ConvertColor(0xdd, 0xee, 0x77),
            Common.Utility.ConvertColor(0x77, 0xdd, 0x99),
            Common.Utility.ConvertColor(0xff, 0xaa, 0x99),
        };

        protected override bool myInit()
        {
            m_resRoot = m_parentDirector.GetUIMainGame().GetRootObj(UIMainGame.eRootType.Shibuki);
            if (m_resRoot == null)
            {
                return false;
            }

            // Tinted before cloning, so the clones copied by Instantiate already carry the stage
            // colour.
            setStageColor(m_resRoot);

            m_shibukiList[0] = m_resRoot;
            for (int i = 1; i <= kBufNum; i++)
            {
                GameObject newObj = MonoBehaviour.Instantiate(m_resRoot) as GameObject;
                newObj.transform.parent = m_resRoot.transform.parent;
                newObj.transform.localPosition = m_resRoot.transform.localPosition;
                newObj.transform.localScale = Vector3.one;
                // Clones get the suffixes _2 to _5, with the original counting as the first.
                newObj.name = m_resRoot.name + "_" +  (i+1);

                m_shibukiList[i] = newObj;
            }

            return true;
        }

        protected override void myStart()
        {
            this.visible = false;
        }

        protected override void myUpdate()
        {
            for (int i = 0; i < kBufNum + 1; i++)
            {
                // A finished or never-started animation frees its slot by deactivating it;
                // PlayAnim treats inactive objects as free.
                if (m_shibukiList[i].animation.isPlaying == false)
                {
                    m_shibukiList[i].SetActiveRecursively(false);
                }
            }
        }

        protected override void myDestroy()
        {
        }

        protected override void setVisible(bool visible)
        {
            for (int i = 0; i < kBufNum + 1; i++)
            {
                m_shibukiList[i].SetActiveRecursively(visible);
            }
        }

        private void setStageColor(GameObject go)
        {
            EStageType type = SystemManager.GetCoreGameManager().GetSelectStage();
            Color col = kColorTbl[(int)type];

            // GetComponentsInChildren without arguments skips inactive children. The object is
            // activated just long enough to collect and tint every sprite, then hidden again.
            go.SetActiveRecursively(true);
            UISprite[] sprTbl = go.GetComponentsInChildren<UISprite>();
            foreach(UISprite spr in sprTbl)
            {
                spr.color = col;
            }

            go.SetActiveRecursively(false);
        }

        public void PlayAnim( float posX)
        {
            for (int i = 0; i < kBufNum + 1; i++)
            {
                // The first free slot wins, and only x changes while y and z stay as set. Example:
                // PlayAnim(120) with slots 0 and 1 busy moves slot 2 to x=120 and plays it.
                if (m_shibukiList[i].active == false)
                {
                    Vector3 pos = m_shibukiList[i].transform.localPosition;
                    m_shibukiList[i].transform.localPosition = new Vector3( posX, pos.y, pos.z);
                    m_shibukiList[i].SetActiveRecursively( true);
                    m_shibukiList[i].animation.Play();
                    break;
                }
            }
        }
    }
}
