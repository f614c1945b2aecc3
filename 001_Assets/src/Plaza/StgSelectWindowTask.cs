/*
 * Builds and drives a two-level scrolling list: first one panel per stage, then, once a stage is
 * picked, one panel per playable level of that stage, where a pick fades out and starts the main
 * game. StgSelectWindowTask runs a phase machine in myUpdate. A phase change is requested through
 * m_nextPhase and applied by changePhase after the frame's phase work, and m_mode decides where
 * PanelOut leads. Each entry is a StgPanel cloned from a template object under the grid. Panels
 * play staggered in/out animations, and the task waits until none is still pending or playing
 * before moving on. StgPanel keeps the parts it has shown in a bitmask, so hiding and reshowing a
 * panel restores only those parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace StgSelect
{
	/// <summary>
	/// One list entry: a cloned hierarchy with named child parts, an In/Out animation that can be
	/// started after a delay, and label setters for either a stage or a level.
	/// </summary>
	public class StgPanel
	{
		#region NESTED

		/// <summary>
		/// The order must match aryPath in Init, and each value is also the bit position of that
		/// part in m_bitPartsVisible.
		/// </summary>
		public enum eParts
		{
			BG = 0,
			ScoreBG,
			RankBG,
			TextLevel,
			TextRank,
			TextScore,
			TextStgName,
			NewMark,

			Max
		}

		public enum eAnim
		{
			In = 0,
			Out,

			Max
		}

		#endregion


		#region VARIABLES

		private GameObject m_root;
		private Animation m_anim;
		private GameObject[] m_aryParts;
		/// <summary>
		/// Bit n is set while part n was last shown through setPartsVisible; setVisible(true)
		/// reactivates only the parts whose bits are set.
		/// </summary>
		private int m_bitPartsVisible;

		/// <summary>
		/// While m_waitTime is above zero, a delayed animation (m_playAnim) is pending and m_timer
		/// accumulates frame time toward it.
		/// </summary>
		private float m_timer;
		private float m_waitTime;
		private StgPanel.eAnim m_playAnim;

		private bool m_visible;				// 外から触るやつ
		private Vector3 m_localPos;			// 外から触るやつ

		/// <summary>
		/// Indexed by (int)eAnim, so entries must stay in In, Out order.
		/// </summary>
		private static readonly string[] kAnimNameTbl = {
			"button_in",
			"button_out",
		};

		private class RankData
		{
			public string rankText;
			public Color color;

			public RankData(string rankText, Color color)
			{
				this.rankText = rankText;
				this.color = color;
			}
		}

		/// <summary>
		/// Indexed by (int)ERank, holding the label text and color for S, A, B and C in that order.
		/// </summary>
		static RankData[] kRankDataTbl =
		{
			new RankData("S", Utility.ConvertColor(238, 185, 0)),
			new RankData("A", Utility.ConvertColor(220, 41, 66)),
			new RankData("B", Utility.ConvertColor(100, 207, 53)),
			new RankData("C", Utility.ConvertColor(80, 116, 207))
		};

		#endregion


		#region PROPERTIES

		/// <summary>
		/// The setter reapplies activation every time, even when the value is unchanged; SetStage
		/// and SetLevel rely on this to re-hide a hidden panel.
		/// </summary>
		public bool visible
		{
			get
			{
				return m_visible;
			}
			set
			{
				m_visible = value;
				this.setVisible(m_visible);
			}
		}

		public Vector3 localPos
		{
			get
			{
				return m_localPos;
			}
			set
			{
				m_localPos = value;
				this.setLocalPos(m_localPos);
			}
		}

		public GameObject gameObject
		{
			get
			{
				return m_root;
			}
		}

		/// <summary>
		/// No bounds check; callers pass eParts values, and setPartsVisible filters out-of-range
		/// ones first.
		/// </summary>
		private GameObject getParts(StgPanel.eParts type)
		{
			return m_aryParts[(int)type];
		}

		#endregion


		#region METHOD

		/// <summary>
		/// Clones resObj under parent with an identity local transform, caches the animation child
		/// and every part, and leaves the panel hidden. Returns false only if the clone is null.
		/// </summary>
		public bool Init(GameObject resObj, GameObject parent)
		{
			m_root = GameObject.Instantiate(resObj) as GameObject;
			if(m_root == null)
			{
				return false;
			}
			
			m_root.transform.parent = parent.transform;
			m_root.transform.localPosition = Vector3.zero;
			m_root.transform.localRotation = Quaternion.identity;
			m_root.transform.localScale = Vector3.one;

			m_anim = Utility.FindChild(m_root, "anim").animation;

			m_aryParts = new GameObject[(int)StgPanel.eParts.Max];
			// Entry n is the child path for eParts value n, so the first three map to BG, ScoreBG
			// and RankBG.
			string[] aryPath = new string[]
			{
				"anim/ita_1",
				"anim/ita_2",
				"anim/ita_3",
				"anim/txt_level",
				"anim/txt_rank",
				"anim/txt_score",
				"anim/txt_stg_name",
				"anim/new",
			};

			for(int i = 0; i < m_aryParts.Length; i++)
			{
				m_aryParts[i] = Utility.FindChild(m_root, aryPath[i]);
			}

			// All bits are cleared before hiding, so nothing reappears on the next show until a
			// setter marks it.
			m_bitPartsVisible = 0;

			this.visible = false;

			m_timer = 0.0f;
			m_waitTime = 0.0f;

			return true;
		}

		/// <summary>
		/// Must be called each frame to start a delayed animation. For example, with a 0.2 s wait,
		/// the panel is shown and its clip starts on the first frame where the summed deltaTime
		/// reaches 0.2. Zeroing m_waitTime then makes this fire only once.
		/// </summary>
		public void Update()
		{
			if(m_waitTime > 0.0f)
			{
				m_timer += Time.deltaTime;

				if(m_timer >= m_waitTime)
				{
					this.visible = true;
					m_anim.Play(kAnimNameTbl[(int)m_playAnim]);
					m_waitTime = 0.0f;
				}
			}
		}

		/// <summary>
		/// Detaches the root from the grid before destroying it.
		/// </summary>
		public void Destroy()
		{
			if(m_root != null)
			{
				m_root.transform.parent = null;
				GameObject.Destroy(m_root);
			}
		}

		/// <summary>
		/// Resets the panel to stage form: every part is hidden, then only the name label and BG
		/// are shown, and the bitmask records exactly those two.
		/// </summary>
		public void SetStage(string stgName)
		{
			for(int i = 0; i < m_aryParts.Length; i++)
			{
				this.setPartsVisible((StgPanel.eParts)i, false);
			}

			this.getParts(StgPanel.eParts.TextStgName).GetComponent<UILabel>().text = stgName;
			this.setPartsVisible(StgPanel.eParts.TextStgName, true);

			this.setPartsVisible(StgPanel.eParts.BG, true);

			// Activating parts while the panel is hidden would leave them on. Re-running the
			// setter deactivates the whole root again, while the bits still remember the parts for
			// the next show.
			if(this.visible == false)
			{
				this.visible = false;
			}
		}

		/// <summary>
		/// Passing ERank.MAX makes the rank-table branch skip, so the label gets the caller's text
		/// (for example "-") and keeps its previous color.
		/// </summary>
		public void SetLevel(int level, string rankText, int score)
		{
			this.SetLevel(level, ERank.MAX, score);
			UILabel txt = this.getParts(StgPanel.eParts.TextRank).GetComponent<UILabel>();
			txt.text = rankText;
		}

		/// <summary>
		/// level is zero-based and is shown one higher, so 0 displays "Lv.1". The name label and
		/// NewMark are left hidden; NewMark is set separately through SetNewMark.
		/// </summary>
		public void SetLevel(int level, ERank rank, int score)
		{
			for(int i = 0; i < m_aryParts.Length; i++)
			{
				this.setPartsVisible((StgPanel.eParts)i, false);
			}

			// An out-of-range rank leaves the rank label's text and color untouched.
			if((int)rank >= 0 && (int)rank < (int)ERank.MAX)
			{
				UILabel rankText = this.getParts(StgPanel.eParts.TextRank).GetComponent<UILabel>();
				rankText.text = kRankDataTbl[(int)rank].rankText;
				rankText.color = kRankDataTbl[(int)rank].color;
			}

			string partsText = "Lv.{0}";
			this.getParts(StgPanel.eParts.TextLevel).GetComponent<UILabel>().text = String.Format(partsText, level + 1);
			this.getParts(StgPanel.eParts.TextScore).GetComponent<UILabel>().text = score.ToString();

			this.setPartsVisible(StgPanel.eParts.BG, true);
			this.setPartsVisible(StgPanel.eParts.TextLevel, true);
			this.setPartsVisible(StgPanel.eParts.TextRank, true);
			this.setPartsVisible(StgPanel.eParts.RankBG, true);
			this.setPartsVisible(StgPanel.eParts.TextScore, true);
			this.setPartsVisible(StgPanel.eParts.ScoreBG, true);

			if(this.visible == false)
			{
				this.visible = false;
			}
		}

		public void SetNewMark(bool visible)
		{
			this.setPartsVisible(StgPanel.eParts.NewMark, visible);
		}

		/// <summary>
		/// Does nothing when the root has no collider.
		/// </summary>
		public void SetTouchEnable(bool enable)
		{
			if(m_root.collider == null)
			{
				return;
			}

			m_root.collider.enabled = enable;
		}

		/// <summary>
		/// Cancels any pending delayed start and shows the panel. It zeroes the animation child's
		/// local x before playing, so the clip starts from the horizontal rest position.
		/// </summary>
		public void PlayAnim(StgPanel.eAnim type)
		{
			if((int)type < 0 || (int)type >= (int)StgPanel.eAnim.Max)
			{
				return;
			}

			m_waitTime = 0.0f;

			this.visible = true;
			Vector3 animPos = m_anim.transform.localPosition;
			animPos.x = 0.0f;
			m_anim.transform.localPosition = animPos;
			m_anim.Play(kAnimNameTbl[(int)type]);
		}

		/// <summary>
		/// A wait of zero or less plays at once. Otherwise the type is stored and the timer
		/// restarted, and Update starts the clip later.
		/// </summary>
		public void PlayAnim(StgPanel.eAnim type, float waitTime)
		{
			if((int)type < 0 || (int)type >= (int)StgPanel.eAnim.Max)
			{
				return;
			}

			m_waitTime = waitTime;
			if(m_waitTime <= 0.0f)
			{
				this.PlayAnim(type);
				return;
			}

			m_timer = 0;
			m_playAnim = type;
		}
		
		/// <summary>
		/// A pending delayed start counts as playing, so a caller waiting on every panel does not
		/// finish before a later panel has even begun.
		/// </summary>
		public bool IsPlayingAnim()
		{
			if(m_waitTime > 0.0f)
			{
				return true;
			}

			return m_anim.isPlaying;
		}

		/// <summary>
		/// The BG part's local y scale is treated as the panel height in the scroll-range
		/// calculation.
		/// </summary>
		public float GetHeight()
		{
			return this.getParts(StgPanel.eParts.BG).transform.localScale.y;
		}

		#endregion


		#region PRIVATE_METHOD

		/// <summary>
		/// Showing activates the recorded parts, then the root and animation object
		/// non-recursively, so parts whose bits are clear stay inactive. Hiding deactivates the
		/// whole hierarchy but keeps the bits.
		/// </summary>
		private void setVisible(bool visible)
		{
			if(visible)
			{
				for(int i = 0; i < m_aryParts.Length; i++)
				{
					if((m_bitPartsVisible & (1 << i)) != 0)
					{
						m_aryParts[i].SetActiveRecursively(true);
					}
				}
			
				m_root.active = true;
				m_anim.gameObject.active = true;
			}
			else
			{
				m_root.SetActiveRecursively(false);
			}
		}

		/// <summary>
		/// Out-of-range parts are ignored. Otherwise the part's activation and its bit change
		/// together; for example, TextScore (5) sets or clears 0x20.
		/// </summary>
		private void setPartsVisible(StgPanel.eParts parts, bool visible)
		{
			if((int)parts < 0 || (int)parts >= (int)StgPanel.eParts.Max)
			{
				return;
			}

			this.getParts(parts).SetActiveRecursively(visible);
			if(visible)
			{
				m_bitPartsVisible |= 1 << (int)parts;
			}
			else
			{
				m_bitPartsVisible &= ~(1 << (int)parts);
			}
		}

		private void setPause(bool pause)
		{
		}

		private void setLocalPos(Vector3 localPos)
		{
			m_root.transform.localPosition = localPos;
		}

		#endregion
	}
}










namespace StgSelect
{

	/// <summary>
	/// Sub-window of the plaza for picking a stage and then a level. The base class drives it
	/// through myStart, myUpdate, setMsg and CloseWait.
	/// </summary>
	public class StgSelectWindowTask : PlazaSubWindowTask
	{
		#region NESTED

		private enum eObj
		{
			TitleBar = 0,
			ButtonRanking,
			Max
		}

		private enum eCommonObj
		{
			BuyButtonList = 0,
			Max
		}

		private enum eAnimObj
		{
			BG = 0,
			Max
		}

		/// <summary>
		/// Stg and Level name which list is shown. GoMainGame, SelfClose and Close mark the ways
		/// out of the window.
		/// </summary>
		private enum eMode
		{
			Stg = 0,
			Level,
			GoMainGame,
			SelfClose,
			Close,
		}

		private enum ePhase
		{
			None = 0,
			PanelIn,
			Main,
			PanelOut,
			Close,
			FadeOut,
			End,
		}

		#endregion


		#region VARIABLES

		/// <summary>
		/// Seconds of delay added per panel index for staggered animations; the fourth panel (index
		/// 3) starts 0.3 s after the first.
		/// </summary>
		private const float kWaitStgPanelInOut = 0.1f;

		private UISelect m_uiStgSel;
		private UIStgSelectButtonCallback m_stgSelBtn;
		
		private StgSelectWindowTask.eMode m_mode;
		private StgSelectWindowTask.ePhase m_nowPhase;
		private StgSelectWindowTask.ePhase m_nextPhase;
		private List<StgPanel> m_panelList;
		
		private UIGrid m_grid;
		private UIScrollBar m_scrollBar;
		/// <summary>
		/// Divisor that turns a vertical drag delta into a change of the scroll bar's 0–1 value; it
		/// is recomputed whenever panels are rebuilt.
		/// </summary>
		private float m_scrollRate;
		/// <summary>
		/// Set once the current drag has moved far enough to count as a scroll; while set, panel
		/// taps are discarded.
		/// </summary>
		private bool m_nowScroll;
		/// <summary>
		/// False until the first frame of a press has been seen; that first frame only arms
		/// scrolling.
		/// </summary>
		private bool m_touchTrigger;
		
		private GameObject m_root;
		private GameObject[] m_aryObj;
		private Animation[] m_aryAnimObj;
		
		private EStageType m_selStgType;
		private EStageLevel m_selStgLevel;

		private Message m_stgNameData;
		/// <summary>
		/// Per stage type: a value above zero shows that stage panel's new mark.
		/// </summary>
		private int[] m_aryNewLevelNum;
		/// <summary>
		/// [stage type, level]: true when save data says that level can be played.
		/// </summary>
		private bool[,] m_canPlayLevelNumTbl;
		/// <summary>
		/// Scores are uploaded to the leaderboard at most once per instance of this task, on the
		/// first ranking press while logged in.
		/// </summary>
		private bool m_sendScore;

		#endregion


		#region PROPERTIES

		private GameObject getObj(StgSelectWindowTask.eObj type)
		{
			return m_aryObj[(int)type];
		}
		
		private Animation getAnim(StgSelectWindowTask.eAnimObj type)
		{
			return m_aryAnimObj[(int)type];
		}

		protected override Animation getAnimBG()
		{
			return getAnim(StgSelectWindowTask.eAnimObj.BG);
		}

		#endregion


		#region METHOD

		/// <summary>
		/// Caches UI objects, builds the playable-level table from save data, and starts in
		/// stage-list mode. Panels are not built here but on the Showed message.
		/// </summary>
		protected override void myStart()
		{
			m_uiStgSel = m_director.GetUIStgSelect();
			{
				GameObject obj = GameObject.Find("UIStgSelectButtonCallback");
				if(obj == null)
				{
					Debug.LogWarning("Not Find UIStgSelectButtonCallback");
				}
				m_stgSelBtn = obj.GetComponent<UIStgSelectButtonCallback>();
			}

			m_root = m_uiStgSel.GetRootObj(UISelect.eRootType.RootMain);
			
			m_aryObj = new GameObject[(int)StgSelectWindowTask.eObj.Max];
			{
				string[] resPath = {
					"Anchor/Panel/midashi",
					"Anchor/Panel/rankingbutton",
				};

				for(int i = 0; i < (int)StgSelectWindowTask.eObj.Max; i++)
				{
					m_aryObj[i] = Utility.FindChild(m_root, resPath[i]);
					if(m_aryObj[i] == null && Debug.isDebugBuild)
					{
						Debug.LogWarning("NULL !! index = " + i);
					}
				}
				
				// The title bar and ranking button are moved up by half the screen height;
				// showCloseUpdatePos positions them later.
				foreach(GameObject obj in m_aryObj)
				{
					obj.transform.localPosition = new Vector3(0.0f, Screen.height * 0.5f, 0.0f);
				}
			}

			m_aryAnimObj = new Animation[(int)StgSelectWindowTask.eAnimObj.Max];
			m_aryAnimObj[(int)StgSelectWindowTask.eAnimObj.BG] = m_uiStgSel.GetRootObj(UISelect.eRootType.BG).animation;

			m_aryNewLevelNum = m_director.CreateNewStgLevelNumTbl();

			GameObject root = m_uiStgSel.GetRootObj(UISelect.eRootType.Scroll);
			m_grid = Utility.FindChild(root, "scllor_panel/pos").GetComponent<UIGrid>();
			m_scrollBar = Utility.FindChild(root, "win/Scroll Bar").GetComponent<UIScrollBar>();
			m_panelList = new List<StgPanel>();

			m_mode = StgSelectWindowTask.eMode.Stg;

			m_stgNameData = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);

			CoreGameManager gameMgr = SystemManager.GetCoreGameManager();
			// The table is filled only with true entries; every other entry stays at its default
			// of false.
			m_canPlayLevelNumTbl = new bool[(int)EStageType.MAX, (int)EStageLevel.MAX];
			for(EStageType sType = EStageType.STG_01; (int)sType < (int)EStageType.MAX; sType++)
			{
				for(EStageLevel slv = EStageLevel.Lv01; (int)slv < (int)EStageLevel.MAX; slv++)
				{
					if(gameMgr.GetSaveDataLevelPlay(sType, slv) == true)
					{
						m_canPlayLevelNumTbl[(int)sType, (int)slv] = true;
					}
				}
			}

			m_sendScore = false;
		}

		/// <summary>
		/// One frame: work for the current phase, then any requested phase change, then each
		/// panel's delayed-animation tick.
		/// </summary>
		protected override void myUpdate()
		{
			switch(m_nowPhase)
			{
				case ePhase.PanelIn:
					if(this.isAllStgPanelInOutFinish() == true)
					{
						m_nextPhase = StgSelectWindowTask.ePhase.Main;
					}
					break;

				case ePhase.Main:
					{
						// Androidのバックキー
						bool isAndroidBack = false;
						// The Android back key is ignored during the tutorial, while the on-screen
						// back button still works.
						if(SystemManager.GetInputManager().IsTrigger(EInputCode.ANDROID_BACK) 
							&& m_director.IsTutorial() == false)
						{
							isAndroidBack = true;
						}

						// Back closes the window from the stage list, or returns from the level
						// list to the stage list. Both go through PanelOut, which later reads
						// m_mode to choose between Close and PanelIn.
						if(m_comBtnCallback.GetPushFlg() == UICommonButtonCallback.ePush.Back 
						   || isAndroidBack == true)
						{
							SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

							switch(m_mode)
							{
								// ステージの一覧を閉じます
								case StgSelectWindowTask.eMode.Stg:
									m_mode = StgSelectWindowTask.eMode.SelfClose;
									break;
					
								// レベルの一覧を閉じます
								case StgSelectWindowTask.eMode.Level:
									m_mode = StgSelectWindowTask.eMode.Stg;
									break;
							}

							// チュートリアルで、戻った時（この時点で）チュートリアルの次のステップが来ていたら次へ
							if(m_director.IsTutorial() 
							   && m_director.GetTutoStep() >= ETutoStep.StgSel_AnnoPush_Back)
							{
								m_director.SetTutoStep(ETutoStep.StgSel_AnnoPush_Back_Wait);
							}

							m_nextPhase = StgSelectWindowTask.ePhase.PanelOut;
							// Leaving the case here skips the rest of input handling, including
							// clearing the push flags, for this frame.
							break;
						}

						m_comBtnCallback.PushFlgClear();

						// ランキング
						{
							// When not logged in, this only starts a login, so the player must
							// press again to see the leaderboard.
							UIStgSelectButtonCallback.ePush pushFlg = m_stgSelBtn.GetPushFlg();
							if(pushFlg == UIStgSelectButtonCallback.ePush.Ranking)
							{
								SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

								LeaderboardTask gpgs = SystemManager.GetCoreGameManager().GetLeaderboard();

								if(gpgs.IsLogin() == true)
								{
									if(m_sendScore == false)
									{
										gpgs.SendAllScore();
										m_sendScore = true;
									}
									gpgs.ShowLeaderboard();
								}
								else
								{
									gpgs.Login();
								}
							}
						}

						// スクロール
						InputManager inputManager = SystemManager.GetInputManager();
						if(inputManager.IsPress(EInputCode.DECISION) == true)
						{
							// The first pressed frame resets the scroll flag and leaves the case,
							// so panel taps are neither checked nor cleared on that frame.
							if(m_touchTrigger == false)
							{
								m_touchTrigger = true;
								m_nowScroll = false;
								break;
							}

							// Example: with m_scrollRate 500, a drag of 25 moves the scroll value
							// by 0.05. A rate of zero disables dragging.
							Vector2 deltaPosRate = inputManager.GetTouchDeltaPositionRate();
							if(m_scrollBar != null)
							{
								if(m_scrollRate > 0.0f)
								{
									m_scrollBar.scrollValue += deltaPosRate.y / m_scrollRate;
								}

								if(m_nowScroll == false)
								{
									// Any single-frame vertical delta of 12 or more turns this
									// press into a scroll. The flag is only reset on the first
									// frame of the next press.
									if(Mathf.Abs(deltaPosRate.y) >= 12.0f)
									{
										m_nowScroll = true;
									}
								}
							}
						}
						else if(inputManager.IsRelease(EInputCode.DECISION) == true)
						{
							m_touchTrigger = false;
						}

						if(m_nowScroll == true)
						{
							m_stgSelBtn.PushFlgClear();
							break;
						}

						// ステージ押した判定
						for(int i = 0; i < m_panelList.Count; i++)
						{
							if(m_stgSelBtn.isPushFlg(i) == true)
							{
								SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);

								// Touch is disabled at once so a second tap cannot fire during the
								// outgoing animation or fade.
								this.setAllStgPanelTouchEnable(false);
								switch(m_mode)
								{
									// ステージの一覧
									case StgSelectWindowTask.eMode.Stg:
										m_mode = StgSelectWindowTask.eMode.Level;
										m_nextPhase = StgSelectWindowTask.ePhase.PanelOut;
										m_selStgType = (EStageType)i;

										if(m_director.IsTutorial())
										{
											m_director.SetTutoStep(ETutoStep.StgSel_AnnoPush_Wait);
										}

										break;

									// レベルの一覧
									case StgSelectWindowTask.eMode.Level:
										m_mode = StgSelectWindowTask.eMode.GoMainGame;
										m_nextPhase = StgSelectWindowTask.ePhase.FadeOut;
										m_selStgLevel = (EStageLevel)i;

										if(m_director.IsTutorial())
										{
											m_director.SetTutoStep(ETutoStep.Game_HowToPanel);
										}

										break;
								}
							
								break;
							}
						}

						m_stgSelBtn.PushFlgClear();
					}

					break;

				// GoMainGame never arrives here, because a level pick goes straight to FadeOut.
				case ePhase.PanelOut:
					if(this.isAllStgPanelInOutFinish())
					{
						switch(m_mode)
						{
							// CASE A 自身が閉じるよー
							case StgSelectWindowTask.eMode.SelfClose:
								m_nextPhase = StgSelectWindowTask.ePhase.Close;
								break;

							// CASE B ステージ選択に行きます
							case StgSelectWindowTask.eMode.Stg:
							case StgSelectWindowTask.eMode.Level:
								m_nextPhase = StgSelectWindowTask.ePhase.PanelIn;
								break;

							// CASE C 他の画面が開くから閉じます
							case StgSelectWindowTask.eMode.Close:
								m_nextPhase = StgSelectWindowTask.ePhase.End;
								break;
						}
					}
					break;

				// changePhase(Close) already called Close() on entry; one frame later the phase
				// becomes End, which lets CloseWait report finished.
				case ePhase.Close:
					m_nextPhase = StgSelectWindowTask.ePhase.End;
					break;

				case ePhase.FadeOut:
					// Waits for the master fade to finish, then hands the chosen stage and level
					// to the game manager before switching scenes.
					if(SystemManager.IsFade(EFadeType.MASTER) == false)
					{
						// 次の画面に行く
						CoreGameManager gameMgr = SystemManager.GetCoreGameManager();
						gameMgr.SetSelectStage(m_selStgType);
						gameMgr.SetSelectStageLevel(m_selStgLevel);
						if(Debug.isDebugBuild)
						{
							Debug.Log("StageSelect SelectStage Type = " + m_selStgType + " Level = " + m_selStgLevel);
						}

						gameMgr.ChangeGameScene(EGameScene.MainGame);
					}
					break;

				case ePhase.End:
					break;
			}

			if(m_nextPhase != ePhase.None)
			{
				this.changePhase(m_nextPhase);
				m_nextPhase = ePhase.None;
			}

			foreach(StgPanel panel in m_panelList)
			{
				panel.Update();
			}
		}

		/// <summary>
		/// Runs the entry actions for next, then records it as the current phase.
		/// </summary>
		private void changePhase(StgSelectWindowTask.ePhase next)
		{
			switch(next)
			{
				// Panelが出て来ます
				case StgSelectWindowTask.ePhase.PanelIn:
					// Panels are destroyed and rebuilt on every PanelIn, so each list starts from
					// fresh save-derived state.
					this.deleteAllPanel();

					int resNum = 0;
					switch(m_mode)
					{
						case StgSelectWindowTask.eMode.Stg:
							// resNum counts the stages that have at least one playable level. For
							// example, two such rows give resNum 2, and panels are then made for
							// indices 1 and 0.
							for(int y = 0; y < m_canPlayLevelNumTbl.GetLength(0); y++)
							{
								int count = 0;
								for(int x = 0; x < m_canPlayLevelNumTbl.GetLength(1); x++)
								{
									if(m_canPlayLevelNumTbl[y, x] == true)
									{
										count++;
									}
								}

								if(count > 0)
								{
									resNum++;
								}
							}
							// The tutorial step is only raised to the stage-type step, never
							// lowered.
							if(m_director.IsTutorial() && m_director.GetTutoStep() <= ETutoStep.StgSel_AnnoPush_StgTyp)
							{
								m_director.SetTutoStep(ETutoStep.StgSel_AnnoPush_StgTyp);
							}
							break;

						case StgSelectWindowTask.eMode.Level:
							// In the level list, resNum is the number of playable levels in the
							// selected stage's row.
							for(int x = 0; x < m_canPlayLevelNumTbl.GetLength(1); x++)
							{
								if(m_canPlayLevelNumTbl[(int)m_selStgType, x] == true)
								{
									resNum++;
								}
							}
							if(m_director.IsTutorial())
							{
								m_director.SetTutoStep(ETutoStep.StgSel_AnnoPush_StgLevel);
							}
							break;
					}

					CoreGameManager gameManager = SystemManager.GetCoreGameManager();
					// Built from the highest index down, so m_panelList[0] holds index resNum-1,
					// and the stagger order below follows list order.
					for(int i = resNum-1; i >= 0; i--)
					{
						GameObject obj = m_uiStgSel.GetRootObj(UISelect.eRootType.PanelStg);
						StgPanel panel = new StgPanel();
						panel.Init(obj, m_grid.gameObject);
						panel.visible = false;
						m_stgSelBtn.CallbackSet(panel.gameObject, i);

						m_panelList.Add(panel);

						panel.visible = true;

						// Stage names are read as STAGE_NAME_1 plus the index, so those message
						// labels must be consecutive.
						int msgNum = (int)plazaMessage.ELabels.STAGE_NAME_1;
						msgNum += i;
						switch(m_mode)
						{
							case StgSelectWindowTask.eMode.Stg:
								panel.SetStage(m_stgNameData.GetString(msgNum));
								bool visible = (m_aryNewLevelNum[i] > 0) ? true : false;
								panel.SetNewMark(visible);
								break;

							case StgSelectWindowTask.eMode.Level:
								// A level with no score gets "-" as its rank text and a new mark;
								// a scored level gets its saved rank and no mark.
								int score = (int)gameManager.GetSaveDataScore(m_selStgType, (EStageLevel)i);
								if(score > 0)
								{
									ERank rank = gameManager.GetSaveDataRank(m_selStgType, (EStageLevel)i);
									panel.SetLevel(i, rank, score);
								}
								else
								{
									string noClearText = "-";
									panel.SetLevel(i, noClearText, score);
								}
								bool newMarkVisible = (score > 0) ? false : true;
								panel.SetNewMark(newMarkVisible);
								break;
						}

						panel.localPos = Vector3.zero;
					}

					// Panels stay untouchable during the in-animation; entering Main turns them
					// back on.
					this.setAllStgPanelTouchEnable(false);

					m_grid.Reposition();

					m_scrollBar.scrollValue = 0.0f;
					float totalHeight = 0.0f;
					foreach(StgPanel panel in m_panelList)
					{
						totalHeight += panel.GetHeight();
					}
					// The scrollable range is the part of the content not covered by the bar. For
					// example, barSize 0.25 with a total height of 800 gives a rate of 600.
					m_scrollRate = (1.0f - m_scrollBar.barSize) * totalHeight;

					m_nowScroll = false;
					m_touchTrigger = false;

					int panelInIndex = 0;
					foreach(StgPanel panel in m_panelList)
					{
						// Each panel is hidden again and delayed by 0.1 s times its list position,
						// so the panels appear one after another.
						panel.visible = false;
						float waitTime = kWaitStgPanelInOut * panelInIndex;
						panel.PlayAnim(StgPanel.eAnim.In, waitTime);
						panelInIndex++;
					}
					break;

				case StgSelectWindowTask.ePhase.Main:

					// From the tutorial's back-button step onward, the panels stay untouchable.
					if(m_director.IsTutorial() && m_director.GetTutoStep() >= ETutoStep.StgSel_AnnoPush_Back)
					{
						this.setAllStgPanelTouchEnable(false);
					}
					else
					{
						this.setAllStgPanelTouchEnable(true);
					}
					break;

				// Panelが引っ込みます
				case StgSelectWindowTask.ePhase.PanelOut:
					int panelOutIndex = 0;
					foreach(StgPanel panel in m_panelList)
					{
						float waitTime = kWaitStgPanelInOut * panelOutIndex;
						panel.PlayAnim(StgPanel.eAnim.Out, waitTime);
						panelOutIndex++;
					}

					break;

				case StgSelectWindowTask.ePhase.Close:
					this.Close();
					break;

				case StgSelectWindowTask.ePhase.FadeOut:
					// FadeOut's per-frame work waits for this fade before changing scene.
					SystemManager.FadeOut(EFadeType.MASTER, UserDefine.kDefaultFadeTime);
					break;

				case StgSelectWindowTask.ePhase.End:
					break;
			}

			m_nowPhase = next;
		}

		protected override void myDestroy()
		{
			foreach(StgPanel panel in m_panelList)
			{
				panel.Destroy();
			}
		}

		/// <summary>
		/// The ranking button keeps its authored offset from the title bar while both follow the
		/// parent position.
		/// </summary>
		protected override void showCloseUpdatePos(Vector3 parentLocalPos)
		{
			getObj(StgSelectWindowTask.eObj.ButtonRanking).transform.localPosition 
				= parentLocalPos + m_uiStgSel.GetInitLocalPos(UISelect.eRootType.ButtonRanking);
			getObj(StgSelectWindowTask.eObj.TitleBar).transform.localPosition 
				= parentLocalPos;
		}
		
		protected override void setButtonTouchFlg(bool yesTouch)
		{
			if(getObj(StgSelectWindowTask.eObj.ButtonRanking).collider != null)
			{
				getObj(StgSelectWindowTask.eObj.ButtonRanking).collider.enabled = yesTouch;
			}
		}

		/// <summary>
		/// WillShow activates the whole UI but hides the panel template and everything under the
		/// grid except the grid object itself, so no stale entries show before PanelIn rebuilds
		/// them.
		/// </summary>
		protected override void setMsg(PlazaSubWindowTask.eMsg msg)
		{
			switch(msg)
			{
				case PlazaSubWindowTask.eMsg.WillShow:
					m_uiStgSel.SetActiveRecursively(true);
					m_uiStgSel.SetVisible(UISelect.eRootType.PanelStg, false);
					m_grid.gameObject.SetActiveRecursively(false);
					m_grid.gameObject.active = true;
					m_director.SetVisibleMoneyPanel(true);
					m_director.SetVisibleLvGauge(true);
					break;

				case PlazaSubWindowTask.eMsg.Showed:
					this.changePhase(StgSelectWindowTask.ePhase.PanelIn);
					break;

				case PlazaSubWindowTask.eMsg.WaitClose:
					// An external close request plays the out-animation with mode Close, which
					// leads PanelOut to End; a window already in its own Close phase is left
					// alone.
					if(m_nowPhase != StgSelectWindowTask.ePhase.Close)
					{
						m_mode = StgSelectWindowTask.eMode.Close;
						this.changePhase(StgSelectWindowTask.ePhase.PanelOut);
					}
					break;

				case PlazaSubWindowTask.eMsg.Closed:
					m_uiStgSel.SetActiveRecursively(false);
					break;
			}

			if(msg == PlazaSubWindowTask.eMsg.Closed)
			{
				this.SetEnd();
			}
		}

		/// <summary>
		/// The base class keeps waiting while this returns true, which is until the phase reaches
		/// End.
		/// </summary>
		protected override bool CloseWait()
		{
			return m_nowPhase != StgSelectWindowTask.ePhase.End;
		}

		/// <summary>
		/// Returns true for an empty list, so a list with no panels moves through PanelIn and
		/// PanelOut at once.
		/// </summary>
		private bool isAllStgPanelInOutFinish()
		{
			int endNum = 0;
			foreach(StgPanel panel in m_panelList)
			{
				if(panel.IsPlayingAnim() == false)
				{
					endNum++;
				}
			}

			return endNum == m_panelList.Count;
		}

		private void setAllStgPanelTouchEnable(bool enable)
		{
			foreach(StgPanel panel in m_panelList)
			{
				panel.SetTouchEnable(enable);
			}
		}

		private void deleteAllPanel()
		{
			foreach(StgPanel panel in m_panelList)
			{
				panel.Destroy();
			}

			m_panelList.Clear();
		}

		#endregion
	}

}	// namespace StgSelect
