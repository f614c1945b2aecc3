/*
 * Shows a confirmation window with a message and an optional title bar, both taken from InitData
 * and written to the labels in start(). Show() and Close() request steps that update() applies
 * through changeStep. The steps run Show (open tween), Main, Close (close tween) and CloseWait,
 * after which the task ends. In Main only the back input closes the window here.
 */
using UnityEngine;

/// <summary>
/// 確認ウィンドウ
/// </summary>
public class ConfirmWindowTask : SubWindowBaseTask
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
		Button = 0,
		Window,
		TitleBarL,
		TitleBarR,

		Max,
	};
	private enum eLabel
	{
		Title = 0,
		Message,

		Max,
	};

	//============================================
	// 公開クラス
	//============================================
	public class InitData
	{
		public string title;
		public string mainText;
		/// <summary>
		/// When true, the title label and both title bar halves are hidden and title is never
		/// written.
		/// </summary>
		public bool noTitleBar = false;
	};
	
	//============================================
	// メンバ変数
	//============================================
	// 使用するオブジェクトの管理
	private GameObject		 m_root     = null;
	private GameObject[]	 m_aryParts = null;
	private UILabel[]	m_aryLabel = null;

	// ステップ
	private eStep m_nowStep  = eStep.None;
	private eStep m_nextStep = eStep.None;

	// 共通オブジェクト
	private UICommonManager m_uiCommon = null;
	private UITweener m_windowAnim = null;

	// 表示情報
	private InitData m_data = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="initData">表示情報</param>
	public ConfirmWindowTask(InitData initData)
	{
		m_data = initData;
		
		m_nowStep = eStep.None;
		m_nextStep = eStep.None;
	}
	private GameObject getParts(eParts type)
	{
		return m_aryParts[(int)type];
	}
	private UILabel getLabel(eLabel type)
	{
		return m_aryLabel[(int)type];
	}

	//============================================
	// 継承メソッド
	//============================================
	protected override void start()
	{
		// 共通オブジェクト
		m_uiCommon = CoreGameManager.GetInstance().GetUICommonManager();

		// ルートオブジェクト取得
		m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.ConfirmWindow);

		// パーツオブジェクト取得
		string[] partsName =
		{
			"button",
			"win_1",
			"win_1/win_midashi_l",
			"win_1/win_midashi_r",
		};
		m_aryParts = new GameObject[(int)eParts.Max];
		for (int i = 0; i < m_aryParts.Length; ++i)
		{
			m_aryParts[i] = Common.Utility.Find(m_root, partsName[i]);
		}

		// ラベルオブジェクト取得
		string[] labelName =
		{
			"txt_midashi",
			"txt_mees",
		};
		GameObject parentPartsObj = getParts(eParts.Window);

		m_aryLabel = new UILabel[(int)eLabel.Max];
		for (int i = 0; i < m_aryLabel.Length; ++i)
		{
			GameObject labelObj = Common.Utility.Find(parentPartsObj, labelName[i]);
			m_aryLabel[i] = labelObj.GetComponent<UILabel>();
		}

		// ウィンドウアニメーター取得
		m_windowAnim = m_root.GetComponent<UITweener>();

		// 表示文章
		getLabel(eLabel.Message).text = m_data.mainText;
		// Applied here and again at Show, because activating the root recursively also turns the
		// hidden title parts back on.
		if (m_data.noTitleBar)
		{
			setTitleBarVisible(false);
		}
		else
		{
			getLabel(eLabel.Title).text = m_data.title;
		}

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
			// 戻るで閉じる
			if (SystemManager.GetInputManager().IsTrigger(EInputCode.ANDROID_BACK) == true)
			{
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				Close();
				// Returning skips the pending-step check, so the Close step is applied on the next
				// frame instead of this one.
				return;
			}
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

	}
	protected override void destroy()
	{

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

			// Must come after SetActiveRecursively(true), which would otherwise leave the title
			// parts visible even with noTitleBar set.
			setTitleBarVisible(!m_data.noTitleBar);

			// アニメーション開始
			m_windowAnim.Play(true);
			break;
		// 通常
		case eStep.Main:
			break;
		// 終了アニメーション
		case eStep.Close:
			// アニメーション開始
			m_windowAnim.Play(false);
			break;
		// 終了待ち
		case eStep.CloseWait:
			m_root.SetActiveRecursively(false);
			break;
		}

		m_nowStep = next;
	}
	/// <summary>
	/// タイトル部分の表示不表示設定
	/// </summary>
	/// <param name="visible"></param>
	private void setTitleBarVisible(bool visible)
	{
		// The title label and the left and right bar pieces are always switched together.
		getLabel(eLabel.Title).gameObject.active = visible;
		getParts(eParts.TitleBarR).gameObject.active = visible;
		getParts(eParts.TitleBarL).gameObject.active = visible;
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
		// The window tweener's enabled flag is used as the still-playing signal for both opening
		// and closing.
		return !m_windowAnim.enabled;
	}
}
