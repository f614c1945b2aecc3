/*
 * Builds the customize screen UI. Load starts an additive async load of the UI scene and loads the
 * plaza message bundle. Init runs once the scene's objects exist: it finds the "UI change" root,
 * caches the grouped child objects and their starting local positions by eRootType, deactivates
 * the whole tree and fills localized label text. Callers then show groups with SetVisible or the
 * whole UI with SetActiveRecursively.
 */
using UnityEngine;

namespace Customize
{
	public class UICustomize
	{
		public enum eRootType{
			BG,
			UsakoreName,
			NameChange,
			ChangeItemList,
			PosArrowA,
			PosArrowB,
			UsakoreInfo,
			Tab,
			SortMenu,
			RootMain,

			Max,
		}

		public GameObject		m_root = null;
		public GameObject[]		m_aryGameObj;
		/// <summary>
		/// Captured once in Init; GetInitLocalPos returns these starting positions.
		/// </summary>
		public Vector3[]		m_aryInitLocalPos;


		/// <summary>
		/// UIアセットバンドルをロード
		/// </summary>
		public void Load()
		{
			// UI バンドルのロード
			Application.LoadLevelAdditiveAsync( UISceneName.kChange );

			// プレイス用 メッセージバンドルの読み込み
			SystemManager.GetMessageManager().Load( EResourceMessage.PLAZA );
		}

		public bool Init()
		{
			// ヒエラルキーに出現したっぽいやつを登録する
			m_root = GameObject.Find( "UI change" );
			// Init returns false when the additively loaded scene has not produced the root yet.
			if( m_root == null )
			{
				Debug.Log( "UI change = NULL !!" );
				return false;
			}

			//------------------------------------
			// グループでactive状態管理を行う項目登録
			//------------------------------------
			m_aryGameObj = new GameObject[(int)eRootType.Max];
			// This array runs parallel to m_aryGameObj and shares its eRootType indices.
			m_aryInitLocalPos = new Vector3[(int)eRootType.Max];
			
			string[] aryName = new string[(int)eRootType.Max]
			{
				"00_camera/Anchor/Panel/bg",
				
				"00_camera/Anchor/Panel/name",
				
				"07_camera/Anchor/Panel/buttom_name",
				"07_camera/Anchor/Panel/buttom_waku_1",
				
				"07_camera/Anchor/Panel/page_1",
				"07_camera/Anchor/Panel/page_2",
				"07_camera/Anchor/Panel/usakore_info",
				"07_camera/Anchor/Panel/tab",
				
				"08_camera/Anchor/Panel/pull",
				
				"07_camera",

			};

			for( int i = 0; i < (int)eRootType.Max; ++i )
			{
				m_aryGameObj[i] = Common.Utility.FindChild( m_root, aryName[i] );
				// A missing child leaves a null object and a zero position in its slot.
				if( m_aryGameObj[i] != null )
				{
					m_aryInitLocalPos[i] = m_aryGameObj[i].transform.localPosition;
				}
			}

			//------------------------------------
			// 非アクティブ状態にしておく
			//------------------------------------
			SetActiveRecursively( false );

			// ラベルの多言語対応
			localization();

			return true;
		}

		public GameObject GetRootObj( eRootType rootType )
		{
			// Out-of-range values, such as ints cast to the enum, return null here;
			// GetInitLocalPos returns zero and SetVisible does nothing.
			if( rootType < eRootType.BG || rootType >= eRootType.Max )
			{
				return null;
			}

			return m_aryGameObj[(int)rootType];
		}

		public Vector3 GetInitLocalPos( eRootType rootType )
		{
			if( rootType < eRootType.BG || rootType >= eRootType.Max )
			{
				return Vector3.zero;
			}

			return m_aryInitLocalPos[(int)rootType];
		}

		public void SetVisible( eRootType rootType, bool visible )
		{
			if( rootType < eRootType.BG || rootType >= eRootType.Max )
			{
				return;
			}

			m_aryGameObj[(int)rootType].SetActiveRecursively( visible );
		}

		public void SetActiveRecursively( bool active )
		{
			m_root.SetActiveRecursively( active );
		}

		/// <summary>
		/// 多言語対応
		/// </summary>
		private void localization()
		{
			// Reads the PLAZA message bundle requested in Load.
			Message msg = SystemManager.GetMessageManager().GetData ( EResourceMessage.PLAZA );

			UILabel label;
			GameObject obj;

			// Pairs of object path and message number; to localize another label, add an entry.
			// Missing objects or labels are skipped.
			LocalizeLabelData[] data =  {
				new LocalizeLabelData( "07_camera/Anchor/Panel/buttom_name/1/name_txt", (int)plazaMessage.ELabels.NAME_CHNAGE ),
			};

			foreach( LocalizeLabelData labelData in data )
			{
				obj = Common.Utility.FindChild( m_root, labelData.objPath );
				if( obj != null )
				{
					label = obj.GetComponent< UILabel >();
					if( label != null )
					{
						label.text = msg.GetString( labelData.msgNo );
					}
				}
			}
		}
	}
}
