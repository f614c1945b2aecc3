/*
 * Runs a shop sub-window where the player spends money or SNS coins on random item draws and
 * watches capsule animations reveal the results. myStart builds ten capsule clones, the gatya
 * list, the buy, coin and arrow widgets and an effect camera, and setMsg prepares or tears down
 * the window as it opens and closes. myUpdate drives a phase machine: handlers only request a
 * phase through m_nextPhase, and changePhase runs that phase's entry actions at the end of the
 * frame. A purchase runs pushGatyaButton or the UseCoin case, then useMoneyGatya or useCoinGatya,
 * createGatyaGetItemData and sortRarity, then the GetCapsule, CapsuleOpen and GetItemWindow
 * phases. Completion percentages per gatya type are cached in m_aryGatyaComp and recomputed only
 * for types flagged in m_aryGatyaCompUpdate.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Shop
{
	/// <summary>
	/// m_director, m_uiCommon and m_comBtnCallback are not declared here and come from the base
	/// class.
	/// </summary>
	public class ShopWindowTask : PlazaSubWindowTask
	{
		/// <summary>
		/// Indexes m_aryAnimObj; Max sizes that array, so BG is its only entry.
		/// </summary>
		private enum eAnimObj
		{
			BG = 0,
			Max
		}

		/// <summary>
		/// States of the myUpdate machine; None in m_nextPhase means no transition is pending.
		/// </summary>
		private enum ePhase
		{
			None,
			Main,
			ChangeGatya,
			GetCapsule,
			GetCapsuleMulti,
			CapsuleOpen,
			GetItemWindow,
			ListSNSWindow,
			PresentWindow,
			TutoWait,
			TutoMain
		}

		private enum eBuyBtn
		{
			Rate_1,
			Rate_5,
			Rate_10,
			Max
		}

		/// <summary>
		/// Capsule look, used as an index into kCapSprNameTbl; sortRarity relies on the order
		/// Normal &lt; Silver &lt; Gold when it compares against Silver.
		/// </summary>
		private enum eCapType
		{
			Normal,
			Silver,
			Gold,
			Max
		}

		/// <summary>
		/// Indexes kAnimNameTbl, so the clip names must stay in this order.
		/// </summary>
		private enum eAnim
		{
			CapsuleIn,
			CapsuleInOut,
			CapsuleOpen,
			Max
		}

		/// <summary>
		/// One cloned capsule object with its own stagger timer and started flag, driven by the
		/// GetCapsule phase.
		/// </summary>
		private class CapsuleAnim
		{
			public GameObject obj;

			/// <summary>
			/// Collects deltaTime until the capsule may start; capsuleInit resets it to zero.
			/// </summary>
			public float waitTimer;

			/// <summary>
			/// Set once the capsule's entry clip has been started, so the capsule is not started
			/// twice.
			/// </summary>
			public bool activeFlg;

			/// <summary>
			/// The "cap_2" child sprite, tinted with the gatya colour or given a rarity sprite by
			/// capsuleInit.
			/// </summary>
			public UISprite capsuleBottom;

			public bool isPlaying
			{
				get
				{
					return obj.animation.isPlaying;
				}
			}

			/// <summary>
			/// Activates the whole hierarchy first, because capsuleInit leaves every clone
			/// inactive, then plays the clip by name.
			/// </summary>
			public void playAnim(eAnim anim)
			{
				obj.gameObject.SetActiveRecursively(true);
				obj.animation.Play(kAnimNameTbl[(int)anim]);
			}
		}

		/// <summary>
		/// Number of cloned capsules, so it caps how many capsules one draw can show; a 10-roll
		/// uses every clone.
		/// </summary>
		private const int kMaxCapsuleAnim = 10;

		/// <summary>
		/// Stagger in seconds between the start of one capsule and the start of the next.
		/// </summary>
		private const float kWaitTimeCapsuleAnim = 0.2f;

		/// <summary>
		/// Roll counts for the three buy buttons; they also scale the price, so the 5-roll costs
		/// five single rolls.
		/// </summary>
		private const int kRollGatya_S = 1;

		private const int kRollGatya_M = 5;

		private const int kRollGatya_L = 10;

		/// <summary>
		/// Roll count for the coin-paid draw on type D.
		/// </summary>
		private const int kRollPremiumGatya = 1;

		private static readonly string[] kAnimNameTbl = new string[(int)eAnim.Max] { "cap_anim_1", "cap_anim_2", "cap_anim_3" };

		private static readonly string[] kCapSprNameTbl = new string[(int)eCapType.Max] { "capsule_2", "capsule_3", "capsule_4" };

		/// <summary>
		/// One capsule tint per gatya type, indexed by EGatyaType; the array is sized by
		/// EGatyaType.Max.
		/// </summary>
		private static readonly Color[] kCapColorTbl = new Color[(int)EGatyaType.Max]
		{
			Utility.ConvertColor(221, 17, 119),
			Utility.ConvertColor(119, 221, 34),
			Utility.ConvertColor(17, 170, 221),
			Utility.ConvertColor(255, 242, 59)
		};

		private CoreGameManager m_coreMgr;

		private UIGatya m_uiGatya;

		private ePhase m_nowPhase;

		private ePhase m_nextPhase;

		private GatyaList m_gatya;

		/// <summary>
		/// Item count of the current draw; GetCapsule walks only this many capsules.
		/// </summary>
		private int m_getItemNum;

		private int m_getItemCnt;

		private UICommonObjPageArrow m_commonArrow;

		private UICommonObjGatyaBuyBtn m_commonGatyaBtn;

		private UICommonObjGatyaCoinBtn m_commonCoinBtn;

		private Animation[] m_aryAnimObj;

		private CapsuleAnim[] m_aryCapsuleObj;

		/// <summary>
		/// Capsule of the last item; it stays visible and is the one opened in CapsuleOpen.
		/// </summary>
		private CapsuleAnim m_lastCapAnim;

		private SubWindowBaseTask m_itemWindowTsk;

		private ListSNSWindowTask m_listSNSWindowTsk;

		/// <summary>
		/// Effect camera handle, released in myDestroy.
		/// </summary>
		private int m_effCamID;

		private EffectObj m_capsuleEffect;

		/// <summary>
		/// Sound started only for multi-item draws and stopped when the opening begins.
		/// </summary>
		private AudioSource m_capOpenWaitSE;

		/// <summary>
		/// Result of the last draw; null means the player could not pay.
		/// </summary>
		private ItemData[] m_aryGetItemDt;

		/// <summary>
		/// Capsule types parallel to m_aryGetItemDt after sortRarity has reordered both.
		/// </summary>
		private eCapType[] m_aryGetCapType;

		/// <summary>
		/// Dirty flags: only true entries are recomputed by updateGatyaCompPer.
		/// </summary>
		private bool[] m_aryGatyaCompUpdate;

		/// <summary>
		/// Cached completion percentage per gatya type, from 0 to 100.
		/// </summary>
		private int[] m_aryGatyaComp;

		/// <summary>
		/// Set when a draw yields an item not yet marked NewEnd; it turns on the Customize menu's
		/// new mark after the item window.
		/// </summary>
		private bool m_newItemEntry;

		/// <summary>
		/// When true, the next Main frame checks for presents instead of reading input.
		/// </summary>
		private bool m_checkPresent;

		/// <summary>
		/// Present condition, value and ID kept between the check in myUpdate and
		/// PresentProcAndShow.
		/// </summary>
		private EPresentCondition m_successPresent;

		private int m_presentID;

		private int m_presentVal;

		private Animation getAnim(eAnimObj type)
		{
			return m_aryAnimObj[(int)type];
		}

		protected override Animation getAnimBG()
		{
			return getAnim(eAnimObj.BG).animation;
		}

		protected override void myStart()
		{
			m_coreMgr = SystemManager.GetCoreGameManager();
			m_uiGatya = m_director.GetUIGatya();
			m_aryAnimObj = new Animation[(int)eAnimObj.Max]
			{
				m_uiGatya.GetRootObj(UIGatya.eRootType.BG).animation
			};
			// Each capsule is a clone of the Capsule root under the same parent, with its local
			// transform reset so it sits where that root sits.
			m_aryCapsuleObj = new CapsuleAnim[kMaxCapsuleAnim];
			GameObject capsuleRoot = m_uiGatya.GetRootObj(UIGatya.eRootType.Capsule);
			for (int i = 0; i < m_aryCapsuleObj.Length; i++)
			{
				CapsuleAnim capsuleAnim = new CapsuleAnim();
				capsuleAnim.obj = UnityEngine.Object.Instantiate(capsuleRoot) as GameObject;
				capsuleAnim.obj.transform.parent = capsuleRoot.transform.parent;
				capsuleAnim.obj.transform.localPosition = Vector3.zero;
				capsuleAnim.obj.transform.localRotation = Quaternion.identity;
				capsuleAnim.obj.transform.localScale = Vector3.one;
				capsuleAnim.capsuleBottom = Utility.FindChild(capsuleAnim.obj, "cap_2").GetComponent<UISprite>();
				m_aryCapsuleObj[i] = capsuleAnim;
			}
			m_gatya = new GatyaList();
			m_gatya.Init();
			AddSubWindowObjTask(m_gatya);
			m_commonArrow = new UICommonObjPageArrow(UICommonObjPageArrow.eType.Gatya);
			m_commonArrow.SelfInit();
			AddTask(m_commonArrow);
			m_commonGatyaBtn = new UICommonObjGatyaBuyBtn();
			m_commonGatyaBtn.SelfInit();
			AddTask(m_commonGatyaBtn);
			m_commonCoinBtn = new UICommonObjGatyaCoinBtn();
			m_commonCoinBtn.SelfInit();
			AddTask(m_commonCoinBtn);
			EffectManager effectManager = SystemManager.GetCoreGameManager().GetEffectManager();
			m_effCamID = effectManager.CreateEffectCamera(EObjectLayer.UpperEffect_21);
			m_capsuleEffect = effectManager.CreateEffectObj(EEffectType.Change, EObjectLayer.UpperEffect_21);
			Message data = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);
			// Message entries 6 and 7 are format strings that receive the roll count for the
			// single and multi buttons.
			string singleFormat = data.GetString(6);
			string multiFormat = data.GetString(7);
			m_commonGatyaBtn.SetButtonTextA(UICommonObjGatyaBuyBtn.eParts.BuyBtn_Rate1, string.Format(singleFormat, kRollGatya_S));
			m_commonGatyaBtn.SetButtonTextA(UICommonObjGatyaBuyBtn.eParts.BuyBtn_Rate5, string.Format(multiFormat, kRollGatya_M));
			m_commonGatyaBtn.SetButtonTextA(UICommonObjGatyaBuyBtn.eParts.BuyBtn_Rate10, string.Format(multiFormat, kRollGatya_L));
			m_commonCoinBtn.SetCoinNum(m_coreMgr.GetSNSCoin());
			m_newItemEntry = false;
			// Every flag starts true so that the first updateGatyaCompPer computes all gatya
			// types.
			m_aryGatyaCompUpdate = new bool[(int)EGatyaType.Max];
			m_aryGatyaComp = new int[(int)EGatyaType.Max];
			m_aryGatyaCompUpdate = new bool[(int)EGatyaType.Max];
			for (int j = 0; j < m_aryGatyaCompUpdate.Length; j++)
			{
				m_aryGatyaCompUpdate[j] = true;
			}
			updateGatyaCompPer();
			m_checkPresent = true;
			// -1 means no present is pending.
			m_presentID = -1;
		}

		protected override void myUpdate()
		{
			switch (m_nowPhase)
			{
			case ePhase.Main:
				// The GatyaComp present is checked first, against the current type's completion;
				// only if it fails is the TotalItemNum present checked against the item count.
				// Either match leads to PresentWindow.
				if (m_checkPresent)
				{
					m_checkPresent = false;
					int gatyaIndex = (int)m_gatya.GetGatya();
					m_presentVal = gatyaIndex;
					m_successPresent = EPresentCondition.GatyaComp;
					if (m_director.IsPresent(m_successPresent, m_presentVal, m_aryGatyaComp[gatyaIndex], out m_presentID))
					{
						m_nextPhase = ePhase.PresentWindow;
						break;
					}
					m_presentVal = m_coreMgr.GetItemBoxItemCostumeNum();
					m_successPresent = EPresentCondition.TotalItemNum;
					if (m_director.IsPresent(m_successPresent, m_presentVal, out m_presentID))
					{
						m_nextPhase = ePhase.PresentWindow;
					}
				}
				else
				{
					// Input is read only after the present check, so a present window can open
					// before any button works.
					updateTouch();
				}
				break;
			case ePhase.ChangeGatya:
				if (m_gatya.IsGatyaChangeFinish())
				{
					m_checkPresent = true;
					m_nextPhase = ePhase.Main;
				}
				break;
			// Capsules are walked in order. The first one not yet started gathers time and ends
			// the walk, so only one capsule waits at a time and each starts about 0.2 s after the
			// one before it. Capsule 0 begins at once because its timer is preset to 999.
			case ePhase.GetCapsule:
			{
				int finishedCount = 0;
				float deltaTime = Time.deltaTime;
				int capsuleIndex = 0;
				foreach (CapsuleAnim capsuleAnim in m_aryCapsuleObj)
				{
					if (capsuleIndex == m_getItemNum)
					{
						break;
					}
					if (!capsuleAnim.activeFlg)
					{
						capsuleAnim.waitTimer += deltaTime;
						if (!(capsuleAnim.waitTimer >= kWaitTimeCapsuleAnim))
						{
							break;
						}
						// The last capsule plays the clip that stays on screen; the others play in
						// and out and are hidden when they finish.
						if (capsuleIndex == m_getItemNum - 1)
						{
							capsuleAnim.playAnim(eAnim.CapsuleIn);
						}
						else
						{
							capsuleAnim.playAnim(eAnim.CapsuleInOut);
						}
						capsuleAnim.activeFlg = true;
						break;
					}
					else if (!capsuleAnim.isPlaying)
					{
						if (capsuleIndex == m_getItemNum - 1)
						{
							m_lastCapAnim = capsuleAnim;
						}
						else
						{
							capsuleAnim.obj.gameObject.SetActiveRecursively(false);
						}
						// This count is rebuilt every frame and reaches m_getItemNum only once
						// every capsule has started and stopped. With 5 items, capsules start near
						// 0, 0.2, 0.4, 0.6 and 0.8 s.
						finishedCount++;
					}
					capsuleIndex++;
				}
				if (finishedCount == m_getItemNum)
				{
					m_nextPhase = ePhase.CapsuleOpen;
				}
				break;
			}
			case ePhase.CapsuleOpen:
				// Waits for both the last capsule's open clip and the capsule effect before
				// showing the items.
				if (!m_lastCapAnim.isPlaying && !m_capsuleEffect.IsPlaying())
				{
					m_nextPhase = ePhase.GetItemWindow;
				}
				break;
			case ePhase.GetItemWindow:
				if (!m_itemWindowTsk.IsEnd())
				{
					break;
				}
				m_itemWindowTsk.Destroy();
				m_itemWindowTsk = null;
				// Lifts the half fade set when the capsules were shown.
				SystemManager.FadeIn(EFadeType.HARF, 0f);
				if (m_newItemEntry)
				{
					m_newItemEntry = false;
					m_director.SetMenuBtnNewMark(PlazaObjMenuButton.eParts.Cutomize, true);
				}
				if (m_director.IsTutorial())
				{
					m_director.SetTutoStep(ETutoStep.Gatya_Text_3);
					m_commonGatyaBtn.SetTouchEnable(false);
					m_uiGatya.SetVisible(UIGatya.eRootType.RootCapsule, false);
					m_nextPhase = ePhase.TutoWait;
				}
				else
				{
					m_checkPresent = true;
					m_nextPhase = ePhase.Main;
				}
				// Marks the current type dirty. The Main entry in changePhase runs later in this
				// frame and then recomputes its completion.
				m_aryGatyaCompUpdate[(int)m_gatya.GetGatya()] = true;
				break;
			case ePhase.ListSNSWindow:
				if (m_listSNSWindowTsk.IsEnd())
				{
					m_listSNSWindowTsk.Destroy();
					m_listSNSWindowTsk = null;
					m_nextPhase = ePhase.Main;
				}
				break;
			case ePhase.PresentWindow:
				if (!m_director.IsPresentWindowShow())
				{
					m_nextPhase = ePhase.Main;
				}
				break;
			case ePhase.TutoWait:
				if (m_director.GetTutoStep() == ETutoStep.Gatya_AnnoPushBuy)
				{
					m_nextPhase = ePhase.TutoMain;
				}
				break;
			case ePhase.TutoMain:
			{
				// In the tutorial only the single-roll button is accepted; other pushes are
				// cleared unhandled.
				switch (m_comBtnCallback.GetPushFlg())
				{
				case UICommonButtonCallback.ePush.Gatya_1:
					pushGatyaButton(kRollGatya_S);
					m_director.SetTutoStep(ETutoStep.Gatya_GetItemWait);
					break;
				}
				m_comBtnCallback.PushFlgClear();
				break;
			}
			}
			// Transitions are applied after the switch, so a handler finishes before the next
			// phase's entry actions run, and at most one transition happens per frame.
			if (m_nextPhase != ePhase.None)
			{
				changePhase(m_nextPhase);
				m_nextPhase = ePhase.None;
			}
		}

		/// <summary>
		/// Destroys the capsule clones and the effect, and frees the effect camera made in myStart.
		/// </summary>
		protected override void myDestroy()
		{
			foreach (CapsuleAnim capsuleAnim in m_aryCapsuleObj)
			{
				if (capsuleAnim.obj != null)
				{
					UnityEngine.Object.Destroy(capsuleAnim.obj);
				}
			}
			m_aryCapsuleObj = null;
			m_capsuleEffect.Destroy();
			m_capsuleEffect = null;
			SystemManager.GetCoreGameManager().GetEffectManager().ReleaseEffectCamera(m_effCamID);
		}

		/// <summary>
		/// Keeps the coin, buy and arrow widgets at their initial offsets from the moving parent
		/// while the window slides in or out.
		/// </summary>
		protected override void showCloseUpdatePos(Vector3 parentLocalPos)
		{
			m_commonCoinBtn.localPos = parentLocalPos + m_uiCommon.GetInitLocalPos(UICommonManager.eRootType.GacyaPanel);
			m_commonGatyaBtn.localPos = parentLocalPos + m_uiCommon.GetInitLocalPos(UICommonManager.eRootType.PremiumGacyaPanel);
			m_commonArrow.localPos = parentLocalPos + m_uiGatya.GetInitLocalPos(UIGatya.eRootType.PosArrow);
		}

		/// <summary>
		/// Sets touch on every widget, then, when enabling, turns off the buttons the player cannot
		/// afford. For type D only the coin button is checked, against the SNS coin count.
		/// </summary>
		protected override void setButtonTouchFlg(bool yesTouch)
		{
			m_commonCoinBtn.SetTouchEnable(yesTouch);
			m_commonGatyaBtn.SetTouchEnable(yesTouch);
			m_commonArrow.SetTouchEnable(yesTouch);
			if (!yesTouch)
			{
				return;
			}
			EGatyaType gatyaType = m_gatya.GetGatya();
			int price = PlazaDirector.GetParamManager().getGatyaParam(gatyaType).price;
			if (gatyaType == EGatyaType.D)
			{
				if (price > m_coreMgr.GetSNSCoin())
				{
					m_commonCoinBtn.SetTouchEnable(UICommonObjGatyaCoinBtn.eParts.UseCoinBtn, false);
				}
				return;
			}
			int money = m_coreMgr.GetMoney();
			// Index i is cast to UICommonObjGatyaBuyBtn.eParts, so this array follows that enum's
			// order. Example: price 100 and money 450 give costs 100, 500 and 1000, so the 5 and
			// 10 buttons are disabled.
			int[] aryPrice = new int[(int)UICommonObjGatyaBuyBtn.eParts.Max]
			{
				price * kRollGatya_S,
				price * kRollGatya_M,
				price * kRollGatya_L
			};
			for (int i = 0; i < aryPrice.Length; i++)
			{
				if (aryPrice[i] > money)
				{
					m_commonGatyaBtn.SetTouchEnable((UICommonObjGatyaBuyBtn.eParts)i, false);
				}
			}
		}

		/// <summary>
		/// WillShow prepares the UI with touch off, Showed starts the tutorial or Main phase,
		/// WillClose stops the phase machine, and Closed stores the selected type and ends the
		/// task.
		/// </summary>
		protected override void setMsg(eMsg msg)
		{
			switch (msg)
			{
			case eMsg.WillShow:
				m_uiGatya.SetActiveRecursively(true);
				m_commonArrow.visible = true;
				m_uiGatya.SetVisible(UIGatya.eRootType.RootCapsule, false);
				m_director.SetVisibleLvGauge(true);
				m_director.SetVisibleMoneyPanel(true);
				// A gatya type shows its new mark until its state is NewEnd.
				for (EGatyaType gatyaType = EGatyaType.A; gatyaType < EGatyaType.Max; gatyaType++)
				{
					bool visible = !m_coreMgr.IsGatyaState(gatyaType, GatyaData.eState.NewEnd);
					m_gatya.SetGatyaNewMarkVisible(gatyaType, visible);
				}
				EGatyaType selectGatyaType = m_coreMgr.GetSelectGatyaType();
				// Restores the stored selection only if that gatya type is open.
				if (m_coreMgr.IsGatyaOpen(selectGatyaType))
				{
					m_gatya.SetGatya(selectGatyaType);
				}
				updateGatyaBuyButton();
				updateActiveArrow();
				m_gatya.SetGatyaCompNum(m_aryGatyaComp[(int)m_gatya.GetGatya()]);
				updateGatyaBuyBtnText();
				setButtonTouchFlg(false);
				break;
			case eMsg.Showed:
				if (m_director.IsTutorial())
				{
					m_director.SetTutoStep(ETutoStep.Gatya_Text_1);
					changePhase(ePhase.TutoWait);
				}
				else
				{
					changePhase(ePhase.Main);
				}
				break;
			case eMsg.WillClose:
				changePhase(ePhase.None);
				break;
			case eMsg.Closed:
				CoreGameManager.GetInstance().SetSelectGatyaType(m_gatya.GetGatya());
				m_uiGatya.SetActiveRecursively(false);
				m_commonGatyaBtn.visible = false;
				m_commonArrow.visible = false;
				break;
			}
			if (msg == eMsg.Closed)
			{
				SetEnd();
			}
		}

		/// <summary>
		/// Runs the entry actions of a phase; m_nowPhase changes only after they are done.
		/// </summary>
		private void changePhase(ePhase next)
		{
			switch (next)
			{
			// Refreshes the coin count, the dirty completion values and the price text, and hides
			// the capsule area. Touch comes back only outside the tutorial, where TutoMain
			// controls which button works.
			case ePhase.Main:
			{
				m_commonCoinBtn.SetCoinNum(m_coreMgr.GetSNSCoin());
				updateGatyaCompPer();
				m_gatya.SetGatyaCompNum(m_aryGatyaComp[(int)m_gatya.GetGatya()]);
				updateGatyaBuyBtnText();
				m_uiGatya.SetVisible(UIGatya.eRootType.RootCapsule, false);
				if (!SystemManager.GetCoreGameManager().IsTutorial())
				{
					setButtonTouchFlg(true);
					m_director.SetMenuBtnTouchFlg(true);
				}
				break;
			}
			case ePhase.ChangeGatya:
				updateGatyaBuyButton();
				setButtonTouchFlg(false);
				break;
			case ePhase.GetCapsule:
			{
				EGatyaType gatyaType = m_gatya.GetGatya();
				// Drawing from a type marks it NewEnd; the menu's gatya mark is cleared once no
				// new type is left.
				m_coreMgr.SetGatyaState(gatyaType, GatyaData.eState.NewEnd);
				m_gatya.SetGatyaNewMarkVisible(gatyaType, false);
				m_gatya.SetGatya(gatyaType);
				if (!m_coreMgr.NewGatyaExist())
				{
					m_director.SetMenuBtnNewMark(PlazaObjMenuButton.eParts.Gatya, false);
				}
				setButtonTouchFlg(false);
				m_director.SetMenuBtnTouchFlg(false);
				SystemManager.FadeOut(EFadeType.HARF, 0f);
				m_uiGatya.SetVisible(UIGatya.eRootType.RootCapsule, true);
				m_uiGatya.SetVisible(UIGatya.eRootType.Capsule, false);
				// capsuleInit zeroes every timer, so the 999 preset must come after it to let
				// capsule 0 start without delay.
				capsuleInit(gatyaType, m_aryGetCapType);
				m_aryCapsuleObj[0].waitTimer = 999f;
				m_getItemCnt = m_getItemNum;
				if (m_getItemCnt > 1)
				{
					m_capOpenWaitSE = SystemManager.GetSoundManager().PlaySE(ESEId.SEID_032);
				}
				break;
			}
			// Stops the wait sound from multi draws, then opens the last capsule together with the
			// effect.
			case ePhase.CapsuleOpen:
				if (m_capOpenWaitSE != null)
				{
					m_capOpenWaitSE.Stop();
				}
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_027);
				m_lastCapAnim.playAnim(eAnim.CapsuleOpen);
				m_capsuleEffect.Play();
				break;
			case ePhase.GetItemWindow:
				// One item uses the single-item window; more items use the list window.
				if (m_aryGetItemDt.Length == 1)
				{
					m_itemWindowTsk = new ItemGetWindowTask(m_aryGetItemDt[0]);
				}
				else
				{
					m_itemWindowTsk = new ItemGetListWindowTask(m_aryGetItemDt);
				}
				m_itemWindowTsk.Show();
				AddTask(m_itemWindowTsk);
				break;
			case ePhase.ListSNSWindow:
				setButtonTouchFlg(false);
				m_director.SetMenuBtnTouchFlg(false);
				m_listSNSWindowTsk = new ListSNSWindowTask();
				m_listSNSWindowTsk.Show();
				AddTask(m_listSNSWindowTsk);
				break;
			// Input is locked while the present window is shown; PresentWindow returns to Main
			// once it closes.
			case ePhase.PresentWindow:
				setButtonTouchFlg(false);
				m_director.SetMenuBtnTouchFlg(false);
				m_director.PresentProcAndShow(m_successPresent, m_presentID, m_presentVal);
				break;
			case ePhase.TutoWait:
				break;
			// Enables only the single-roll button for the tutorial step.
			case ePhase.TutoMain:
				m_commonGatyaBtn.SetTouchEnable(UICommonObjGatyaBuyBtn.eParts.BuyBtn_Rate1, true);
				break;
			}
			m_nowPhase = next;
		}

		private void updateTouch()
		{
			// The Android back key closes the window the same way as the Back button.
			if (SystemManager.GetInputManager().IsTrigger(EInputCode.ANDROID_BACK))
			{
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				Close();
				return;
			}
			switch (m_comBtnCallback.GetPushFlg())
			{
			case UICommonButtonCallback.ePush.Back:
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				Close();
				break;
			// Next and Prev move the selection, then ChangeGatya locks touch until the list's
			// change is finished.
			case UICommonButtonCallback.ePush.Next:
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				m_gatya.GatyaNext();
				updateActiveArrow();
				m_nextPhase = ePhase.ChangeGatya;
				break;
			case UICommonButtonCallback.ePush.Prev:
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				m_gatya.GatyaPrev();
				updateActiveArrow();
				m_nextPhase = ePhase.ChangeGatya;
				break;
			case UICommonButtonCallback.ePush.Gatya_1:
				pushGatyaButton(kRollGatya_S);
				break;
			case UICommonButtonCallback.ePush.Gatya_5:
				pushGatyaButton(kRollGatya_M);
				break;
			case UICommonButtonCallback.ePush.Gatya_10:
				pushGatyaButton(kRollGatya_L);
				break;
			case UICommonButtonCallback.ePush.UseCoin:
			{
				// Coin draws always use the price of type D.
				int price = PlazaDirector.GetParamManager().getGatyaParam(EGatyaType.D).price;
				m_getItemNum = kRollPremiumGatya;
				m_aryGetItemDt = useCoinGatya(price, m_getItemNum);
				// A failed payment re-enters Main, which refreshes the buttons and enables touch
				// again.
				if (m_aryGetItemDt == null)
				{
					m_nextPhase = ePhase.Main;
					break;
				}
				// Saves right after the payment and the items are added, before any animation
				// plays.
				SystemManager.GameDataSave();
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				m_nextPhase = ePhase.GetCapsule;
				break;
			}
			case UICommonButtonCallback.ePush.AddCoin:
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				m_nextPhase = ePhase.ListSNSWindow;
				break;
			}
			// Clears the push so each press is handled once.
			m_comBtnCallback.PushFlgClear();
		}

		/// <summary>
		/// Shows Prev only when not on the first entry and Next only when not on the last. Example
		/// with 3 entries: index 0 shows Next only, index 1 shows both, index 2 shows Prev only.
		/// </summary>
		private void updateActiveArrow()
		{
			int nowGatyaIndex = m_gatya.nowGatyaIndex;
			int maxGatyaNum = m_gatya.maxGatyaNum;
			if (maxGatyaNum <= 1)
			{
				m_commonArrow.SetPartsVisible(UICommonObjPageArrow.eParts.ArrowNext, false);
				m_commonArrow.SetPartsVisible(UICommonObjPageArrow.eParts.ArrowPrev, false);
			}
			else if (nowGatyaIndex <= 0)
			{
				m_commonArrow.SetPartsVisible(UICommonObjPageArrow.eParts.ArrowNext, true);
				m_commonArrow.SetPartsVisible(UICommonObjPageArrow.eParts.ArrowPrev, false);
			}
			else if (nowGatyaIndex + 1 >= maxGatyaNum)
			{
				m_commonArrow.SetPartsVisible(UICommonObjPageArrow.eParts.ArrowNext, false);
				m_commonArrow.SetPartsVisible(UICommonObjPageArrow.eParts.ArrowPrev, true);
			}
			else
			{
				m_commonArrow.SetPartsVisible(UICommonObjPageArrow.eParts.ArrowNext, true);
				m_commonArrow.SetPartsVisible(UICommonObjPageArrow.eParts.ArrowPrev, true);
			}
		}

		/// <summary>
		/// For each dirty type, counts the table items with at least one in the item box and
		/// truncates the percentage. Example: 3 of 8 owned gives 37.5, stored as 37.
		/// </summary>
		private void updateGatyaCompPer()
		{
			for (int i = 0; i < (int)EGatyaType.Max; i++)
			{
				if (!m_aryGatyaCompUpdate[i])
				{
					continue;
				}
				m_aryGatyaCompUpdate[i] = false;
				float itemCount = 0f;
				float gotCount = 0f;
				ParamGatyaItem[] gatyaItemTbl = PlazaDirector.GetParamManager().getGatyaItemTbl((EGatyaType)i);
				foreach (ParamGatyaItem paramGatyaItem in gatyaItemTbl)
				{
					GetItemData boxItem = m_coreMgr.GetItemBoxItemFromItemID((EItemCategory)paramGatyaItem.category, paramGatyaItem.itemID);
					if (boxItem != null && boxItem.num > 0)
					{
						gotCount += 1f;
					}
					itemCount += 1f;
				}
				float compPer = gotCount / itemCount * 100f;
				m_aryGatyaComp[i] = (int)compPer;
			}
		}

		/// <summary>
		/// Resets and hides all ten capsules and tints each bottom with the type colour. Capsule
		/// types are handed out in reverse, so with 5 types capsule 0 gets entry 4 and capsule 4
		/// gets entry 0, the item sortRarity moved to the front. That capsule is the last one shown
		/// and the one opened.
		/// </summary>
		private void capsuleInit(EGatyaType gatyaType, eCapType[] aryCapType)
		{
			Color color = kCapColorTbl[(int)gatyaType];
			int capTypeIndex = 0;
			if (aryCapType != null)
			{
				capTypeIndex = aryCapType.Length - 1;
			}
			foreach (CapsuleAnim capsuleAnim in m_aryCapsuleObj)
			{
				capsuleAnim.waitTimer = 0f;
				capsuleAnim.activeFlg = false;
				capsuleAnim.obj.SetActiveRecursively(false);
				capsuleAnim.capsuleBottom.color = color;
				// Capsules past the type count keep only the tint.
				if (capTypeIndex < 0)
				{
					continue;
				}
				eCapType capType = eCapType.Normal;
				if (aryCapType != null)
				{
					capType = aryCapType[capTypeIndex];
				}
				// Silver and Gold capsules drop the tint and use white, so their sprite shows
				// without a colour change.
				if (capType != eCapType.Normal)
				{
					capsuleAnim.capsuleBottom.color = Color.white;
				}
				capsuleAnim.capsuleBottom.spriteName = kCapSprNameTbl[(int)capType];
				capTypeIndex--;
			}
		}

		/// <summary>
		/// Every known eAnim resolves to the BG animation; an unknown value logs a warning and
		/// still returns BG.
		/// </summary>
		private Animation getAnimation(eAnim anim)
		{
			eAnimObj animObj = eAnimObj.BG;
			switch (anim)
			{
			default:
				Debug.LogWarning("Unknown eAnim = " + anim);
				break;
			case eAnim.CapsuleIn:
			case eAnim.CapsuleInOut:
			case eAnim.CapsuleOpen:
				break;
			}
			return getAnim(animObj);
		}

		private void playAnim(eAnim type)
		{
			getAnimation(type).Play();
		}

		private bool isPlayingAnim(eAnim type)
		{
			Animation animation = getAnimation(type);
			return animation.isPlaying;
		}

		/// <summary>
		/// Type D is paid with coins, so it shows the coin button in place of the three buy
		/// buttons.
		/// </summary>
		private void updateGatyaBuyButton()
		{
			if (m_gatya.GetGatya() == EGatyaType.D)
			{
				m_commonCoinBtn.visible = true;
				m_commonGatyaBtn.visible = false;
			}
			else
			{
				m_commonCoinBtn.visible = false;
				m_commonGatyaBtn.visible = true;
			}
		}

		/// <summary>
		/// Message entry 8 formats the total price shown on each buy button; type D is skipped
		/// because it has no buy buttons.
		/// </summary>
		private void updateGatyaBuyBtnText()
		{
			EGatyaType gatyaType = m_gatya.GetGatya();
			if (gatyaType != EGatyaType.D)
			{
				int price = PlazaDirector.GetParamManager().getGatyaParam(gatyaType).price;
				Message data = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);
				string priceFormat = data.GetString(8);
				m_commonGatyaBtn.SetButtonTextB(UICommonObjGatyaBuyBtn.eParts.BuyBtn_Rate1, string.Format(priceFormat, price * kRollGatya_S));
				m_commonGatyaBtn.SetButtonTextB(UICommonObjGatyaBuyBtn.eParts.BuyBtn_Rate5, string.Format(priceFormat, price * kRollGatya_M));
				m_commonGatyaBtn.SetButtonTextB(UICommonObjGatyaBuyBtn.eParts.BuyBtn_Rate10, string.Format(priceFormat, price * kRollGatya_L));
			}
		}

		/// <summary>
		/// Total price is unit price times roll count; for example, price 100 with 10 rolls costs
		/// 1000.
		/// </summary>
		private void pushGatyaButton(int wantItemNum)
		{
			int price = PlazaDirector.GetParamManager().getGatyaParam(m_gatya.GetGatya()).price;
			int totalPrice = price * wantItemNum;
			m_getItemNum = wantItemNum;
			m_aryGetItemDt = useMoneyGatya(totalPrice, m_getItemNum);
			if (m_aryGetItemDt == null)
			{
				m_nextPhase = ePhase.Main;
				return;
			}
			SystemManager.GameDataSave();
			SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
			m_nextPhase = ePhase.GetCapsule;
		}

		/// <summary>
		/// Draws useGatyaNum items for the current type and adds each one to the item box at once.
		/// With no item table it returns empty ItemData entries instead.
		/// </summary>
		private ItemData[] createGatyaGetItemData(int useGatyaNum)
		{
			PlazaParamManager paramManager = PlazaDirector.GetParamManager();
			ParamGatyaItem[] gatyaItemTbl = paramManager.getGatyaItemTbl(m_gatya.GetGatya());
			ItemData[] aryItemData = new ItemData[useGatyaNum];
			if (gatyaItemTbl == null)
			{
				Debug.LogWarning("ParamGatyaItem = NULL !!");
				for (int i = 0; i < aryItemData.Length; i++)
				{
					aryItemData[i] = new ItemData();
				}
				return aryItemData;
			}
			// Items are bucketed by rarity minus one. Categories other than Huku and Acce keep
			// index 0 and fall into the lowest bucket.
			List<ParamGatyaItem>[] aryRarityItemList = new List<ParamGatyaItem>[AppDefine.kMaxRarity];
			for (int j = 0; j < aryRarityItemList.Length; j++)
			{
				aryRarityItemList[j] = new List<ParamGatyaItem>();
			}
			for (int k = 0; k < gatyaItemTbl.Length; k++)
			{
				int rarityIndex = 0;
				ParamGatyaItem paramGatyaItem = gatyaItemTbl[k];
				switch ((EItemCategory)paramGatyaItem.category)
				{
				case EItemCategory.Huku:
					rarityIndex = paramManager.getParamHuku(paramGatyaItem.itemID).rarity - 1;
					break;
				case EItemCategory.Acce:
					rarityIndex = paramManager.getParamAcce(paramGatyaItem.itemID).rarity - 1;
					break;
				}
				if (rarityIndex >= 0)
				{
					aryRarityItemList[rarityIndex].Add(paramGatyaItem);
				}
			}
			int totalRate = 0;
			// This initializer only compiles if AppDefine.kMaxRarity is five.
			int[] aryRarityRate = new int[AppDefine.kMaxRarity] { 0, 0, 0, 0, 0 };
			ParamGatya paramGatya = paramManager.getGatyaParam(m_gatya.GetGatya());
			for (int l = 0; l < AppDefine.kMaxRarity; l++)
			{
				// Rates are scaled to integers so a draw can use an integer Random.Range.
				aryRarityRate[l] = (int)(paramGatya.getGatyaRarityRate(l) * AppDefine.kFloatIntRate);
				totalRate += aryRarityRate[l];
			}
			for (int m = 0; m < useGatyaNum; m++)
			{
				// Random.Range with ints excludes totalRate. Example rates 50, 30, 15, 4, 1 and a
				// roll of 82: the running sums pass 50 and 80, and 82 lands in [80, 95), giving
				// index 2 and rarity 3. If nothing matches, index 0 is kept.
				int randomRate = Random.Range(0, totalRate);
				int rateSum = 0;
				int hitRarityIndex = 0;
				for (int n = 0; n < AppDefine.kMaxRarity; n++)
				{
					if (aryRarityRate[n] + rateSum > randomRate && randomRate >= rateSum)
					{
						hitRarityIndex = n;
						break;
					}
					rateSum += aryRarityRate[n];
				}
				ItemData itemData = new ItemData();
				List<ParamGatyaItem> rarityItemList = aryRarityItemList[hitRarityIndex];
				int index = Random.Range(0, rarityItemList.Count);
				itemData.category = (EItemCategory)rarityItemList[index].category;
				itemData.id = rarityItemList[index].itemID;
				itemData.rarity = hitRarityIndex + 1;
				m_coreMgr.AddItemBoxItem(itemData.category, itemData.id);
				// An item is flagged new unless its box entry is already NewEnd, and any new item
				// sets m_newItemEntry.
				if (m_coreMgr.IsItemBoxItemStateFromID(GetItemData.eState.NewEnd, itemData.category, itemData.id))
				{
					itemData.visibleNew = false;
				}
				else
				{
					itemData.visibleNew = true;
					m_newItemEntry = true;
				}
				aryItemData[m] = itemData;
			}
			return aryItemData;
		}

		/// <summary>
		/// Gives each item a capsule type: rarity 5 is Gold, 4 is Silver, 3 is Silver about 24% of
		/// the time (a roll of 76 to 99), and all others are Normal. The highest-rarity item with a
		/// Silver or Gold capsule is swapped to index 0 together with its type.
		/// </summary>
		private void sortRarity(ItemData[] aryGetItemData)
		{
			m_aryGetCapType = new eCapType[aryGetItemData.Length];
			int topIndex = -1;
			int topRarity = 1;
			for (int i = 0; i < aryGetItemData.Length; i++)
			{
				ItemData itemData = aryGetItemData[i];
				eCapType capType = eCapType.Normal;
				switch (itemData.rarity)
				{
				case 5:
					capType = eCapType.Gold;
					break;
				case 4:
					capType = eCapType.Silver;
					break;
				case 3:
				{
					int rand = Random.Range(0, 100);
					if (rand > 75)
					{
						capType = eCapType.Silver;
					}
					else
					{
						capType = eCapType.Normal;
					}
					break;
				}
				default:
					capType = eCapType.Normal;
					break;
				}
				m_aryGetCapType[i] = capType;
				// The strict comparison keeps the first of equal rarities. Example: rarities 2, 4,
				// 5, 5 pick index 2, and the order becomes 5, 4, 2, 5.
				if (topRarity < itemData.rarity && m_aryGetCapType[i] >= eCapType.Silver)
				{
					topRarity = itemData.rarity;
					topIndex = i;
				}
			}
			if (topIndex >= 0)
			{
				ItemData swapItemData = aryGetItemData[topIndex];
				aryGetItemData[topIndex] = aryGetItemData[0];
				aryGetItemData[0] = swapItemData;
				eCapType swapCapType = m_aryGetCapType[topIndex];
				m_aryGetCapType[topIndex] = m_aryGetCapType[0];
				m_aryGetCapType[0] = swapCapType;
			}
		}

		/// <summary>
		/// Returns null without charging if money is short. Otherwise it deducts first, updates the
		/// director's money display, then draws.
		/// </summary>
		private ItemData[] useMoneyGatya(int price, int useGatyaNum)
		{
			int money = m_coreMgr.GetMoney();
			if (money < price)
			{
				return null;
			}
			CoreGameManager.GetInstance().AddMoney(-price);
			money = m_coreMgr.GetMoney();
			m_director.SetMoney(money);
			// The tutorial always gives one fixed Huku item with ID 0, whatever count was asked
			// for, and skips sortRarity.
			if (m_director.IsTutorial())
			{
				ItemData[] aryTutorialItemData = new ItemData[1];
				ItemData itemData = new ItemData();
				itemData.category = EItemCategory.Huku;
				itemData.id = 0;
				m_coreMgr.AddItemBoxItem(itemData.category, itemData.id);
				itemData.visibleNew = true;
				m_newItemEntry = true;
				aryTutorialItemData[0] = itemData;
				return aryTutorialItemData;
			}
			ItemData[] aryGetItemData = createGatyaGetItemData(useGatyaNum);
			sortRarity(aryGetItemData);
			return aryGetItemData;
		}

		/// <summary>
		/// Works like useMoneyGatya but charges SNS coins and refreshes the coin button's count.
		/// </summary>
		private ItemData[] useCoinGatya(int coin, int useGatyaNum)
		{
			int snsCoin = m_coreMgr.GetSNSCoin();
			if (snsCoin < coin)
			{
				return null;
			}
			m_coreMgr.SetSNSCoin(snsCoin - coin);
			m_commonCoinBtn.SetCoinNum(m_coreMgr.GetSNSCoin());
			ItemData[] aryGetItemData = createGatyaGetItemData(useGatyaNum);
			sortRarity(aryGetItemData);
			return aryGetItemData;
		}
	}
}
