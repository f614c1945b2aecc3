/*
 * Runs a dress-up sub-window as a phase machine: myUpdate dispatches on m_nowPhase each frame, and
 * changePhase opens the window or keyboard for the phase entered and turns touch on or off.
 * Pushing an icon sets m_tryItemData and requests ConfirmEquipWindow; Yes equips directly or
 * through ConfirmTakeCostume, may queue exp for ExpUpWindow, and a level gain leads on to
 * PresentWindow before returning to Main. Phase requests go into m_nextPhase and are applied only
 * at the end of myUpdate, so the new phase is handled from the next frame. setMsg drives the show
 * and close lifecycle, and m_selMyUsaID is the selection that every equip, rename and remove acts
 * on.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Customize
{
	/// <summary>
	/// Sub-window task that owns the customize UI objects, two arrow tasks, two sub-window object
	/// tasks, one effect camera and one effect object, and at most one modal window at a time in
	/// m_subWindow or m_presentWindow.
	/// </summary>
	public class CustomizeWindowTask : PlazaSubWindowTask
	{
		/// <summary>
		/// Indexes m_aryAnimObj; Max sizes the array.
		/// </summary>
		private enum eAnimObj
		{
			BG,
			
			Max
		}
		
		/// <summary>
		/// Indexes m_aryCommonObj and m_aryOffset; the order must match the aryType array built in
		/// myStart.
		/// </summary>
		private enum eCommonObj
		{
			BuyButtonList,
			
			Max
		}
	
		private enum eObj
		{
			Midashi,
			
			Max
		}
	
		/// <summary>
		/// None means "no pending change" in m_nextPhase and "not yet chosen" in m_pushAfterPhase.
		/// </summary>
		private enum ePhase
		{
			None,
			Main,
			ConfirmEquipWindow,
			ConfirmTakeCostume,
			ConfirmRemoveWindow,
			ExpUpWindow,
			PresentWindow,
			NameInput,
			TutoWait,
			TutoMain,
		}
	
		private CoreGameManager					m_coreMgr;
	
		private UICustomize						m_uiCustomize;
		private UIChangeButtonCallback			m_customizeBtn;
		
		/// <summary>
		/// m_nowPhase is what myUpdate dispatches on, m_nextPhase a request applied at the end of
		/// the frame, and m_pushAfterPhase the destination chosen while a confirm window is still
		/// closing.
		/// </summary>
		private ePhase							m_nowPhase;
		private ePhase							m_nextPhase;
		private ePhase							m_pushAfterPhase;
	
		private CustomizeObjUsakoreInfo			m_usaInfo;
		private CustomizeObjTabBase				m_tab;
		private UICommonObjPageArrow			m_commonArrow;
		private UICommonObjPageArrow			m_commonArrowPage;
	
		private SubWindowBaseTask				m_subWindow;
		private LvUpPresentWindowTask			m_presentWindow;
		/// <summary>
		/// Reward item shown by the level-up window; stays null when the reward is not a Huku or
		/// Acce item.
		/// </summary>
		private ItemData						m_presentShowItemData;
		/// <summary>
		/// Set when AddExp reports a level gain; read and cleared when the exp window ends.
		/// </summary>
		private bool							m_showPresentWindow;
	
		/// <summary>
		/// Level table row kept from opening the present window until it closes, so the reward can
		/// be applied to the tab then.
		/// </summary>
		private ParamLevelTbl					m_lvupData;
		private Vector3[]						m_aryOffset;
		private GameObject[]					m_aryCommonObj;
		/// <summary>
		/// Item last pushed in the icon list; the confirm, take and exp steps all read it.
		/// </summary>
		private ItemData						m_tryItemData;
		/// <summary>
		/// Free copies counted when the equip confirm opens; above zero equips directly, zero leads
		/// to the take-costume confirm.
		/// </summary>
		private int								m_canEquipItemNum;
	
		private int								m_selMyUsaID;
		private int								m_myUsaNum;
		/// <summary>
		/// Exp from an equip is queued here and only applied when the ExpUpWindow phase is entered,
		/// which passes m_addExp to AddExp and zeroes it.
		/// </summary>
		private bool							m_updateExp;
		private int								m_addExp;
		
		private int								m_effCamID;
		private EffectObj						m_effObj;
	
		private Animation[]						m_aryAnimObj;
		
		/// <summary>
		/// Fixed once in the constructor, so a language change afterwards does not alter the limit.
		/// </summary>
		private readonly int					m_kMaxNameLen;
		
		private TouchScreenKeyboard				m_Keyboard;
		/// <summary>
		/// Last keyboard text seen, so truncation only runs when the text has changed.
		/// </summary>
		private string							m_OldKeyboardText;
		
		
		public CustomizeWindowTask()
		{
			ELanguage lang = SystemManager.GetLanguage();
			if( lang == ELanguage.JAPANESE )
			{
				m_kMaxNameLen = AppDefine.kMaxNameLen_JP;
			}
			else
			{
				m_kMaxNameLen = AppDefine.kMaxNameLen_US;
			}
		}
	
		private GameObject getCommonObj( eCommonObj type )
		{
			return m_aryCommonObj[ (int)type ];
		}
		
		private Animation getAnim( eAnimObj type )
		{
			return m_aryAnimObj[ (int)type ];
		}
	
		protected override Animation getAnimBG()
		{
			return getAnim( eAnimObj.BG ).animation;
		}
	
		/// <summary>
		/// Order matters: managers and UI roots are cached before the arrays, arrow tasks and
		/// sub-window objects that use them are built, and the selection is read last from the core
		/// manager.
		/// </summary>
		protected override void myStart()
		{
			m_coreMgr = SystemManager.GetCoreGameManager();
			m_uiCustomize = m_director.GetUICustomize();
			
			// コールバックの登録
			GameObject btnCustomizeObj = GameObject.Find( "UIChangeButtonCallback" );
			
			if( btnCustomizeObj == null )
			{
				Debug.LogWarning( "Not Find UIChangeButtonCallback" );
			}
			
			m_customizeBtn = btnCustomizeObj.GetComponent<UIChangeButtonCallback>();
	
			// One entry per eCommonObj value; the loop below reads aryType[i] for every i below
			// Max, so the lengths must match.
			UICommonManager.eRootType[] aryType = new UICommonManager.eRootType[]{
				UICommonManager.eRootType.GacyaPanel,
			};
			
			m_aryCommonObj	= new GameObject[ (int)eCommonObj.Max ];
			m_aryOffset		= new Vector3[ (int)eCommonObj.Max ];
			
			for( int i = 0; i < (int)eCommonObj.Max; i++ )
			{
				m_aryCommonObj[ i ]	= m_uiCommon.GetRootObj( aryType[ i ] );
				m_aryOffset[ i ]	= m_uiCommon.GetInitLocalPos( aryType[ i ] );
			}
			
			m_aryAnimObj	= new Animation[ (int)eAnimObj.Max ];
			m_aryAnimObj[ (int)eAnimObj.BG ]	= m_uiCustomize.GetRootObj( UICustomize.eRootType.BG ).animation;
			
			// Two arrow tasks: m_commonArrow steps between owned Usakore, m_commonArrowPage steps
			// through icon pages.
			m_commonArrow = new UICommonObjPageArrow( UICommonObjPageArrow.eType.Gatya );
			m_commonArrow.SelfInit();
			this.AddTask( m_commonArrow );
	
			m_commonArrowPage = new UICommonObjPageArrow( UICommonObjPageArrow.eType.DressUp );
			m_commonArrowPage.SelfInit();
			this.AddTask( m_commonArrowPage );
	
			m_usaInfo = new CustomizeObjUsakoreInfo();
			AddSubWindowObjTask( m_usaInfo );
			
			m_tab = new CustomizeObjTabBase();
			AddSubWindowObjTask( m_tab );
	
			// 演出用エフェクト生成
			EffectManager effMgr = m_coreMgr.GetEffectManager();
			// The camera ID is kept so myDestroy can release it.
			m_effCamID = effMgr.CreateEffectCamera( EObjectLayer.Effect_12 );
	
			m_effObj = effMgr.CreateEffectObj( EEffectType.Change_1, EObjectLayer.Effect_12 );
	
			// 基礎データ構築
			m_myUsaNum			= m_coreMgr.GetMyUsakoreNum();
			m_selMyUsaID		= m_coreMgr.GetSelectMyUsakoreID();
			m_Keyboard			= null;
	
			m_showPresentWindow	= false;
			m_pushAfterPhase	= ePhase.None;
		}
	
		/// <summary>
		/// Each branch either polls input or waits for its window to report IsEnd, then requests
		/// the next phase.
		/// </summary>
		protected override void myUpdate()
		{			
			switch( m_nowPhase )
			{
				case ePhase.Main:
					updateTouch();
					updateArrowActive();
					updateArrowPageActive();
					
					break;
	
				case ePhase.ConfirmEquipWindow:
					// Yes only chooses where to go; the phase does not change until the window
					// itself reports IsEnd below.
					switch( m_comBtnCallback.GetPushFlg() )
					{
						case UICommonButtonCallback.ePush.Yes:
							m_pushAfterPhase = ePhase.Main;
							
							if( m_tryItemData != null )
							{
								// Exp is granted only when the item is not yet in the NewEnd
								// state; setMyUsakoreItem sets that state through
								// updateItemNewMark, so equipping the same item again gives no
								// exp.
								bool isNewItem = m_coreMgr.IsItemBoxItemStateFromID( GetItemData.eState.NewEnd , m_tryItemData.category , m_tryItemData.id );
								if( m_canEquipItemNum > 0 )
								{
									if( !isNewItem )
									{
										m_addExp		= PlazaDirector.GetParamManager().getParamRarity( m_tryItemData.rarity ).getExp;
										m_updateExp		= true;
										m_pushAfterPhase = ePhase.ExpUpWindow;
									}
									
									setMyUsakoreItem( m_tryItemData );
									
									if( m_director.IsTutorial() )
									{
										m_director.SetTutoStep(ETutoStep.Cstm_AnnoPush_GetItem_Wait);
									}
								}
								else
								{
									// With no free copy left, the take-costume confirmation is
									// shown instead of equipping.
									m_pushAfterPhase = ePhase.ConfirmTakeCostume;
								}
							}
							
							break;
	
						case UICommonButtonCallback.ePush.No:
							m_pushAfterPhase = ePhase.Main;
							break;
					}
					
					if( m_subWindow != null )
					{
						if( m_subWindow.IsEnd() )
						{
							m_subWindow.Destroy();
							m_subWindow = null;
							
							// In the tutorial, a close that did not advance the step to the
							// get-item wait, such as pressing No, overrides the destination and
							// goes back to TutoMain with icon touches re-enabled.
							if( m_director.IsTutorial() && m_director.GetTutoStep() != ETutoStep.Cstm_AnnoPush_GetItem_Wait )
							{
								m_pushAfterPhase = ePhase.TutoMain;
								m_tab.SetIconListTouchEnable( true );
							}
							
							// Fallback for a close with no Yes or No recorded, since the field
							// starts as None in myStart.
							if( m_pushAfterPhase == ePhase.None )
							{
								m_pushAfterPhase = ePhase.Main;
							}
							
							m_nextPhase					= m_pushAfterPhase;
							// Reset so a later confirm that sets nothing still lands on Main.
							m_pushAfterPhase			= ePhase.Main;
						}
					}
					
					break;
	
				// Yes takes the item through the director; on close the phase goes to ExpUpWindow
				// only if exp was queued earlier, else to Main.
				case ePhase.ConfirmTakeCostume:
					switch( m_comBtnCallback.GetPushFlg() )
					{
						case UICommonButtonCallback.ePush.Yes:
							
							SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
							m_subWindow.Close();
							
							if( m_tryItemData != null )
							{
								setMyUsakoreTakeItem( m_tryItemData );
							}
							
							break;
							
						case UICommonButtonCallback.ePush.No:
							
							SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
							m_subWindow.Close();
							
							break;
					}
					
					// Cleared every frame so a Yes or No is acted on once.
					m_comBtnCallback.PushFlgClear();
					
					if( m_subWindow != null )
					{
						if( m_subWindow.IsEnd() )
						{
							m_subWindow.Destroy();
							m_subWindow	= null;
							
							if( m_updateExp )
							{
								m_nextPhase	= ePhase.ExpUpWindow;
							}
							else
							{
								m_nextPhase	= ePhase.Main;
							}
						}
					}
					break;
	
				case ePhase.ConfirmRemoveWindow:
					// Remove buttons act at once while the window stays open; only its close
					// returns to Main.
					switch( m_comBtnCallback.GetPushFlg() )
					{
						case UICommonButtonCallback.ePush.RemoveHuku:
							m_director.RemoveMyUsakoreItem( m_selMyUsaID, EItemCategory.Huku );
							updateEquipItemInfo();
							break;
						case UICommonButtonCallback.ePush.RemoveAcce:
							m_director.RemoveMyUsakoreItem( m_selMyUsaID, EItemCategory.Acce );
							updateEquipItemInfo();
							break;
					}
					
					if( m_subWindow != null )
					{
						if( m_subWindow.IsEnd() )
						{
							m_subWindow.Destroy();
							m_subWindow	= null;
							
							m_nextPhase	= ePhase.Main;
						}
					}
					break;
	
				case ePhase.ExpUpWindow:
					if( m_subWindow != null )
					{
						if( m_subWindow.IsEnd() )
						{
							m_subWindow.Destroy();
							m_subWindow	= null;
							
							if( m_showPresentWindow )
							{
								m_showPresentWindow	= false;
								m_nextPhase	= ePhase.PresentWindow;
							}
							else
							{
								m_nextPhase	= ePhase.Main;
							}
							
						}
					}
					break;
					
				case ePhase.PresentWindow:
					// On close the level reward is applied: a non-negative addItemID adds that
					// item to the tab and refreshes new marks, otherwise a non-negative addMyUsa
					// refreshes the owned count so the arrows can reach the new one.
					if( m_presentWindow.IsEnd() )
					{
						m_presentWindow.Destroy();
						m_presentWindow = null;
						
						if( m_lvupData != null )
						{
							// アイテム
							if( 0 <= m_lvupData.addItemID )
							{
								m_tab.AddNewItem( (EItemCategory)m_lvupData.addCategory , m_lvupData.addItemID );
								m_tab.UpdateTabNewMark();
								
								// Menu-button new mark is cleared once no new item is left in the
								// tab.
								if( !m_tab.NewItemExist() )
								{
									m_director.SetMenuBtnNewMark( PlazaObjMenuButton.eParts.Cutomize , false );
								}
								
								m_tab.RequestUpdateIconList();
	
								updateArrowPageActive();
							}
							else if( 0 <= m_lvupData.addMyUsa )
							{
								m_myUsaNum = m_coreMgr.GetMyUsakoreNum();
							}
						}
						
						m_lvupData	= null;
						
						// The tutorial waits for the next step with the icon list and page arrows
						// shown, instead of returning to Main.
						if( m_director.IsTutorial() )
						{
							m_nextPhase		= ePhase.TutoWait;
							
							m_director.SetTutoStep(ETutoStep.Cstm_Text);
							
							m_tab.SetVisibleIconList( true );
							m_commonArrowPage.visible = true;
							updateArrowPageActive();
						}
						else
						{
							m_nextPhase = ePhase.Main;
						}
					}
					
					break;
				
				case ePhase.NameInput:
					
					updateNameInput();
					break;
				
				case ePhase.TutoWait:
					
					// Waits until the director's tutorial step is moved to the get-item step
					// elsewhere.
					if( m_director.GetTutoStep() == ETutoStep.Cstm_AnnoPush_GetItem )
					{
						m_nextPhase	= ePhase.TutoMain;
					}
					
					break;
				
				case ePhase.TutoMain:
					
					updateTouchIconList();
					
					break;
					
			}
			
			// Requests made during the switch above are applied here, after dispatch, and then
			// cleared.
			if( m_nextPhase != ePhase.None )
			{
				changePhase( m_nextPhase );
				m_nextPhase = ePhase.None;
			}
		}
	
		protected override void updateFinish()
		{
			// The customize button flags are cleared here, after the phase update, rather than
			// inside updateTouch.
			m_customizeBtn.PushFlgClear();
		}
	
		/// <summary>
		/// Sets up the UI for the phase being entered and then records it; None and the tutorial
		/// phases only record it. Modal phases disable sorting, menu buttons and all sub-window
		/// touches.
		/// </summary>
		private void changePhase( ePhase next )
		{
			switch( next )
			{
				case ePhase.Main:
					m_tab.SetVisibleIconList( true );
	
					m_tab.sortEnable = true;
					m_commonArrowPage.visible = true;
					updateArrowPageActive();
	
					m_director.SetMenuBtnTouchFlg(true);
					setButtonTouchFlg(true);
					
					// -1 as the previous ID re-places the selected one without hiding any other.
					changeMyUsakore( m_selMyUsaID , -1 );
					
					break;
	
				case ePhase.ConfirmEquipWindow:
					
					string mainText = SystemManager.GetMessageManager().GetData( EResourceMessage.PLAZA ).GetString((int)plazaMessage.ELabels.CONFRIM_EQUIP);
					
					// The free count is looked up from the item box entry and fills the
					// placeholder in the message, for example 2 free copies gives a text naming 2.
					GetItemData getItemData = m_coreMgr.GetItemBoxItemFromItemID( m_tryItemData.category , m_tryItemData.id );
					
					m_canEquipItemNum = m_director.GetUseFreeItemNum( (EItemCategory)getItemData.category , getItemData.id );
					mainText = string.Format( mainText , m_canEquipItemNum );
					
					m_subWindow = new ConfrimEquipWindowTask( m_tryItemData , mainText );
					m_subWindow.Show();
					this.AddTask( m_subWindow );
					
					m_tab.sortEnable = false;
					m_director.SetMenuBtnTouchFlg(false);
					setButtonTouchFlg(false);
					
					break;
				
				case ePhase.ConfirmTakeCostume:
					
					ConfirmWindowTask.InitData confirmInitData = new ConfirmWindowTask.InitData();
					confirmInitData.mainText = SystemManager.GetMessageManager().GetData( EResourceMessage.PLAZA ).GetString((int)plazaMessage.ELabels.CONFRIM_EQUIP_2);
					confirmInitData.noTitleBar = true;
					
					m_subWindow = new ConfirmWindowTask( confirmInitData );
					m_subWindow.Show();
					this.AddTask( m_subWindow );
					
					m_tab.sortEnable = false;
					m_director.SetMenuBtnTouchFlg(false);
					setButtonTouchFlg(false);
				
					break;
					
				case ePhase.ConfirmRemoveWindow:
					string removeText;
					removeText = SystemManager.GetMessageManager().GetData( EResourceMessage.PLAZA ).GetString((int)plazaMessage.ELabels.CONFRIM_REMOVE);
					
					ConfrimRemoveWindowTask.InitData	initDataCRW = new ConfrimRemoveWindowTask.InitData();
					initDataCRW.mainText = removeText;
					
					m_subWindow = new ConfrimRemoveWindowTask( initDataCRW );
					m_subWindow.Show();
					this.AddTask( m_subWindow );
					
					m_tab.sortEnable		= false;
					m_director.SetMenuBtnTouchFlg(false);
					setButtonTouchFlg(false);
	
					break;
	
				case ePhase.ExpUpWindow:
					// AddExp returns data on the gain; an addLevel of 1 or more flags the present
					// window to follow.
					ExpUpWindowTask.Data prevData	= m_director.AddExp( m_addExp );
					m_addExp						= 0;
					
					if( 0 < prevData.addLevel )
					{
						m_showPresentWindow	= true;
					}
					else
					{
						m_showPresentWindow	= false;
					}
					
					// Rarity defaults to 1 when no item was tried.
					int	equipRarity	= 1;
					
					if( m_tryItemData != null )
					{
						equipRarity	= m_tryItemData.rarity;
					}
					
					m_subWindow = new ExpUpWindowTask( prevData , equipRarity , m_selMyUsaID );
					m_subWindow.Show();
					this.AddTask(m_subWindow);
					
					m_updateExp				= false;
					m_tab.sortEnable		= false;
					
					m_tab.SetVisibleIconList( false );
					m_commonArrowPage.visible = false;
					
					m_director.SetMenuBtnTouchFlg(false);
					setButtonTouchFlg(false);
	
					break;
					
				case ePhase.PresentWindow:
					// The level is read after AddExp ran in the exp phase, so the table row is the
					// one for the new level.
					int					lvNum	= m_coreMgr.GetLevel();
					PlazaParamManager	paramMgr= PlazaDirector.GetParamManager();
					ParamLevelTbl		lvupParam = paramMgr.getParamLevelUp( lvNum );
					LvUpPresentWindowTask.LvUpInitData setInitData = new LvUpPresentWindowTask.LvUpInitData();
					setInitData.title		= SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.LVUP_TITLE);
					setInitData.prmLvTbl	= lvupParam;
					
					m_lvupData				= lvupParam;
					// The bonus is opened on the director as soon as the window is built, before
					// the player closes it.
					m_director.OpenLevelBonus( m_lvupData );
					
					EItemCategory		addCategory;
					m_presentShowItemData	= null;
					if( 0 <= m_lvupData.addItemID )
					{
						addCategory = (EItemCategory)m_lvupData.addCategory;
						
						// BodyColor rewards get no item data; Huku and Acce read their rarity from
						// the param tables, any other category keeps 1.
						if( addCategory != EItemCategory.BodyColor )
						{
							m_presentShowItemData = new ItemData();
							m_presentShowItemData.category	= addCategory;
							m_presentShowItemData.id		= m_lvupData.addItemID;
							m_presentShowItemData.visibleNew= m_coreMgr.NewItemExistItemBox();
							
							int		itemRarity = 1;
							switch( addCategory )
							{
								case EItemCategory.Huku:
									itemRarity	= paramMgr.getParamHuku( m_presentShowItemData.id ).rarity;
									break;
								
								case EItemCategory.Acce:
									itemRarity	= paramMgr.getParamAcce( m_presentShowItemData.id ).rarity;
									break;
								
							}
							
							m_presentShowItemData.rarity = itemRarity;
						}
					}
					
					if( m_presentShowItemData != null )
					{
						setInitData.itemData = m_presentShowItemData;
					}
					
					m_presentWindow = new LvUpPresentWindowTask( setInitData );
					
					m_presentWindow.Show();
					AddTask( m_presentWindow );
					
					break;
				
				// Opens the device keyboard prefilled with the current name; updateNameInput polls
				// it each frame.
				case ePhase.NameInput:
					m_tab.sortEnable = false;
	
					string name = m_coreMgr.GetMyUsakoreName( m_selMyUsaID );
					
					m_Keyboard	= TouchScreenKeyboard.Open( name );
					
					break;
					
				case ePhase.TutoWait:
					break;
					
				case ePhase.TutoMain:
					break;
			}
	
			m_nowPhase = next;
		}
	
		/// <summary>
		/// The selection is written back so the next myStart, which reads it, opens on the same
		/// one; then the effect camera and object are released.
		/// </summary>
		protected override void myDestroy()
		{
			m_coreMgr.SetSelectMyUsakoreID( m_selMyUsaID );
			
			if( m_Keyboard != null )
			{
				m_Keyboard = null;
			}
			
			m_coreMgr.GetEffectManager().ReleaseEffectCamera( m_effCamID );
	
			if( m_effObj != null )
			{
				m_effObj.Destroy();
			}
		}
	
		/// <summary>
		/// Keeps both arrow tasks at the parent position plus their init offsets while the window
		/// moves during show and close.
		/// </summary>
		protected override void showCloseUpdatePos( Vector3 parentLocalPos )
		{
			m_commonArrow.localPos		= parentLocalPos + m_uiCustomize.GetInitLocalPos( UICustomize.eRootType.PosArrowA );
			m_commonArrowPage.localPos	= parentLocalPos + m_uiCustomize.GetInitLocalPos( UICustomize.eRootType.PosArrowB );
		}
	
		/// <summary>
		/// One switch for every touchable part: all sub-window objects and both arrow tasks.
		/// </summary>
		protected override void setButtonTouchFlg( bool yesTouch )
		{
			SetTouchEnableAllSubWindowObj( yesTouch );
			m_commonArrow.SetTouchEnable( yesTouch );
			m_commonArrowPage.SetTouchEnable( yesTouch );
		}
		
		/// <summary>
		/// WillShow lays out the UI untouchable, Showed enters the first phase, WillClose stops the
		/// phase machine, and Closed hides everything and ends the task.
		/// </summary>
		protected override void setMsg( eMsg msg )
		{
			switch( msg )
			{
				case eMsg.WillShow:
					m_uiCustomize.SetActiveRecursively( true );
					
					m_tab.visible = false;
					m_tab.visible = true;
					
					m_usaInfo.visible = true;
	
					m_commonArrow.visible = true;
					m_commonArrowPage.visible = true;
					
					m_director.SetVisibleMoneyPanel( false );
					m_director.SetVisibleLvGauge( false );
					
					setButtonTouchFlg( false );
					// Each show starts on the Huku tab at page 0.
					m_tab.ChangeTab( CustomizeObjTabBase.eTab.Huku );
					m_tab.SetPage( 0 );
					m_tab.UpdateTabNewMark();
					updateTabIconList();
					
					updateMyUsakoreName( m_selMyUsaID );
					
					// Every owned one is put into the wait dress-up action, not only the selected
					// one.
					for( int i = 0 ; i < m_myUsaNum ; i++ )
					{
						m_director.DressUpActMyUsakore( i , PlazaUsakore.eDressUpAct.Wait );
					}
					updateEquipItemInfo();
					
					updateArrowActive();
					updateArrowPageActive();
					
					break;
					
				case eMsg.Showed:
					
					// The tutorial enters TutoWait directly; since entering that phase does
					// nothing, the selected one is placed here by hand.
					if( m_director.IsTutorial() )
					{
						m_director.SetTutoStep(ETutoStep.Cstm_AnnoPush_GetItem);
						changePhase( ePhase.TutoWait );
						
						changeMyUsakore( m_selMyUsaID , -1 );
					}
					else
					{
						changePhase( ePhase.Main );
					}
					
					m_director.DressUpActMyUsakore( m_selMyUsaID , PlazaUsakore.eDressUpAct.Wait );
					break;
					
				case eMsg.WillClose:
					changePhase( ePhase.None );
					break;
					
				case eMsg.Closed:
					m_uiCustomize.SetActiveRecursively( false );
	
					m_commonArrow.visible = false;
					m_commonArrowPage.visible = false;
					break;
			}
			
			// Only Closed ends the task.
			if( msg == eMsg.Closed )
			{
				SetEnd();
			}
		}
	
		// ===========================================================================
		// タッチアップデート
		// ===========================================================================
		private void updateTouch()
		{
			// ハードウェアの戻るボタンをサポート( Androidのみ )
			if(SystemManager.GetInputManager().IsTrigger(EInputCode.ANDROID_BACK))
			{
				// The back button closes at once and returns before any other input of this frame
				// is handled.
				SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
				Close();
				return;
			}
			
			switch( m_comBtnCallback.GetPushFlg() )
			{
				case UICommonButtonCallback.ePush.Back:
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					Close();
					break;
				
				case UICommonButtonCallback.ePush.Next:
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					
					// Next is clamped to the last index, so with 3 owned and index 2 selected it
					// stays at 2.
					int	prevUsakoreID	= m_selMyUsaID;
					m_selMyUsaID++;
					if( m_myUsaNum <= m_selMyUsaID )
					{
						m_selMyUsaID	= m_myUsaNum - 1;
					}
					
					changeMyUsakore( m_selMyUsaID , prevUsakoreID );
					break;
				
				case UICommonButtonCallback.ePush.Prev:
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					
					int	nextUsakoreID	= m_selMyUsaID;
					// Prev is clamped to 0 the same way.
					m_selMyUsaID--;
					if( m_selMyUsaID < 0 )
					{
						m_selMyUsaID	= 0;
					}
					
					changeMyUsakore( m_selMyUsaID , nextUsakoreID );
					break;
				
				case UICommonButtonCallback.ePush.Page_Next:
					// Page turns are ignored while the tab is still loading icons.
					if( m_tab.IsIconLoading() == false )
					{
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
						
						bool	change	= m_tab.PageNext();
						if( change )
						{
							updateTabIconList();
						}
					}
					break;
				
				case UICommonButtonCallback.ePush.Page_Prev:
					if( m_tab.IsIconLoading() == false )
					{
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );

						bool	change	= m_tab.PagePrev();
						if( change )
						{
							updateTabIconList();
						}
					}
					break;
			}
			
			m_comBtnCallback.PushFlgClear();
			
			// Icon pushes are checked every Main frame, after the common buttons.
			updateTouchIconList();
			
			switch( m_customizeBtn.GetPushFlg() )
			{
				case UIChangeButtonCallback.ePush.NameChange:
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					m_nextPhase	= ePhase.NameInput;
					break;
				
				// Tab変更
				case UIChangeButtonCallback.ePush.TabAcce:
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					m_tab.ChangeTab( CustomizeObjTabBase.eTab.Acce );
					updateTabIconList();
					updateEquipItem();
					m_commonArrowPage.visible = true;
					break;
	
				case UIChangeButtonCallback.ePush.TabHuku:
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					m_tab.ChangeTab( CustomizeObjTabBase.eTab.Huku );
					updateTabIconList();
					updateEquipItem();
					m_commonArrowPage.visible = true;
					break;
				
				case UIChangeButtonCallback.ePush.TabColor:
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					m_tab.ChangeTab( CustomizeObjTabBase.eTab.BodyColor );
					updateTabIconList();
					updateEquipItem();
					m_commonArrowPage.visible = true;
					break;
			}
	
	
			// The touch position is shifted by half kScreenWidth and kScreenHeight, so a point at
			// half of each becomes (0,0) before the hit test.
			InputManager	inpMgr	= SystemManager.GetInputManager();
			Vector2 touchPos = inpMgr.GetTouchPositionRate();
			touchPos.x -= UserDefine.kScreenWidth*0.5f;
			touchPos.y -= UserDefine.kScreenHeight*0.5f;
			
			if( inpMgr.IsTrigger( EInputCode.DECISION ) )
			{
				// Tapping the selected one opens the remove confirmation.
				if( m_director.IsMyUsakoreTouch( m_selMyUsaID , touchPos ) )
				{
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					m_nextPhase				= ePhase.ConfirmRemoveWindow;
				}
			}
		}
	
		/// <summary>
		/// Used by Main and TutoMain; only the first pushed index is handled. BodyColor is applied
		/// at once without a confirmation, other items go to the equip confirm, and an empty slot
		/// returns to Main.
		/// </summary>
		private void updateTouchIconList()
		{
			int iconNum = m_tab.GetIconNum();
			for( int i = 0 ; i < iconNum ; i++ )
			{
				if( m_customizeBtn.IsPushFlg( i ) )
				{
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					ItemData itemData = m_tab.GetPushItemData( i );
					
					if( itemData != null )
					{
						m_tryItemData			= itemData;
						
						if( m_tryItemData.category == EItemCategory.BodyColor )
						{
							SystemManager.GetSoundManager().PlaySE( ESEId.SEID_023 );
							setMyUsakoreItem( m_tryItemData );
							m_nextPhase				= ePhase.Main;
						}
						else
						{
							m_nextPhase				= ePhase.ConfirmEquipWindow;
						}
					}
					else
					{
						m_nextPhase				= ePhase.Main;
					}
					break;
				}
			}
		}
	
		// ===========================================================================
		// 名前入力
		// ===========================================================================
		private void updateNameInput()
		{
			// Polls the keyboard each frame; text longer than m_kMaxNameLen is cut and written
			// back, so with a limit of 8 a 10-character entry keeps its first 8 characters.
			if( m_Keyboard != null )
			{
				string stText = m_Keyboard.text;
				if( Debug.isDebugBuild )
				{
					Debug.Log( stText );
				}
				
				if( stText != m_OldKeyboardText )
				{
					// 入力文字
					if( m_kMaxNameLen < stText.Length  )
					{
						stText = stText.Remove( m_kMaxNameLen );
						m_Keyboard.text = stText;
					}
					
					m_OldKeyboardText = stText;
				}
				
				// 決定ボタンが押された
				if( m_Keyboard.done == true )
				{
					// 名前の変換処理
					if( m_Keyboard.text != string.Empty )
					{
						// The text is passed through GetValidString before it is stored as the
						// name.
						stText = SystemManager.GetMessageManager().GetValidString(stText);
						m_Keyboard.text	= stText;
						
						m_coreMgr.SetMyUsakoreName( m_selMyUsaID , m_Keyboard.text );
						updateMyUsakoreName( m_selMyUsaID );
						
						m_Keyboard = null;
						m_nextPhase = ePhase.Main;
						
						return;
					}
				}
				
				// 終了ボタンが押された
				if( m_Keyboard.active == false )
				{
					m_Keyboard = null;
					m_nextPhase = ePhase.Main;
					return;
				}
			}
		}
	
		/// <summary>
		/// Refreshes the icons and shows the page 1-based, so page index 0 of 3 is shown as 1 of 3.
		/// </summary>
		private void updateTabIconList()
		{
			m_tab.RequestUpdateIconList();
			
			int page	= m_tab.GetPage() + 1;
			int max		= m_tab.GetMaxPage();
			m_commonArrowPage.SetPageNo( page , max );
		}
		/// <summary>
		/// Marking the item NewEnd is what stops later equips of it from granting exp in the equip
		/// confirm.
		/// </summary>
		private void updateItemNewMark()
		{
			m_tab.SetVisibleNewMark( m_tryItemData , false );
			m_coreMgr.SetItemBoxItemStateEnableFromID( GetItemData.eState.NewEnd , m_tryItemData.category , m_tryItemData.id , true );
			m_tab.UpdateTabNewMark();
			
			if( !m_tab.NewItemExist() )
			{
				m_director.SetMenuBtnNewMark( PlazaObjMenuButton.eParts.Cutomize , false );
			}
		}
	
		/// <summary>
		/// Equips, refreshes the info panel, plays the dress-up action and the effect at the
		/// selected one's position, then clears the item's new mark.
		/// </summary>
		private void setMyUsakoreItem( ItemData setItem )
		{
			m_director.SetMyUsakoreItem( m_selMyUsaID , setItem );
			
			updateEquipItemInfo();
			
			m_director.DressUpActMyUsakore( m_selMyUsaID , PlazaUsakore.eDressUpAct.EquipItem );
			
			if( m_effObj != null )
			{
				m_effObj.transform.position = m_director.GetMyUsakorePos( m_selMyUsaID );
				m_effObj.Play();
			}
			
			updateItemNewMark();
		}
		
		/// <summary>
		/// Same steps as setMyUsakoreItem but through the director's take call, and without
		/// touching the new mark.
		/// </summary>
		private void setMyUsakoreTakeItem( ItemData setItem )
		{
			m_director.SetMyUsakoreTakeItem( m_selMyUsaID , setItem );
			
			updateEquipItemInfo();
			
			m_director.DressUpActMyUsakore( m_selMyUsaID , PlazaUsakore.eDressUpAct.EquipItem );
			
			if( m_effObj != null )
			{
				m_effObj.transform.position = m_director.GetMyUsakorePos( m_selMyUsaID );
				m_effObj.Play();
			}
		}
	
	
		// ===========================================================================
		// ウサコレ更新
		// ===========================================================================
		private void updateMyUsakoreName( int usaID )
		{
			m_usaInfo.SetNameUsakore( m_coreMgr.GetMyUsakoreName( usaID ) );
		}
	
		/// <summary>
		/// The selected one is shown at (0, 330, 0); the previous one, unless -1, is hidden and
		/// reset to the origin.
		/// </summary>
		private void changeMyUsakore( int nowUsaID , int prevUsaID )
		{
			updateMyUsakoreName( nowUsaID );
			m_director.SetMyUsakoreVisible( nowUsaID , true );
	
			m_director.SetMyUsakoreLocalPos( nowUsaID , new Vector3( 0.0f , 330.0f , 0.0f ) );
			
			if( prevUsaID != -1 )
			{
				m_director.SetMyUsakoreVisible( prevUsaID , false );
				m_director.SetMyUsakoreLocalPos( prevUsaID , Vector3.zero );
			}
			
			updateEquipItemInfo();
		}
	
		/// <summary>
		/// Fills the Huku and Acce names of m_selMyUsaID, with "---" for an empty slot, then
		/// refreshes the equip icon of the current tab.
		/// </summary>
		private void updateEquipItemInfo( int myUsaID )
		{
			string name = string.Empty;
			
			if( m_coreMgr.IsState( m_selMyUsaID , MyUsakoreData.eState.EquipHuku ) )
			{
				int		id	= m_coreMgr.GetMyUsakoreEquipID( EItemCategory.Huku , m_selMyUsaID );
				name	= CoreGameManager.GetItemName( EItemCategory.Huku , id );
			}
			else
			{
				name	= "---";
			}
			
			m_usaInfo.SetNameHuku( name );
			
			if( m_coreMgr.IsState( m_selMyUsaID , MyUsakoreData.eState.EquipAcce ) )
			{
				int		id	= m_coreMgr.GetMyUsakoreEquipID( EItemCategory.Acce , m_selMyUsaID );
				name	= CoreGameManager.GetItemName( EItemCategory.Acce , id );
			}
			else
			{
				name	= "---";
			}
			
			m_usaInfo.SetNameAcce( name );
	
			updateEquipItem();
		}
		private void updateEquipItemInfo()
		{
			updateEquipItemInfo( m_selMyUsaID );
		}
		/// <summary>
		/// id stays -1 when the tab's slot is empty; BodyColor always reads an ID.
		/// </summary>
		private void updateEquipItem()
		{
			EItemCategory	category	= EItemCategory.Huku;
			int				id			= -1;
			switch( m_tab.GetTab() )
			{
				case CustomizeObjTabBase.eTab.Huku:
					category	= EItemCategory.Huku;
					if( m_coreMgr.IsState( m_selMyUsaID , MyUsakoreData.eState.EquipHuku ) )
					{
						id			= m_coreMgr.GetMyUsakoreEquipID( category , m_selMyUsaID );
					}
					break;
				
				case CustomizeObjTabBase.eTab.Acce:
					category	= EItemCategory.Acce;
					if( m_coreMgr.IsState( m_selMyUsaID , MyUsakoreData.eState.EquipAcce ) )
					{
						id			= m_coreMgr.GetMyUsakoreEquipID( category , m_selMyUsaID );
					}
					break;
				
				case CustomizeObjTabBase.eTab.BodyColor:
					category	= EItemCategory.BodyColor;
					id			= m_coreMgr.GetMyUsakoreEquipID( category , m_selMyUsaID );
					break;
			}
			
			m_tab.SetEquipItemIcon( category , id );
		}
	
		/// <summary>
		/// With 3 owned, index 0 shows only Next, index 2 only Prev and index 1 both; with 0 or 1
		/// owned both are hidden.
		/// </summary>
		private void updateArrowActive()
		{
			if( m_myUsaNum <= 1 )
			{
				m_commonArrow.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowNext , false );
				m_commonArrow.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowPrev , false );
				return;
			}
			
			if( m_selMyUsaID == 0 )
			{
				m_commonArrow.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowNext , true );
				m_commonArrow.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowPrev , false );
			}
			else if( m_selMyUsaID + 1 >= m_myUsaNum )
			{
				m_commonArrow.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowNext , false );
				m_commonArrow.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowPrev , true );
			}
			else
			{
				m_commonArrow.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowNext , true );
				m_commonArrow.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowPrev , true );
			}
		}
		
		/// <summary>
		/// All page parts are hidden when there is a single page, shown when there are two or more.
		/// </summary>
		private void updateArrowPageActive()
		{
			int nowPage = m_tab.GetPage();
			int maxPage = m_tab.GetMaxPage();
			
			m_commonArrowPage.SetPageNo( nowPage + 1 , maxPage );
			
			bool exist = ( 1 < maxPage );
			
			m_commonArrowPage.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowNext , exist );
			m_commonArrowPage.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowPrev , exist );
			m_commonArrowPage.SetPartsVisible( UICommonObjPageArrow.eParts.ArrowPageInfo , exist );
		}
	}
}
