using UnityEngine;

namespace MainGame
{
    public class GameBG : MainGameBase
    {
        private enum eSprite : int
        {
            BG = 0,
            BG_Front_Bottom,

            Max,
        };

        /// <summary>
        /// Indexed by EStageType cast to int, so the order must match that enum: STG_01 finds "UI
        /// stage1", and so on.
        /// </summary>
        private static readonly string[] kStageRootNameTbl = {
            "UI stage1", "UI stage2", "UI stage3", "UI stage4",
        };

        private GameObject m_root = null;

        private UISprite[] m_arySprite = null;

        private EffectObj m_effectSteam = null;
        private EffectObj m_effectSnow = null;
        /// <summary>
        /// Id returned by CreateEffectCamera; myDestroy passes it back to ReleaseEffectCamera.
        /// </summary>
        private int m_effCamID = 0;

        private EStageType m_selectStgType = EStageType.STG_01;

        public GameBG(EStageType selStgType)
        {
            m_selectStgType = selStgType;

            m_arySprite = new UISprite[(int)eSprite.Max];
            m_effectSnow = null;
        }

        private UISprite getSprite(eSprite type)
        {
            return m_arySprite[(int)type];
        }

        protected override bool myInit()
        {
            // GameObject.Find returns only active objects, so the stage root must be active in the
            // scene at init or init fails.
            m_root = GameObject.Find(kStageRootNameTbl[(int)m_selectStgType]);
            if (m_root == null)
            {
                return false;
            }

            // Order matches eSprite: BG comes from the "00_camera" panel and BG_Front_Bottom from
            // the "04_camera" panel.
            string[] pathTbl = {
                "00_camera/Anchor/Panel/stage_bg", 
                "04_camera/Anchor/Panel/stage_front"
            };
            for (int i = 0; i < (int)eSprite.Max; i++)
            {
                m_arySprite[i] = Common.Utility.FindChild(m_root, pathTbl[i]).GetComponent<UISprite>();
            }

            EffectManager efM = SystemManager.GetCoreGameManager().GetEffectManager();
            // The camera is created before the effects that use the same layer, BG_Effect_06. Its
            // id is kept for release.
            m_effCamID = efM.CreateEffectCamera( EObjectLayer.BG_Effect_06);
            m_effectSteam = efM.CreateEffectObj( EEffectType.Yuge, EObjectLayer.BG_Effect_06);
            // Steam sits one unit below its parent's origin on y.
            m_effectSteam.transform.localPosition = new Vector3( 0.0f, -1.0f, 0.0f);

            switch (m_selectStgType)
            {
                case EStageType.STG_01:
                    break;
                case EStageType.STG_02:
                    break;
                case EStageType.STG_03:
                    // Only STG_03 gets snow. On every other stage m_effectSnow stays null, which
                    // is why each later use checks it.
                    m_effectSnow = efM.CreateEffectObj(
                        EEffectType.Snow, 
                        EObjectLayer.BG_Effect_06);
                    break;
                case EStageType.STG_04:
                    break;
            }

            return true;
        }

        protected override void myStart()
        {
            // Steam is created on every stage, so it is started without a null check.
            m_effectSteam.Play( true);

            switch (m_selectStgType)
            {
                case EStageType.STG_01:
                    break;
                case EStageType.STG_02:
                    break;
                case EStageType.STG_03:
                    m_effectSnow.Play( true);
                    break;
                case EStageType.STG_04:
                    break;
            }
        }

        protected override void myUpdate()
        {
        }

        protected override void myDestroy()
        {
            // Undoes everything myInit created: the effect camera by its id, then each effect
            // object. Both fields are then cleared.
            SystemManager.GetCoreGameManager().GetEffectManager().ReleaseEffectCamera(m_effCamID);

            m_effectSteam.Destroy();
            m_effectSteam = null;

            if( m_effectSnow != null)
            {
                m_effectSnow.Destroy();
                m_effectSnow = null;
            }
        }

        protected override void setVisible(bool visible)
        {
            // The effects are played or stopped separately, in step with the root's visibility.
            m_root.SetActiveRecursively(visible);

            if (visible)
            {
                m_effectSteam.Play();
                if (m_effectSnow != null)
                {
                    m_effectSnow.Play();
                }
            }
            else
            {
                m_effectSteam.Stop();
                if (m_effectSnow != null)
                {
                    m_effectSnow.Stop();
                }
            }
        }
    }
}
