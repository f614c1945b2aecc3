/*
 * Plays the experience-gain popup: after the window opens, hearts fall in, the gauge fills from
 * nowGaugeRate toward afterGaugeRate, and each gained level triggers a level-up effect that resets
 * the gauge and raises the label before filling resumes. Show() and Close() only request a step,
 * and update() runs the current step before passing any requested step to changeStep, which does
 * that step's entry work and records it. Steps run Show, Heart, GaugeUp, then LevelUp and GaugeUp
 * once per gained level, then Wait, Close and CloseWait, after which SetEnd ends the task. The
 * decision input during Heart or GaugeUp runs skip, which plays out the remaining level-ups at
 * once and jumps to Wait.
 */
using UnityEngine;

public class ExpUpWindowTask : SubWindowBaseTask
{
	//============================================	
	// 定数
	//============================================
	// レベルアップゲージ変更時間
	const float kGaugeUpTime = 0.3f;
	// 演出後の待ち時間
	const float kWaitTime = 1.0f;

	//--------------------------------------------
	// 外部から影響が出たらいけない定数
	//--------------------------------------------
	// レアリティ　とハートの数を合わせている
	private const int kUnitRarityHeart = 2;
	// レベル数の大きさ
	private const float kLevelNumberScale = 80f;

	//============================================
	// 内部定数
	//============================================
	private enum eStep
	{
		None = 0,
		Show,
		Heart,
		GaugeUp,
		LevelUp,
		Wait,
		Close,
		CloseWait,
	};

	private enum eParts
	{
		Gauge = 0,
		Window,

		Max,
	};
	private enum eLabel
	{
		Level = 0,

		Max,
	};
	//============================================
	// 公開クラス
	//============================================
	public class Data
	{
		public float nowGaugeRate;
		/// <summary>
		/// Measured from the current level, so each whole unit above 1 is a level-up still to come:
		/// 2.4 with addLevel 2 fills two full levels and ends at 0.4 on the level two higher.
		/// </summary>
		public float afterGaugeRate;
		public int nowLevel;
		public int addLevel;
		public int maxLevel;
	};
	
	//============================================
	// メンバ変数
	//============================================
	// 使用するオブジェクトの管理
	private GameObject		m_root     = null;
	private GameObject[]	m_aryParts = null;
	private UILabel[]	m_aryLabel = null;

	// ステップ
	private eStep m_nowStep  = eStep.None;
	private eStep m_nextStep = eStep.None;

	// 各部アニメーション情報
	private Data m_data		= null;
	private float m_timer	= 0;       // タイマー 

	// 表示情報
	private int m_addLevel        = 0; // 増えたレベル数
	private int m_nowLevel        = 0; // 今のレベル

	// 共通オブジェクト
	private UICommonManager m_uiCommon = null;
	private UITweener		m_windowAnim = null;
	private UIFilledSprite m_gauge = null;
	private int m_effCamID = -1;
	private EffectObj m_effObj = null;

	// データ
	private float m_nowGaugeRate   = 0; // 現在のレベルのゲージの比率
	private float m_afterGaugeRate = 0; // 最後のレベルのゲージの比率

	// 外部アクセス
	private PresentWindowTask m_presentWindow = null;

	// 生成ハート
	private UICommonObjExpHeart[] m_aryHeart = null;

	/// <summary>
	/// Multiplied by kUnitRarityHeart to give the heart count, so rarity 3 makes 6 hearts.
	/// </summary>
	private int m_itemRarity = 0;
	private int m_selMyUsaID = -1;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="initData">演出情報</param>
	public ExpUpWindowTask(Data initData, int itemRarity, int selMyUsaID)
	{
		m_data = initData;
		m_itemRarity = itemRarity;
		m_selMyUsaID = selMyUsaID;
		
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
		m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.ExpUpWindow);

		// パーツオブジェクト取得
		string[] partsName =
		{
			"usa_gauge_change",
			"win_1",
		};
		m_aryParts = new GameObject[(int)eParts.Max];
		for (int i = 0; i < m_aryParts.Length; ++i)
		{
			m_aryParts[i] = Common.Utility.Find(m_root, partsName[i]);
		}

		// ラベルオブジェクト取得
		string[] labelName =
		{
			"level_num",
		};
		GameObject parentPartsObj = getParts(eParts.Gauge);

		m_aryLabel = new UILabel[(int)eLabel.Max];
		for (int i = 0; i < m_aryLabel.Length; ++i)
		{
			GameObject labelObj = Common.Utility.Find(parentPartsObj, labelName[i]);
			m_aryLabel[i] = labelObj.GetComponent<UILabel>();
		}

		// ウィンドウアニメーター取得
		m_windowAnim = m_root.GetComponent<UITweener>();

