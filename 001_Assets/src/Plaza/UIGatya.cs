/*
 * Finds the gacha UI's root object in the loaded scene, caches each part listed in eRootType along
 * with its starting local position, hides the UI, and fills one label from the plaza message data.
 * Load starts the scene and message loads, and Init must run only once the root object exists,
 * because Init returns false when it cannot be found. Callers then reach parts through GetRootObj,
 * SetVisible and GetInitLocalPos.
 */
using UnityEngine;

using Common;

namespace Shop
{
	public class UIGatya
	{
		// UI Buttonの種類
		public enum eRootType
		{
			BG = 0,
			Comp,
			Gatya,
			GatyaName,
			PosArrow,
			Capsule,
			RootBG,
			RootMain,
			RootCapsule,
			Max
		}

		// メンバ変数
		public GameObject m_root = null;				// 最上位のオブジェクト
		/// <summary>
		/// Indexed by (int)eRootType; an entry is null when its path was not found.
		/// </summary>
		public GameObject[] m_aryGameObj = null;
		public Vector3[] m_aryInitLocalPos = null;		// 初期座標

		// メソッド

		public UIGatya()
		{

		}

		public void Load()
		{
			Application.LoadLevelAdditiveAsync(UISceneName.kGatya);
			SystemManager.GetMessageManager().Load(EResourceMessage.PLAZA);

		}

		public bool Init()
		{
			// おおもとのオブジェクトをFind 必要なオブジェクトを吊るしてが下さい
			m_root = GameObject.Find("UI gacya");
			if(m_root == null)
			{
				Debug.Log("UI gacya = NULL !!");
				return false;
			}

			// get all game object 
			// 構成要素はeRootTypeの順番通りにいれて下さい
			m_aryGameObj = new GameObject[(int)eRootType.Max];
			// Entry n of aryRootPath must be the path for eRootType value n.
			m_aryInitLocalPos = new Vector3[(int)eRootType.Max];
			string[] aryRootPath = new string[]{
				"00_camera/Anchor/Panel/bg",		// BG
				"07_camera/Anchor/Panel/comp",	// Comp
				"07_camera/Anchor/Panel/gacya",	// Gatya
				"07_camera/Anchor/Panel/gacya_name",	// GatyaName
				"07_camera/Anchor/Panel/page_1",		// 矢印
				"15_camera/Anchor/Panel/cap",	// Capsule
				"00_camera",
				"07_camera",
				"15_camera",
			};


			for(int i = 0; i < (int)eRootType.Max; i++)
			{
				m_aryGameObj[i] = Utility.FindChild(m_root, aryRootPath[i]);
				// A part that is not found keeps a null object and a zero initial position.
				if(m_aryGameObj[i] != null)
				{
					m_aryInitLocalPos[i] = m_aryGameObj[i].transform.localPosition;
				}
			}
			SetActiveRecursively(false);	// 最初は描画なし
			
			// local
			localization();

			return true;

		}

		/// <summary>
		/// Returns null for out-of-range types.
		/// </summary>
		public GameObject GetRootObj(eRootType rootType)
		{
			// エラーチェック	0未満 or Max以上だとreturn
			if((int)rootType < 0 || (int)rootType >= (int)eRootType.Max)
			{
				return null;
			}
			
			return m_aryGameObj[(int)rootType];
		}

		public void SetVisible(eRootType rootType, bool visible)
		{
			// エラーチェック	0未満 or Max以上だとreturn
			if((int)rootType < 0 || (int)rootType >= (int)eRootType.Max)
			{
				return;
			}
			
			m_aryGameObj[(int)rootType].SetActiveRecursively(visible);
			
		}

		/// <summary>
		/// Returns Vector3.zero both for out-of-range types and for parts that were not found.
		/// </summary>
		public Vector3 GetInitLocalPos(eRootType rootType)
		{
			// エラーチェック	0未満 or Max以上だとreturn
			if((int)rootType < 0 || (int)rootType >= (int)eRootType.Max)
			{
				return Vector3.zero;
			}
			
			return m_aryInitLocalPos[(int)rootType];
		}		
		
		public void SetActiveRecursively(bool active)
		{
			m_root.SetActiveRecursively(active);
		}
		
		
		// member methods -----------------------
		// local
		private void localization()
		{
			// Each label is skipped silently if its object or UILabel component is missing.
			Message localMsg = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);
			UILabel uiLabel;
			GameObject obj;

			// コンプリート
			LocalizeLabelData[] locData = new LocalizeLabelData[]{ 
				new LocalizeLabelData("07_camera/Anchor/Panel/comp/txt_comp",(int)plazaMessage.ELabels.GATYA_COMP_TITLE),
			};

			foreach(LocalizeLabelData data in locData)
			{
				obj = Utility.FindChild(m_root, data.objPath);
				if(obj != null)
				{
					uiLabel = obj.GetComponent<UILabel>();
					if(uiLabel != null)
					{
						uiLabel.text = localMsg.GetString(data.msgNo);
					}
				}
			}
		}
	}
	
}	//namespace
