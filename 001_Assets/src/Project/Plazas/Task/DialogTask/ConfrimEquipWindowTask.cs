/*
 * Shows an equip confirmation with a message and an ItemPanel preview of a clothing or accessory
 * item. start fills the message label on the ChangeWindow root and builds the ItemPanel from
 * parameter data. The panel sits beside the window rather than inside it, so during the Show and
 * Close tweens lateUpdate copies the window's position and scale onto it. Yes, No and back all
 * close the dialog; only the sound differs. Show, Main, Close and CloseWait run as a queued step
 * machine, and the task ends in CloseWait.
 */
using UnityEngine;
using Common;

public class ConfrimEquipWindowTask : SubWindowBaseTask {

	private enum eLabel
	{
		StgType_Level	= 0,	// ステージ種類.レベル.
		GetScore,				// 獲得スコア.
		GetScoreTitle,			// 獲得スコア.タイトル.
		PocketMoney,			// ポケットマネー.おじまち.

		Max,
	}

	// ボタンパーツ
	private enum eParts
	{
		BG	= 0,
		ButtonRoot,
		ItemPanelPos,
		Max
	}

	// 状態管理
	private enum eStep
	{
		None	= 0,
		Show,
		Main,
		Close,
		CloseWait
	};

	private GameObject m_root = null;
	private GameObject[] m_aryParts = null;

	private eStep m_nowStep = eStep.None;
	private eStep m_nextStep = eStep.None;

	private UICommonManager m_uiCommon = null;
	private UICommonButtonCallback m_callbackButton = null;

	private string m_msg = null;
	private UITweener m_windowAnim = null;
	private ItemPanel m_itemPanel;
	private ItemData m_displayItemDt;

	//--------------------------------------------------------------

	public ConfrimEquipWindowTask( ItemData itemDt, string msg )
	{
		m_displayItemDt = itemDt;
		m_msg = msg;
		m_nowStep = eStep.None;	
		m_nextStep = eStep.None;
	}
	private GameObject getParts( eParts type ) { return m_aryParts[ (int)type ]; }

	protected override void start()
	{
		m_uiCommon = CoreGameManager.GetInstance().GetUICommonManager();
		m_callbackButton = CoreGameManager.GetInstance().GetUICommonButtonCallback();

		m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.ChangeWindow);

		// パーツ部分.
		{ 
			// The entries must match eParts order: BG, ButtonRoot, ItemPanelPos.
			string[] pathTbl =
			{
				"win_1", // 中身最小.
				"button_yesno",  // ボタン.
				"pos",	// ポス.
			};
						
			m_aryParts = new GameObject[(int)eParts.Max];
			for( int i = 0; i < m_aryParts.Length; ++ i )
			{
				m_aryParts[ i ] = Utility.Find( m_root, pathTbl[ i ] );
			}
		}
		// アニメ制御.
		m_windowAnim = m_root.GetComponent< UITweener >();

		GameObject obj = Utility.FindChild( getParts(eParts.BG), "txt_mees" );
		// Both the child and its label are checked, so a missing label leaves the message unset
		// instead of failing.
		if( obj != null )
		{
			UILabel label = obj.GetComponent<UILabel>();
			if( label != null )
			{
				label.text = m_msg;
			}
		}

		// アイテムパネル作成.
		GameObject rootObj = m_uiCommon.GetRootObj(UICommonManager.eRootType.ItemPanel);
		m_itemPanel = new ItemPanel();
		m_itemPanel.Init( rootObj );
		PlazaParamManager paramManager = PlazaDirector.GetParamManager();
		// Without a param manager, the panel is still created and placed, but no name, rarity or
		// picture is set.
		if( paramManager != null )
		{
			int id = m_displayItemDt.id;
			EItemCategory category = m_displayItemDt.category;
			
			// These defaults remain for a category other than Huku or Acce.
			int rarity = 1;	// デフォルトレア度.
			uint picId = 0;	// デフォルト.
			switch( category )
			{ 
				case EItemCategory.Huku:
				{ 
					ParamHuku paramHuku = paramManager.getParamHuku(id);
					rarity = paramHuku.rarity;
					picId = (uint)paramHuku.picID;
					break;
				}
				case EItemCategory.Acce:
				{ 
					ParamAcce paramAcce = paramManager.getParamAcce(id);
					rarity = paramAcce.rarity;
					picId = (uint)paramAcce.picID;
					break;
				}
			}
			string itemName = CoreGameManager.GetItemName( category, id );

			m_itemPanel.SetItemName(itemName);
			m_itemPanel.SetRarity(rarity);
			m_itemPanel.SetNewMark(m_displayItemDt.visibleNew);
			// この後に、アニメテクスチャが決まるのでsetupはItemPanelの外で行う.

			ParamIcon paramIcon = paramManager.getParamIcon( id, category );
			// The picture is set last, because it depends on the picID found in the category
			// switch.
			m_itemPanel.SetItemPicture( category, picId, paramIcon );
		}
		// The panel is parented next to the ItemPanel root, outside the window, which is why its
		// transform is synced by hand.
		m_itemPanel.SetParent( rootObj.transform.parent );