		getParts(eParts.Gauge).transform.localScale = Vector3.one;
		getLabel(eLabel.Level).transform.localScale = new Vector3(kLevelNumberScale, kLevelNumberScale, 1.0f);

		GameObject bar = Common.Utility.FindChild(getParts(eParts.Gauge), "bar");
		m_gauge = bar.GetComponent<UIFilledSprite>();

		// 情報取っておく
		m_addLevel = m_data.addLevel;
		m_nowLevel = m_data.nowLevel;
		m_nowGaugeRate = m_data.nowGaugeRate;
		m_afterGaugeRate = m_data.afterGaugeRate;
		m_gauge.fillAmount = m_nowGaugeRate;
		// Already at max level, so the label shows the max-level system message instead of a
		// number.
		if (m_data.maxLevel == m_nowLevel)
		{
			getLabel(eLabel.Level).text = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.LEVEL_MAX);
		}
		else
		{
			getLabel(eLabel.Level).text = m_nowLevel.ToString();
		}

		m_effObj = null;
		// The effect camera, effect object and level-up sound exist only when a level is gained,
		// and initStepLevelUp, which plays m_effObj, is reached only while m_addLevel is above
		// zero.
		if (m_addLevel > 0)
		{
			EffectManager eff = SystemManager.GetCoreGameManager().GetEffectManager();
			m_effCamID = eff.CreateEffectCamera(EObjectLayer.UpperEffect_21);

			eff.Load(EEffectType.LevelUp);
			m_effObj = eff.CreateEffectObj(EEffectType.LevelUp, EObjectLayer.UpperEffect_21);

			SystemManager.GetSoundManager().LoadSE(ESEId.SEID_026);
		}

		SystemManager.GetSoundManager().LoadSE(ESEId.SEID_025);

		// ハート作成
		{
			int heartNum = m_itemRarity * kUnitRarityHeart;

			m_aryHeart = new UICommonObjExpHeart[heartNum];
			for (int i = 0; i < m_aryHeart.Length; ++i)
			{
				m_aryHeart[i] = new UICommonObjExpHeart();
				m_aryHeart[i].SelfInit();
				// Each heart starts hidden and is registered as a child task; changeStep(Heart)
				// activates and launches them.
				m_aryHeart[i].active = false;

				this.AddTask<UICommonObjExpHeart>(m_aryHeart[i]);
			}
		}

		// The window stays hidden until Show() requests the Show step.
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
				m_nextStep = eStep.Heart;
			}
			break;
		// ハート表示
		case eStep.Heart:
			if (SystemManager.GetInputManager().IsTrigger(EInputCode.DECISION) == true)
			{
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				skip();
				break;
			}

			if (m_aryHeart[0].IsPlaying() == true)
			{
				break;
			}
			m_nextStep = eStep.GaugeUp;
			break;
		// ゲージアップ
		case eStep.GaugeUp:
			if (SystemManager.GetInputManager().IsTrigger(EInputCode.DECISION) == true)
			{
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				skip();
				break;
			}

			m_timer += Time.deltaTime;

			// rate reaches 1 after kGaugeUpTime (0.3 s). Mathf.Lerp clamps its t, so frames past
			// that point keep the fill at m_afterGaugeRate.
			float rate = m_timer / kGaugeUpTime;

			m_gauge.fillAmount = Mathf.Lerp(m_nowGaugeRate, m_afterGaugeRate, rate);
			if (rate >= 1.0f)
			{
				// Levels are left, so LevelUp resets the gauge and returns here; GaugeUp therefore
				// runs once per gained level plus once for the remainder.
				if (m_addLevel > 0)
				{
					m_nextStep = eStep.LevelUp;
				}
				else
				{
					m_nextStep = eStep.Wait;
				}
			}
			break;
		// レベルアップ演出
		case eStep.LevelUp:
			// テキストアニメーション中なら進めない
			if (getLabel(eLabel.Level).animation.isPlaying == true)
			{
				break;
			}
			// ゲージアニメーション中なら進めない
			if (getParts(eParts.Gauge).animation.isPlaying == true)
			{
				break;
			}
			// changeStep(GaugeUp) zeroes m_timer, so the next fill starts from the new
			// m_nowGaugeRate.
			m_nextStep = eStep.GaugeUp;
			break;
		// 表示後の待ち
		case eStep.Wait:
			if (SystemManager.GetInputManager().IsTrigger(EInputCode.DECISION) == true)
			{
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				Close();
				break;
			}

			m_timer += Time.deltaTime;
			// Closes by itself after kWaitTime (1 s) unless the decision input closed it first.
			if (m_timer >= kWaitTime)
			{
				Close();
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
		// m_effObj is set only when levels were gained, and the effect camera is created in that
		// same case, so both are released together.
		if (m_effObj != null)
		{
			m_effObj.Destroy();
			m_effObj = null;

			SystemManager.GetCoreGameManager().GetEffectManager().ReleaseEffectCamera(m_effCamID);
		}

		heartAllClear();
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

			// アニメーション開始
			m_windowAnim.Play(true);
			break;
		// ハート表示
		case eStep.Heart:
			// 開始地点
			Vector3 start = new Vector3(0, 330f, 0); 
			// 終了地点
			Vector3 end = new Vector3(0, -80f, 0);
			// Hearts travel from y 330 to y -80. Even indices drift left and odd indices drift
			// right, and each starts 0.05 s after the previous one, so heart 3 starts 0.15 s after
			// heart 0.
			for (int i = 0; i < m_aryHeart.Length; ++i)
			{
				m_aryHeart[i].active = true;

				Vector3 move;
				if (i % 2 == 0)
				{
					move = Vector3.left;
				}
				else
				{
					move = Vector3.right;
				}

				m_aryHeart[i].Play(start, end, 0.05f * i, move);
			}
			break;
		// ゲージアップ
		case eStep.GaugeUp:
			m_timer = 0;
			break;
		// レベルアップ演出
		case eStep.LevelUp:
			initStepLevelUp();
			break;
		// 表示後の待ち
		case eStep.Wait:
			m_timer = 0;
			break;
		// 終了アニメーション
		case eStep.Close:
			// アニメーション開始
			m_windowAnim.Play(false);
			break;
		// 終了待ち
		case eStep.CloseWait:
			// Checks m_data.addLevel because m_addLevel has been counted down to zero by now; this
			// matches the condition under which start() loaded SEID_026.
			if (m_data.addLevel > 0)
			{
				SystemManager.GetIO().Release(EResource.SE, (uint)ESEId.SEID_026);
			}

			SystemManager.GetIO().Release(EResource.SE, (uint)ESEId.SEID_025);

			m_root.SetActiveRecursively(false);
			break;
		}

		m_nowStep = next;
	}
	// レベルアップの初期化
	private void initStepLevelUp()
	{
		PlazaDirector plaza = PlazaDirector.GetInstance();
		if (plaza != null)
		{
			plaza.DressUpActMyUsakore(m_selMyUsaID, PlazaUsakore.eDressUpAct.Happy);
		}

		m_timer = 0;
		m_effObj.Play();

		SystemManager.GetSoundManager().PlaySE(ESEId.SEID_026);

		// レベルアップ
		m_nowLevel++;
		m_addLevel--;
		if (m_addLevel < 0)
		{
			m_addLevel = 0;
		}

		// ゲージとレベルの設定
		if (m_data.maxLevel == m_nowLevel)
		{
			m_nowGaugeRate	 = 1.0f;
			m_afterGaugeRate = m_nowGaugeRate;

			getLabel(eLabel.Level).text = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.LEVEL_MAX);
		}
		else
		{
			m_nowGaugeRate = 0;
			// Carries the surplus into the new level: with after 2.4, the first level-up leaves
			// 1.4, the second leaves 0.4, and the last GaugeUp fills 0 to 0.4.
			m_afterGaugeRate = m_afterGaugeRate - 1.0f;

			getLabel(eLabel.Level).text = m_nowLevel.ToString();
		}
		m_gauge.fillAmount = m_nowGaugeRate;

		// 演出開始
		getLabel(eLabel.Level).animation.Play();
		getParts(eParts.Gauge).animation.Play();
	}
	// スキップ
	private void skip()
	{
		heartAllClear();
		
		// Runs all remaining level-ups in one frame, updating the level, rates and label exactly
		// as the step-by-step path would.
		while (m_addLevel > 0)
		{
			initStepLevelUp();
		}

		// Lerp with t = 1 returns m_afterGaugeRate, which is the final fill.
		m_gauge.fillAmount = Mathf.Lerp(m_nowGaugeRate, m_afterGaugeRate, 1.0f);

		m_nextStep = eStep.Wait;
	}
	// ハートを終了して削除
	private void heartAllClear()
	{
		// skip and destroy both call this, so the second call finds null and returns.
		if (m_aryHeart == null)
		{
			return;
		}

		for (int i = 0; i < m_aryHeart.Length; ++i)
		{
			m_aryHeart[i].Destroy();
			m_aryHeart[i].SetEnd();
			m_aryHeart[i] = null;
		}

		m_aryHeart = null;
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
		// True only during GaugeUp, so it reads false while hearts fall, during LevelUp, and
		// during Wait.
		return m_nowStep == eStep.GaugeUp;
	}
	/// <summary>
	/// 閉じ終わったかどうか
	/// </summary>
	public override bool IsShowCloseFinish()
	{
		// The window tweener's enabled flag is used as the still-playing signal for both the open
		// and the close animation.
		return !m_windowAnim.enabled;
	}
}
