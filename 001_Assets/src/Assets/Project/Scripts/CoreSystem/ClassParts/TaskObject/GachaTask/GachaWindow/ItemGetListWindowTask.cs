/*
 * Shows a scrollable grid of several obtained items, with one ItemPanel per ItemData filled from
 * the plaza parameter tables. start() builds the panels under a grid, decides whether scrolling is
 * allowed from the item count, and hides the window. Show() and Close() request steps that
 * update() applies through changeStep. The steps run Show (bg_in animation), Main (panels visible,
 * drag-to-scroll, and close on the common button or back), Close (bg_out animation) and CloseWait,
 * after which the task ends. Every panel is updated each frame regardless of step.
 */
using UnityEngine;

/// <summary>
/// 複数アイテム取得　ウィンドウ
/// </summary>
public class ItemGetListWindowTask : SubWindowBaseTask
{
	//============================================
	// 定数
	//============================================
	// スクロール可能な数
	const int kScrollEnableNum = 6;
	
	//============================================
	// 内部定数
	//============================================
	private enum eStep
	{
		None = 0,
		Show,
		Main,
		Close,
		CloseWait,
	};

	private enum eParts
	{
		ScrollPanel = 0,
		BG,

		Max,
	};
	private enum eAnim
	{
		BG_In = 0,
		BG_Out,

		Max,
	};
	
	//============================================
	// メンバ変数
	//============================================
	// 使用するオブジェクトの管理
	private GameObject		 m_root     = null;
	private GameObject[]	 m_aryParts = null;

	// ステップ
	private eStep m_nowStep  = eStep.None;
	private eStep m_nextStep = eStep.None;

	// タッチ用
	private bool	m_scrollEnable = false;

	// 共通オブジェクト
	private UICommonManager	m_uiCommon = null;
	private UICommonButtonCallback	m_callbackButton = null;

	// スクロールバー関連
	private UIDraggablePanel m_uiDrgPanel = null;
	private UIScrollBar		 m_scrollBar  = null;
	/// <summary>
	/// Divisor that turns drag distance into scrollbar value. It is set in changeStep(Show), and
	/// while it stays 0 update skips scrolling.
	/// </summary>
	private float		m_scrollRate = 0;

	// 横アイテム数
	private UIGrid m_grid = null;
	
	// 表示情報
	private Animation m_windowAnim = null;

	// アイテム用UIパネル
	private ItemPanel[] m_aryItemPanel = null;

	// アイテムデータ
	private ItemData[] m_aryDisplayItemDt = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="aryItemDt">演出情報</param>
	public ItemGetListWindowTask(ItemData[] aryItemDt)
	{
		m_aryDisplayItemDt = aryItemDt;
		
		m_nowStep = eStep.None;
		m_nextStep = eStep.None;
	}
	private GameObject getParts(eParts type)
	{
		return m_aryParts[(int)type];
	}

	//============================================
	// 継承メソッド
	//============================================
	protected override void start()
	{
		// 共通オブジェクト
		m_uiCommon = CoreGameManager.GetInstance().GetUICommonManager();
		m_callbackButton = CoreGameManager.GetInstance().GetUICommonButtonCallback();

		// ルートオブジェクト取得
		m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.GacyaWindow_B);

		// パーツオブジェクト取得
		string[] partsName =
		{
			"scllor_panel",
			"win",
		};
		m_aryParts = new GameObject[(int)eParts.Max];
		for (int i = 0; i < m_aryParts.Length; ++i)
		{
			m_aryParts[i] = Common.Utility.Find(m_root, partsName[i]);
		}

		// ドラッグ無効でも取れるのでやる
		m_uiDrgPanel = getParts(eParts.ScrollPanel).GetComponent<UIDraggablePanel>();
		if (m_uiDrgPanel.verticalScrollBar != null)
		{
			m_scrollBar = m_uiDrgPanel.verticalScrollBar;
			m_scrollBar.scrollValue = 0.0f;
		}