		// 位置更新 & 可視状態設定.
		updatePanelTransform();
		// The panel is positioned now but hidden until the Show step.
		m_itemPanel.visible = false;

		m_root.SetActiveRecursively( false );
	}

	protected override void update()
	{
		switch( m_nowStep )
		{
			case eStep.Show:
			{
				if( IsShowCloseFinish() == true )
				{
					m_nextStep = eStep.Main;
				}
				break;
			}
			case eStep.Main:
			{
				if( SystemManager.GetInputManager().IsTrigger( EInputCode.ANDROID_BACK ) == true )
				{
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 ); 
					Close();
					// Returning here skips the transition block and the panel update, so the Close
					// step starts on the next update.
					return;
				}

				switch( m_callbackButton.GetPushFlg() )
				{
					case UICommonButtonCallback.ePush.Yes:
					{
						// Yes plays a different sound from No; both simply close.
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_023 ); 
						Close();
						break;
					}
					case UICommonButtonCallback.ePush.No:
					{
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 ); 
						Close();
						break;
					}
				}
				break;
			}
			case eStep.Close:
			{
				if( IsShowCloseFinish() == true )
				{
					m_nextStep = eStep.CloseWait;
				}
				break;
			}
			case eStep.CloseWait:
			{
				SetEnd();
				break;
			}
		}

		// 状態遷移.
		if( m_nextStep != eStep.None )
		{
			changeStep( m_nextStep );
			m_nextStep = eStep.None;
		}

		// The panel is updated every frame except the one on which back was pressed.
		m_itemPanel.Update();
	}

	protected override void lateUpdate()
	{
		// ウィンドウのアニメ関係部分でズレが起きるのでここで補正.
		switch( m_nowStep )
		{
			case eStep.Show:
			{
				updatePanelTransform();
				break;
			}
			case eStep.Close:
			{
				updatePanelTransform();
				break;
			}
		}
	}

	protected override void destroy()
	{
		// The panel was created by this task, so it is released here.
		m_itemPanel.Destroy();
	}

	//--------------------------------------------------------------
	// 状態変更.
	private void changeStep( eStep next )
	{
		switch( next )
		{ 
			case eStep.Show:
			{ 
				m_root.SetActiveRecursively( true );
				m_itemPanel.visible = true;
				// Scale starts at zero so the panel grows with the window as lateUpdate copies the
				// tween's scale.
				m_itemPanel.localScale = Vector3.zero;
				m_windowAnim.Play( true );
				break;
			}
			case eStep.Main:
			{ 
				break;
			}
			case eStep.Close:
			{ 
				m_windowAnim.Play( false );
				break;
			}
			case eStep.CloseWait:
			{ 
				// The panel is hidden before the root is turned off, because it is not under the
				// root.
				m_itemPanel.visible = false;
				m_root.SetActiveRecursively( false );
				break;
			}
		}
		m_nowStep = next;
	}
	
	private void updatePanelTransform()
	{
		// UIWindow内部でも Transformを補正する式をウィンドウにかけているが、
		// アイテムパネルアイコンはUISpriteのマテリアルとしてAnimTextureChangerでくっつけているので位置がずれる為
		// 自分でも代用ずれを補正する.
		m_itemPanel.localPos = getParts(eParts.ItemPanelPos).transform.localPosition;
		// Copies the scale from the tween's object, so the panel matches the window's open or
		// close animation.
		m_itemPanel.localScale = m_windowAnim.transform.localScale;
	}

	public override void Show()
	{
		m_nextStep = eStep.Show;
	}
	public override void Close()
	{
		m_nextStep = eStep.Close;
	}
	public override bool IsShow()
	{
		return ( m_nowStep == eStep.Main );
	}
	public override bool IsShowCloseFinish()
	{
		// There is no null check here, so start must have run before this is called.
		return ( m_windowAnim.enabled == false );
	}
}
