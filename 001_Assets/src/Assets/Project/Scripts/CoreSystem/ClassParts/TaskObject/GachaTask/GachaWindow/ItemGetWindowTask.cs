/*
 * Shows a window for one obtained item, filling a single ItemPanel from the plaza parameter
 * tables. The panel is parented above the window root rather than inside it, so lateUpdate copies
 * the window's marker position and animated scale onto the panel while the open and close tweens
 * run. Show() and Close() request steps that update() applies through changeStep. The steps run
 * Show, Main (close on the common button or back), Close and CloseWait, after which the task ends.
 */
using UnityEngine;

/// <summary>
/// ガチャ演出のウィンドウ　単数アイテム
/// </summary>
public class ItemGetWindowTask : SubWindowBaseTask
{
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
		BG = 0,
		ButtonRoot,
		ItemPanelPos,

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

	// 共通オブジェクト
	private UICommonManager	 m_uiCommon = null;
	private UICommonButtonCallback	 m_callbackButton = null;
	private UITweener m_windowAnim = null;

	// アイテム用UIパネル
	private ItemPanel m_itemPanel;

	// 表示アイテム情報
	private ItemData m_displayItemDt;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="itemDt">演出情報</param>
	public ItemGetWindowTask(ItemData itemDt)
	{
		m_displayItemDt = itemDt;
		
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
		m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.GacyaWindow_A);

		
		// パーツオブジェクト取得
		string[] partsName =
		{
			"win_1",
			"button",
			"pos",
		};
		m_aryParts = new GameObject[(int)eParts.Max];
		for (int i = 0; i < m_aryParts.Length; ++i)
		{
			m_aryParts[i] = Common.Utility.Find(m_root, partsName[i]);
		}

		// ウィンドウアニメーター取得
		m_windowAnim = m_root.GetComponent<UITweener>();

		// アイテム用UIパネル
		GameObject itemPanelRoot;
		itemPanelRoot = m_uiCommon.GetRootObj(UICommonManager.eRootType.ItemPanel);
		m_itemPanel = new ItemPanel();
		m_itemPanel.Init(itemPanelRoot);

		PlazaParamManager paramMng = PlazaDirector.GetParamManager();
		if (paramMng != null)
		{
			int id = m_displayItemDt.id;
			EItemCategory category = m_displayItemDt.category;
			// Defaults kept for categories other than Huku and Acce.
			int rarity = 1;
			uint picID = 0;

			switch (category)
			{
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
			m_itemPanel.SetItemName (itemName);
			m_itemPanel.SetRarity (rarity);
			m_itemPanel.SetNewMark(m_displayItemDt.visibleNew);


			ParamIcon paramIcon =
					paramMng.getParamIcon (id, category);
			m_itemPanel.SetItemPicture (category,
			                       picID,
			                       paramIcon);
		}

		// 親は一番上の階層
		m_itemPanel.SetParent(itemPanelRoot.transform.parent);

		// Gives the panel the marker position and the window's current scale before anything is
		// shown.
		updatePanelTransform();

		m_itemPanel.visible = false;
	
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

		m_itemPanel.Update();
	}
	/// <summary>
	/// While the window tween scales in or out, the panel follows it after this frame's animation;
	/// in Main the scale has settled and is left alone.
	/// </summary>
	protected override void lateUpdate()
	{
		switch (m_nowStep)
		{
		case eStep.Show:
			updatePanelTransform();
			break;
		case eStep.Close:
			updatePanelTransform();
			break;
		}
	}
	protected override void destroy()
	{
		m_itemPanel.Destroy();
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

			m_itemPanel.visible = true;
			// Zero scale keeps the panel from showing at full size before the first lateUpdate
			// copies the tween's scale.
			m_itemPanel.localScale = Vector3.zero;

			// アニメーション開始
			m_windowAnim.Play(true);
			break;
		// 通常
		case eStep.Main:
			SystemManager.GetSoundManager().PlaySE(ESEId.SEID_028);
			break;
		// 終了アニメーション
		case eStep.Close:
			// アニメーション開始
			m_windowAnim.Play(false);
			break;
		// 終了待ち
		case eStep.CloseWait:
			m_itemPanel.visible = false;
			m_root.SetActiveRecursively(false);
			break;
		}

		m_nowStep = next;
	}
	/// <summary>
	/// アイテムパネルの座標、スケール更新
	/// </summary>
	private void updatePanelTransform()
	{
		m_itemPanel.localPos = getParts(eParts.ItemPanelPos).transform.localPosition;
		// Uses the scale of the object the window tweener sits on, so the panel grows and shrinks
		// with the window.
		m_itemPanel.localScale = m_windowAnim.transform.localScale;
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
		return !m_windowAnim.enabled;
	}
}