		// グリッド取得
		GameObject gridItemObj = Common.Utility.Find(getParts(eParts.ScrollPanel), "pos");
		m_grid = gridItemObj.GetComponent<UIGrid>();

		// アニメーション取得
		m_windowAnim = m_root.animation;

		// スクロール可能な値になっているか
		m_scrollEnable = (m_aryDisplayItemDt.Length >= kScrollEnableNum);

		m_uiDrgPanel.enabled = m_scrollEnable;
		if (m_scrollBar != null)
		{
			m_scrollBar.enabled = m_scrollEnable;
		}

		// スクロールバーが使えない場合は
		// 位置調整できないのでX値調整
		Vector3 pos = m_grid.transform.localPosition;
		if (m_scrollEnable == true)
		{
			// Scrollable lists sit 10 units left of a non-scrolling list.
			pos.x = -10.0f;
		}
		else
		{
			pos.x = 0.0f;
		}
		m_grid.transform.localPosition = pos;

		// ドラッグしてスクロールエリア内で移動していない場合が
		// あったりするので、最初に戻しておく
		m_uiDrgPanel.transform.localPosition = Vector3.zero;
		
		// アイテム用UIパネル
		GameObject itemPanelRoot;
		itemPanelRoot = m_uiCommon.GetRootObj(UICommonManager.eRootType.ItemPanel);
		m_aryItemPanel = new ItemPanel[m_aryDisplayItemDt.Length];
		PlazaParamManager paramMng = PlazaDirector.GetParamManager();

		for (int i = 0; i < m_aryItemPanel.Length; ++i)
		{
			ItemPanel item = new ItemPanel();
			item.Init(itemPanelRoot);

			// Without a parameter manager a panel gets no name, rarity or picture and is only
			// attached to the grid.
			if (paramMng != null)
			{
				int id = m_aryDisplayItemDt [i].id;
				EItemCategory category = m_aryDisplayItemDt [i].category;
				// Defaults kept for categories other than Huku and Acce.
				int rarity = 1;
				uint picID = 0;

				switch (category) {
					case EItemCategory.Huku:
						ParamHuku paramHuku = paramMng.getParamHuku (id);
						rarity = paramHuku.rarity;
						picID = ( uint )paramHuku.picID;
						break;
					case EItemCategory.Acce:
						ParamAcce paramAcce = paramMng.getParamAcce (id);
						rarity = paramAcce.rarity;
						picID = ( uint )paramAcce.picID;
						break;
				}

				string itemName = CoreGameManager.GetItemName (category, id);
				item.SetItemName (itemName);
				item.SetRarity (rarity);
				item.SetNewMark (m_aryDisplayItemDt[i].visibleNew);

				ParamIcon paramIcon =
					paramMng.getParamIcon (id, category);
				item.SetItemPicture (category,
				                     picID,
				                     paramIcon);
			}
			item.SetParent(m_grid.transform);
			m_aryItemPanel[i] = item;
		}

		// gridを再展開（配置整理）
		m_grid.repositionNow = true;
		
