/*
 * Holds references to a tutorial scene's UI objects. Load starts the additive scene load, and Init
 * must run once that scene is present to find the root and its children by path and hide them. The
 * accessors then look the children up by eRootType.
 */
using UnityEngine;
using Common;

namespace Tutorial
{
	public class UITutorialPlaza
	{
		public enum eRootType
		{
			HowToPanel = 0,//遊び方.
			ParentHowToPanel,
			
			Max,
		}
		
		public GameObject m_root = null;
		public GameObject[] m_aryGameObj = null;
		
		public UITutorialPlaza()
		{}

		public void Load()
		{
			Application.LoadLevelAdditiveAsync(UISceneName.kTutoPlaza);
		}

		public bool Init()
		{
			m_root = GameObject.Find("UI_tuto_change");
			if(m_root == null)
			{
				Debug.Log("UI_tuto_change = NULL !!");
				return false;
			}

			m_aryGameObj = new GameObject[(int)eRootType.Max];
			// Paths are indexed by eRootType, so their order must match the enum, and each must
			// exist under the root because the result is used at once.
			string[] names = {
				 "21_camera/Anchor/Panel/tuto"
				,"21_camera"
			};
			
			for(int i = 0; i < (int)eRootType.Max; i++)
			{
				m_aryGameObj[i] = Utility.FindChild(m_root, names[i]);
				m_aryGameObj[i].SetActiveRecursively(false);

			}

			return true;
		}

		public GameObject GetRootObj(eRootType rootType)
		{
			if(rootType < eRootType.HowToPanel || rootType >= eRootType.Max)
			{
				return null;
			}
			
			return m_aryGameObj[(int)rootType];
		}

		public void SetVisible(eRootType rootType,bool visible)
		{
			if(rootType < eRootType.HowToPanel || rootType >= eRootType.Max)
			{
				return;
			}
			
			m_aryGameObj[(int)rootType].SetActiveRecursively(visible);
		}


	}
}
