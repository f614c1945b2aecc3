using UnityEngine;

namespace MainGame
{
    public class GameGroundEntryEffect : MainGameBase
    {
        private const int kBufNum = 4;

        private GameObject[] m_effList = new GameObject[kBufNum+1];

        /// <summary>
        /// One tint per EStageType in enum order; only the fourth entry differs from plain white.
        /// </summary>
        private static readonly Color[] kColorTbl = {
            Common.Utility.ConvertColor(0xff, 0xff, 0xff),
            Common.Utility.ConvertColor(0xff, 0xff, 0xff),
            Common.Utility.ConvertColor(0xff, 0xff, 0xff),
            Common.Utility.ConvertColor(0xff, 0xee, 0xff),
        };
                        
        protected override bool myInit()
        {
            GameObject resRoot = m_parentDirector.GetUIMainGame().GetRootObj( UIMainGame.eRootType.Ryuki);
            if (resRoot == null)
            {
                return false;
            }
            
            // Tinting the template first lets Instantiate copy the colour into every clone.
            setStageColor(resRoot);

            m_effList[0] = resRoot;
            for (int i = 1; i <= kBufNum; i++)
            {
                GameObject newObj = MonoBehaviour.Instantiate(resRoot) as GameObject;
                newObj.transform.parent = resRoot.transform.parent;
                newObj.transform.localPosition = resRoot.transform.localPosition;
                newObj.transform.localScale = Vector3.one;
                newObj.name = resRoot.name + "_" + (i + 1);

                m_effList[i] = newObj;
            }

            return true;
        }

        protected override void myStart()
        {
            this.visible = false;
        }

        protected override void myUpdate()
        {
            // Returns finished slots to the pool; PlayAnim treats an inactive object as free.
            foreach( GameObject eff in m_effList)
            {
                if (eff.animation.isPlaying == false)
                {
                    eff.SetActiveRecursively(false);
                }
            }
        }

        protected override void myDestroy()
        {
        }

        protected override void setVisible(bool visible)
        {
            foreach (GameObject eff in m_effList)
            {
                eff.SetActiveRecursively(visible);
            }
        }



        private void setStageColor(GameObject go)
        {
            EStageType type = SystemManager.GetCoreGameManager().GetSelectStage();
            Color col = kColorTbl[(int)type];

            // Activated briefly because GetComponentsInChildren skips inactive objects by default;
            // hidden again after tinting.
            go.SetActiveRecursively(true);
            UISprite[] sprTbl = go.GetComponentsInChildren<UISprite>();
            foreach (UISprite spr in sprTbl)
            {
                spr.color = col;
            }

            go.SetActiveRecursively(false);
        }

        public int PlayAnim( Vector3 pos)
        {
            int id = 0;

            foreach (GameObject eff in m_effList)
            {
                if (eff.active == false)
                {
                    Vector3 localPos = eff.transform.localPosition;
                    // Takes x and y from pos but keeps the slot's own local z.
                    eff.transform.localPosition = new Vector3( pos.x, pos.y, localPos.z);
                    eff.SetActiveRecursively(true);
                    eff.animation.Play();

                    // The id is the slot's position in m_effList, from 0 to kBufNum. For example,
                    // with slots 0 and 1 still playing, the next call returns 2.
                    return id;
                }

                id++;
            }

            return -1;
        }

        /// <summary>
        /// Out-of-range ids, including -1 from a failed PlayAnim, report false instead of indexing.
        /// A freed slot's id can be handed out again by a later PlayAnim.
        /// </summary>
        public bool IsPlayingAnim(int id)
        {
            if (id < 0 || id >= m_effList.Length)
            {
                return false;
            }

            return m_effList[id].animation.isPlaying;
        }
    }
}