		// Hidden until Show() requests the Show step.
		m_root.SetActiveRecursively(false);
		
	}
	protected override void update()
	{
		switch (m_nowStep)
		{
		// 表示アニメーション
		case eStep.Show:
			if (IsShowCloseFinish() == true)
			{
				m_nextStep = eStep.Main;
			}
			break;
		// 通常
		case eStep.Main:
			InputManager input = SystemManager.GetInputManager();

			if (m_scrollEnable == true)
			{
				if (input.IsPress(EInputCode.DECISION) == true)
				{
					// Scrolling follows the touch only while the decision input is held.
					Vector2 drag = input.GetTouchDeltaPositionRate();

					// 上下にスクロールバーの変更する
					if (m_scrollBar != null && m_scrollRate > 0.0f)
					{
						// With m_scrollRate 600, a drag of 6 in y moves scrollValue by 0.01.
						m_scrollBar.scrollValue += (drag.y / m_scrollRate);
					}
				}
			}

			// 共通ボタン押したら閉じる
			// 戻るでも閉じる
			if (m_callbackButton.GetPushFlg() == UICommonButtonCallback.ePush.Yes ||
				SystemManager.GetInputManager().IsTrigger(EInputCode.ANDROID_BACK) == true)
			{
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				Close();
			}
			// The flag is cleared every Main frame, so a single push acts at most once.
			m_callbackButton.PushFlgClear();
			break;
		// 終了アニメーション
		case eStep.Close:
			if (IsShowCloseFinish() == true)
			{
				m_nextStep = eStep.CloseWait;
			}
			break;
		case eStep.CloseWait:
			// 終わり
			SetEnd();
			break;
		}

		// 次のステップに変更する
		if (m_nextStep != eStep.None)
		{
			changeStep(m_nextStep);
			m_nextStep = eStep.None;
		}

		// Runs in every step, including while panels are hidden.
		foreach(ItemPanel panel in m_aryItemPanel)
		{
			panel.Update();
		}
	}
	protected override void destroy()
	{
		foreach(ItemPanel panel in m_aryItemPanel)
		{
			panel.Destroy();
		}
		m_aryItemPanel = null;

		m_aryDisplayItemDt = null;
	}
	/// <summary>
	/// ステップ変更
	/// </summary>
	/// <param name="next"></param>
	private void changeStep(eStep next)
	{
		switch (next)
		{
		// 表示アニメーション
		case eStep.Show:
			m_root.SetActiveRecursively(true);

			if (m_scrollEnable == true && m_scrollBar != null)
			{
				// 最大スクロール幅の算出
				float height = 0.0f;
				foreach(ItemPanel panel in m_aryItemPanel)
				{
					height += panel.GetHeight();
				}

				// スクロール部分の大きさで計算
				m_scrollRate = (1 - m_scrollBar.barSize) * height;
			}
			else if (m_scrollBar != null)
			{
				m_scrollBar.gameObject.SetActiveRecursively(false);
			}
			
			// 見えなくする
			foreach(ItemPanel panel in m_aryItemPanel)
			{
				// Panels stay hidden during bg_in and appear when Main starts.
				panel.visible = false;
			}

			// アニメーション開始
			playAnimBG(eAnim.BG_In);
			break;
		// 通常
		case eStep.Main:
			SystemManager.GetSoundManager().PlaySE(ESEId.SEID_028);

			foreach(ItemPanel panel in m_aryItemPanel)
			{
				panel.visible = true;
			}
			break;
		// 終了アニメーション
		case eStep.Close:
			// アニメーション開始
			playAnimBG(eAnim.BG_Out);
			break;
		// 終了待ち
		case eStep.CloseWait:
			foreach(ItemPanel panel in m_aryItemPanel)
			{
				panel.visible = false;
			}
			m_root.SetActiveRecursively(false);
			break;
		}

		m_nowStep = next;
	}
	/// <summary>
	/// アニメーションの再生
	/// </summary>
	/// <param name="anim">アニメーションの種類</param>
	private void playAnimBG(eAnim anim)
	{
		string[] animName =
		{
			"bg_in",
			"bg_out",
		};

		// アニメーション開始
		m_windowAnim.Play(animName[(int)anim]);
	}
	/// <summary>
	/// 背景アニメーションが再生されているかどうか
	/// </summary>
	/// <returns></returns>
	private bool isPlayingAnimBG()
	{
		return m_windowAnim.isPlaying;
	}

	//============================================
	// 継承インターフェース
	//============================================
	/// <summary>
	/// 表示
	/// </summary>
	public override void Show()
	{
		m_nextStep = eStep.Show;
	}
	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close()
	{
		m_nextStep = eStep.Close;
	}
	/// <summary>
	/// 表示したかどうか
	/// </summary>
	public override bool IsShow()
	{
		return m_nowStep == eStep.Main;
	}
	/// <summary>
	/// 閉じ終わったかどうか
	/// </summary>
	public override bool IsShowCloseFinish()
	{
		// Because both bg_in and bg_out go through m_windowAnim, this serves as the finished check
		// for opening and closing alike.
		return !isPlayingAnimBG();
	}
}
