/*
 * Drives the result window shown at the end of a stage as a step-by-step state machine. The caller
 * fills a Data record through SetParam and calls Show. From that input the window works out the
 * total score and the coins earned, stores them, and saves the game. It then plays a count-up of
 * the pocket money and hands control to the common result buttons: retry, stage select, Twitter
 * and ranking. Show, Close and the Twitter/Facebook callbacks only request a step through
 * m_nextStep, and update applies that request once per frame through changeStep. In tutorial mode
 * the window shows a tutorial text and then points the guide hand at the stage-select button.
 */
using UnityEngine;
using MainGame;

namespace MainGame {
public class ResultWindowTask : SubWindowBaseTask {
	/// <summary>
	/// Input handed over by SetParam. score, rankBonus and noMissBonus add up to the total score,
	/// and stgScoreRate turns that total into coins.
	/// </summary>
	public class Data {
		public eResultType resultType;
		public EStageType stgType;
		public EStageLevel stgLev;
		public int score;				// スコア
		public ERank rank;				
		public int pocketMoney;			// ポケットマネー
		public int noMissBonus;			// ノーミスボーナス
		public int rankBonus;			// ランクボーナス
		public float stgScoreRate;		// ステージスコアレート
	}
		
	public enum eResultType {
		GameOver,
		Finish,
	}
	
	/// <summary>
	/// Each step has per-frame work in update and entry work in changeStep. None in m_nextStep
	/// means no transition is pending.
	/// </summary>
	private enum eStep {
		None,
		Show,
		GetScoreEffect,
		AddMoney,
		MainStart,
		Main,
		NetworkWait,
		TwitterWindow,
		SnsResultWindow,
		Close,
		CloseWait,
		TutoWait,
		TutoWindow,
		TutoAnnoPushStgSel,
	}
	
	/// <summary>
	/// The order must match the name table in start, because label i is looked up by the name at
	/// index i. Max sizes m_aryLabel.
	/// </summary>
	private enum eLabel {
		StgType_Level,
		GetMoney,
		GetMoneyTitle,
		PocketMoney,
		ValScore,
		TextScore,
		ValNoMissBonus,
		TextNoMissBonus,
		ValRankBonus,
		TextRankBonus,
		ValTotalScore,		// トータルスコア
		TextTotalScore,		// スコア合計
		Title,
		Max,
	}
	
	/// <summary>
	/// The order must match pathTbl in start (grid/1 to grid/4). Max sizes m_aryResultBtn.
	/// </summary>
	private enum eBtn {
		Facebook,
		Retry,
		Twitter,
		StgSel,
		Max,
	}
	
	/// <summary>
	/// Length of the pocket-money count-up in the AddMoney step.
	/// </summary>
	private const float kAddMoneyTime = 0.7f;	// スコア増え終わる時間(秒)
	
	/// <summary>
	/// Delay spent in GetScoreEffect before the count-up starts. TutoWait uses the same delay
	/// before the tutorial text.
	/// </summary>
	private const float kWaitTimeGetScore = 1.0f;

	MainGameDirector m_director;
	GameObject m_root;
	Vector3 m_rootInitLocalPos;
	eStep m_nowStep;
	/// <summary>
	/// Pending step, applied at the end of update and then reset to None. Only the last write in a
	/// frame takes effect.
	/// </summary>
	eStep m_nextStep;
	bool m_showFlg;
	Data m_data;
	
	int m_finalScore;		// トータルスコア
	int m_dispScore;		// リザルトウィンドウで表示するスコア
	ERank m_dispRank;		// リザルトウィンドウで表示するランク
	int m_dispPocketMoney;	// リザルトウィンドウで表示するポケットマネー
	int m_addMoney;			// 追加されるポケットマネー
	int m_dispAddMoney;		// リザルトウィンドウで表示するポケットマネー追加分
	
	float m_timer;
	
	GameObject m_effObj;
	
	// ラベル.ランク
	UISprite m_rankSpr;

	// 表示で使用するラベル
	UILabel[] m_aryLabel = new UILabel[(int)eLabel.Max];
	
	// リザルトボタンの座標
	Vector3 m_resultButtonPos;
	
	// テキストウィンドウ
	TextWindowTask m_textWindow = null;
	
	// 共通UI
	UICommonManager m_uiCommon;
	UICommonButtonCallback m_callbackButton;	// サブウィンドウを開いて、戻ってきた時のフラグチェック用
	
	// 表示切替
	GameObject m_buttonRoot;			// リザルトボタンのルートオブジェ
	Vector3 m_saveButtonPos;			// ごまかし制御を行う前の座標
	
	// リザルトボタン
	GameObject[] m_aryResultBtn;
	
	/// <summary>
	/// Holds kEffectID_Delete until Show creates an effect camera. destroy releases whatever ID is
	/// held at that point.
	/// </summary>
	int m_effCamID = MainGameDefine.kEffectID_Delete;
	EffectObj m_effect;
	
	GameObject m_guideHand;
	
	// ツイッター投稿ウィンドウ
	ConfirmPostWindowTask m_snsPostWindow;
	
	ITwitter m_twitter;
	string m_tweetText;
	
	/// <summary>
	/// Makes sure SendAllScore runs at most once per shown result, however often ranking is
	/// pressed. It is reset in the Show step.
	/// </summary>
	bool m_sendScore;
	
	public ResultWindowTask() {
		m_data = new Data();
	}
	
	UILabel getLabel(eLabel type) {
		return m_aryLabel[(int)type];
	}
	
	GameObject getResultBtn(eBtn type) {
		return m_aryResultBtn[(int)type];
	}
	
	/// <summary>
	/// Resolves all UI objects once, hides the result UI, and hooks up the Twitter callback. The
	/// window then stays in step None until Show is called.
	/// </summary>
	protected override void start() {
		m_updateChildTask = true;

		// ゲームマネージャの取得
		m_director = MainGameDirector.GetInstance();
		// UIハンドラの取得
		m_root = m_director.GetUIMainGame().GetRootObj(UIMainGame.eRootType.Result);
		
		// Without the result root, every later lookup is skipped and the fields stay unset.
		if(m_root == null) {
			Debug.LogWarning("MainGame.UIMainGame.eRootType.Result == NULL !!");
			return;
		}
		
		m_rootInitLocalPos = m_root.transform.localPosition;
		
		// ラベル取得
		m_rankSpr = Common.Utility.FindChild(m_root, "rank_pic").GetComponent<UISprite>();
		
		// Entry i names the child object of label eLabel i.
		string[] tbl = {
			"stagelevel",	// ステージ
			"kakutoku_usa_1",	// *個のウサを獲得した！
			"kakutoku_usa_2",
			"total_usa_1",	// ウサコインを*枚獲得した！
			"txt_bonus_score","txt_bonus_score_mess",	// 合計スコア
			"txt_bonus_nomiss","txt_bonus_nomiss_mess",	// ノーミスボーナス
			"txt_bonus_rank","txt_bonus_rank_mess",		// ランクボーナス
			"txt_bonus_totalscore","txt_bonus_totalscore_mess",	// トータルスコア.スコア合計
			"txt_result_midashi",			// 仕掛け警告.機雷.ステージ〜見事達成！
		};
		
		for(int i = 0;i < (int)eLabel.Max;i++) {
			GameObject work = Common.Utility.FindChild(m_root, tbl[i]);
			m_aryLabel[i] = work.GetComponent<UILabel>();
			
			// A missing label is only logged, and only in debug builds.
			if(m_aryLabel[i] == null) {
				if(Debug.isDebugBuild) {
					Debug.LogWarning("Label NULL !! index = "+i);
				}
			}
		}
		
		// リザルトボタンの座標保存
		m_resultButtonPos = Common.Utility.FindChild(m_root, "button").transform.localPosition;
		
		m_effObj = Common.Utility.FindChild(m_root, "ef_kira");
		
		// UI共通.取得
		m_uiCommon = UICommonManager.GetInstance();
		// 共通ガコン.押下コールバック
		m_callbackButton = CoreGameManager.GetInstance().GetUICommonButtonCallback();

		m_buttonRoot = m_uiCommon.GetRootObj(UICommonManager.eRootType.ButtonList_Result);

		// ボタン配列
		m_aryResultBtn = new GameObject[(int)eBtn.Max];
		// Entry i is the path of button eBtn i under the common result button root.
		string[] pathTbl = {
			"grid/1",
			"grid/2",
			"grid/3",
			"grid/4",
		};

		for(int i = 0;i < m_aryResultBtn.Length;i++) {
			m_aryResultBtn[i] = Common.Utility.FindChild(m_buttonRoot, pathTbl[i]);
		}

		// 表示中フラグオフ
		m_nowStep = m_nextStep = eStep.None;
		m_showFlg = false;
		// The result UI stays hidden until the Show step turns it on.
		m_director.GetUIMainGame().SetVisibleResult(false);
		
		// The guide hand is turned upside down (180 degrees about z) and kept hidden until the
		// TutoAnnoPushStgSel step places it.
		if(m_director.IsTutorial()) {
			m_guideHand = m_uiCommon.GetRootObj(UICommonManager.eRootType.GuideHand);
			m_guideHand.transform.rotation = Quaternion.AngleAxis(180.0f, Vector3.forward);
			m_guideHand.SetActiveRecursively(false);
		}
		
		CoreGameManager coreManager = SystemManager.GetCoreGameManager();
		m_twitter = coreManager.GetTwitter();
		// CallBackTwitter does not act directly; it only sets m_nextStep.
		m_twitter.SetCallBack(this.CallBackTwitter);

		m_tweetText = string.Empty;
	}

	protected override void update() {
		// ステート更新
		switch(m_nowStep) {
		// While the window animation plays, the button root follows the root's y. Once
		// IsShowCloseFinish reports the animation stopped, the window counts as shown.
		case eStep.Show:
			updateButtonPos();
		
			// 終了待ち
			if(!IsShowCloseFinish()) break;
			
			m_showFlg = true;
			m_nextStep = eStep.GetScoreEffect;
			break;
			
		case eStep.GetScoreEffect:
			// Pressing decision here skips both the delay and the count-up. MainStart then sets
			// the final money value.
			if(SystemManager.GetInputManager().IsTrigger(EInputCode.DECISION)) {
				m_nextStep = eStep.MainStart;
				break;
			}
			
			m_timer += Time.deltaTime;
			
			if(m_timer >= kWaitTimeGetScore) {
				m_nextStep = eStep.AddMoney;
			}
			break;
			
		case eStep.AddMoney:
			// 決定で即時終了
			if(SystemManager.GetInputManager().IsTrigger(EInputCode.DECISION)) {
				// Jumps the display straight to the final pocket money.
				m_dispPocketMoney = m_data.pocketMoney + m_addMoney;
				updateDispLabel(eLabel.PocketMoney);
				m_nextStep = eStep.MainStart;
				break;
			}

			m_timer += Time.deltaTime;
			
			// Example: m_addMoney 650, timer 0.35 s gives t = 0.5, so 325 is shown as added. t is
			// clamped at 1 so the display never passes the total.
			float t = m_timer / kAddMoneyTime;
			if(t > 1.0f) {
				t = 1.0f;
			}
			
			// The cast truncates, so the full amount appears only on the frame where t reaches 1.
			m_dispAddMoney = (int)(m_addMoney * t);
			m_dispPocketMoney = m_data.pocketMoney + m_dispAddMoney;
			updateDispLabel(eLabel.PocketMoney);
			
			if(t >= 1.0f) {
				m_nextStep = eStep.MainStart;
			}
			break;
			
		// A one-frame step that only chooses between the normal flow and the tutorial flow.
		case eStep.MainStart:
			if(m_director.IsTutorial()) {
				m_nextStep = eStep.TutoWait;
			} else {
				m_nextStep = eStep.Main;
			}
			break;
		
		case eStep.Main:
			// The push flag is cleared every frame after the switch, so any push not listed here
			// is dropped.
			switch(m_callbackButton.GetPushFlg()) {
			case UICommonButtonCallback.ePush.BackSelect:
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				m_director.SetNextGameScene(EGameScene.Plaza_StgSel);
				Close();
				break;

			case UICommonButtonCallback.ePush.Retry:
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				m_director.SetRetryFlg();
				Close();
				break;
			
			case UICommonButtonCallback.ePush.Twitter:
				// After the dialog request, the window waits in NetworkWait until CallBackTwitter
				// picks the next step.
				if(m_twitter != null) {
					SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
					m_twitter.SetTweetText(m_tweetText);
					m_twitter.RequestShowDialog(SNSDefine.getSNSName(SNSDefine.eSNS.Twitter), true);
					m_nextStep = eStep.NetworkWait;
				}
				break;
			
			case UICommonButtonCallback.ePush.Ranking:
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				LeaderboardTask lb = SystemManager.GetCoreGameManager().GetLeaderboard();
				// When not logged in, a press only starts login. A later press sends the scores
				// and opens the board.
				if(lb.IsLogin()) {
					if(!m_sendScore) {
						lb.SendAllScore();
						m_sendScore = true;
					}
					lb.ShowLeaderboard();
				} else {
					lb.Login();
				}
				break;
			}
			
			m_callbackButton.PushFlgClear();
			break;
			
		// Nothing happens here; an SNS callback moves the window out of this step.
		case eStep.NetworkWait:
			break;
		
		// The post window is destroyed whatever the outcome. A tweet that Tweet accepts goes to
		// NetworkWait to wait for its callback; otherwise the window returns to Main.
		case eStep.TwitterWindow:
			if(!m_snsPostWindow.IsEnd()) break;
			m_nextStep = eStep.Main;
			
			if(m_snsPostWindow.GetFinishType() == ConfirmPostWindowTask.eFinish.PushYes && m_twitter != null) {
				bool ret = m_twitter.Tweet(m_snsPostWindow.GetInputText());
				
				if(ret) {
					m_nextStep = eStep.NetworkWait;
				}
			}
			m_snsPostWindow.Destroy();
			m_snsPostWindow = null;
			break;
		
		// After the success message is closed, the window goes back to Main.
		case eStep.SnsResultWindow:
			if(!m_textWindow.IsEnd()) break;
			
			m_textWindow.Destroy();
			m_textWindow = null;
			m_nextStep = eStep.Main;
			break;
		
		// CloseWait is entered only after the master fade-out has finished.
		case eStep.Close:
			// フェード待ち
			if(SystemManager.IsFade(EFadeType.MASTER)) break;
			
			m_nextStep = eStep.CloseWait;
			break;
			
		// m_timer is reset when this step is entered, so the full delay runs before the tutorial
		// text appears.
		case eStep.TutoWait:
			m_timer += Time.deltaTime;
			if(m_timer < kWaitTimeGetScore) break;
			
			m_nextStep = eStep.TutoWindow;
			break;
			
		case eStep.TutoWindow:
			if(!m_textWindow.IsEnd()) break;

			m_nextStep = eStep.TutoAnnoPushStgSel;
			break;
			
		// In the tutorial only stage select is accepted. Other pushes are cleared without effect.
		case eStep.TutoAnnoPushStgSel:
			switch(m_callbackButton.GetPushFlg()) {
			case UICommonButtonCallback.ePush.BackSelect:
				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
				m_director.SetNextGameScene(EGameScene.Plaza_StgSel);
				Close();
				break;
			}
			
			m_callbackButton.PushFlgClear();
			break;
		}

		// ステート遷移
		if(m_nextStep != eStep.None) {
			changeStep(m_nextStep);
			m_nextStep = eStep.None;
		}
	}
	
	/// <summary>
	/// Releases the effect camera and effect, hides the guide hand, and cleans up the Twitter
	/// object.
	/// </summary>
	protected override void destroy() {
		CoreGameManager.GetInstance().GetEffectManager().ReleaseEffectCamera(m_effCamID);
		if(m_effect != null) {
			m_effect.Destroy();
		}
		
		if(m_guideHand != null) {
			m_guideHand.SetActiveRecursively(false);
		}
		
		if(m_twitter != null) {
			m_twitter.Clean();
		}
	}
	
	/// <summary>
	/// Runs the entry work of the new step, then records it in m_nowStep.
	/// </summary>
	void changeStep(eStep next) {
		switch(next) {
		case eStep.Show:
			// メインゲームUIをオンにする
			m_director.GetUIMainGame().SetVisibleResult(true);
			
			// リザルトウィンドウアニメ再生
			if(m_root.animation != null) {
				m_root.animation.Play();
			}
			
			// トータルスコア算出
			m_finalScore = m_data.score + m_data.rankBonus + m_data.noMissBonus;
			
			// 獲得ポケットマネー算出
			m_addMoney = (int)(m_finalScore * m_data.stgScoreRate);
			
			// ポケットマネー
			var coreManager = CoreGameManager.GetInstance();
			// The coins are credited and saved here, on entry to Show. The later count-up only
			// changes what is displayed.
			coreManager.AddMoney(m_addMoney);
			
			// スコアが上回っていたら記録更新
			var saveScore = coreManager.GetSaveDataScore(m_data.stgType, m_data.stgLev);
			// The best score per stage type and level is kept only when the new total is higher.
			if(saveScore < (uint)m_finalScore) {
				coreManager.SetSaveDataScore(m_data.stgType, m_data.stgLev, (uint)m_finalScore);
			}
			
			// ランクが上回っていたら記録更新
			var saveRank = coreManager.GetSaveDataRank(m_data.stgType, m_data.stgLev);
			// A lower ERank value replaces the stored rank, so a lower value counts as the better
			// rank.
			if(saveRank > m_data.rank) {
				coreManager.SetSaveDataRank(m_data.stgType, m_data.stgLev, m_data.rank);
			}
			
			// セーブ
			SystemManager.GameDataSave();
			
			var msg = SystemManager.GetMessageManager().GetData(EResourceMessage.GAME);

			getLabel(eLabel.ValScore).text = m_data.score.ToString();	// スコア
			getLabel(eLabel.TextScore).text = msg.GetString((int)gameMessage.ELabels.SCORE_TITLE);			// スコア (定型文)
			getLabel(eLabel.ValRankBonus).text = m_data.rankBonus.ToString();	// ランクボーナス
			getLabel(eLabel.TextRankBonus).text = msg.GetString((int)gameMessage.ELabels.BONUS_1);				// ランクボーナス (定型文)
			getLabel(eLabel.ValNoMissBonus).text = m_data.noMissBonus.ToString();	// ノーミスボーナス
			getLabel(eLabel.TextNoMissBonus).text = msg.GetString((int)gameMessage.ELabels.BONUS_2); // ノーミスボーナス (定型文)
			getLabel(eLabel.ValTotalScore).text = m_finalScore.ToString();	// スコア合計
			getLabel(eLabel.TextTotalScore).text = msg.GetString((int)gameMessage.ELabels.TOTAL_TITILE);		// スコア合計 (定型文)
			getLabel(eLabel.Title).text = msg.GetString((int)gameMessage.ELabels.RESULT_TITLE);					// 仕掛け警告.機雷.ステージ〜見事達成！
			getLabel(eLabel.GetMoneyTitle).text = string.Format(msg.GetString((int)gameMessage.ELabels.GET_MONEY), SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.MONEY_UNIT));	// ウサコインを獲得した！.ウサコイン
			
			// ステージ.ウサの獲得数.ステージ.ウサの獲得数
			string format = msg.GetString((int)gameMessage.ELabels.SNS_TEXT);
			string iosURL = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.APP_URL_AppStore);
			string androidURL = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.APP_URL_GooglePlay);
			int stgType, stgLev;
			// Enum values start at zero; the +1 gives one-based numbers for display.
			stgType = (int)(m_data.stgType) + 1;
			stgLev = (int)(m_data.stgLev) + 1;
			// The SNS text format gets stage type, stage level, total score and the two store
			// links, as arguments 0 to 4.
			m_tweetText = string.Format(format, stgType, stgLev, m_finalScore, iosURL, androidURL);
			
			// 表示数値初期化
			m_dispRank = m_data.rank;
			// The GetMoney label shows the coins earned in this result.
			m_dispScore = m_addMoney;
			m_dispPocketMoney = m_data.pocketMoney;
			m_dispAddMoney = m_addMoney;
			
			// updateDispLabel only writes the stage, GetMoney and PocketMoney labels; the text
			// labels above were set directly.
			for(eLabel i = 0;i < eLabel.Max;i++) {
				updateDispLabel(i);
			}
			
			setRankSprite(m_dispRank);
			
			m_effCamID = coreManager.GetEffectManager().CreateEffectCamera(EObjectLayer.Effect_12);
			m_effect = coreManager.GetEffectManager().CreateEffectObj(EEffectType.Star_2, EObjectLayer.Effect_12);
			
			// エフェクト
			switch(m_data.rank) {
			case ERank.S:
				m_effObj.SetActiveRecursively(true);
				break;
			case ERank.A:
				m_effObj.SetActiveRecursively(true);
				break;
			case ERank.B:
				m_effObj.SetActiveRecursively(false);
				break;
			case ERank.C:
			default:
				m_effObj.SetActiveRecursively(false);
				break;
			}
			
			// 獲得ポケットマネー.獲得ポケットマネーのタイトル.ポケットマネー
			setLabelVisible(eLabel.GetMoney, false);
			setLabelVisible(eLabel.GetMoneyTitle, false);
			setLabelVisible(eLabel.PocketMoney, false);
			
			// リザルトボタンの座標保存
			m_saveButtonPos = m_buttonRoot.transform.localPosition;
			updateButtonPos();
			m_buttonRoot.SetActiveRecursively(true);
			
			// In the tutorial every button starts disabled. TutoAnnoPushStgSel enables only stage
			// select.
			if(m_director.IsTutorial()) {
				setTouchEnable(false);
			}
			
			m_sendScore = false;
			break;
			
		case eStep.GetScoreEffect:
			SystemManager.GetSoundManager().PlaySE(ESEId.SEID_021);
			
			m_effect.Play();
			setLabelVisible(eLabel.GetMoney, true);
			setLabelVisible(eLabel.GetMoneyTitle, true);
			setLabelVisible(eLabel.PocketMoney, true);
			break;
			
		// The count-up starts from the old pocket money with the timer at zero.
		case eStep.AddMoney:
			m_dispPocketMoney = m_data.pocketMoney;
			m_dispAddMoney = m_addMoney;
			m_timer = 0.0f;
			break;
			
		case eStep.MainStart:
			SystemManager.GetSoundManager().PlaySE(ESEId.SEID_022);
			m_dispPocketMoney = m_data.pocketMoney + m_addMoney;
			updateDispLabel(eLabel.PocketMoney);
			break;
			
		// Entering Main, from the first show or back from an SNS step, re-enables every button and
		// hides the network-wait display.
		case eStep.Main:
			setTouchEnable(true);
			m_uiCommon.SetVisible(UICommonManager.eRootType.NetworkWait, false);
			break;
			
		case eStep.NetworkWait:
			setTouchEnable(false);
			m_uiCommon.SetVisible(UICommonManager.eRootType.NetworkWait, true);
			break;
		
		case eStep.TwitterWindow:
			setTouchEnable(false);
			ConfirmPostWindowTask.InitData postWindowData = new ConfirmPostWindowTask.InitData();
			postWindowData.snsType = SNSDefine.eSNS.Twitter;
			postWindowData.title = SNSDefine.getSNSName(postWindowData.snsType);
			postWindowData.mainText = m_tweetText;
			postWindowData.previewTex = null;
			
			m_snsPostWindow = new ConfirmPostWindowTask(postWindowData);
			m_snsPostWindow.Show();
			
			this.AddTask<ConfirmPostWindowTask>(m_snsPostWindow);
			break;
			
		case eStep.SnsResultWindow:
			m_uiCommon.SetVisible(UICommonManager.eRootType.NetworkWait, false);
			
			TextWindowTask.InitData resultWindowData = new TextWindowTask.InitData();
			resultWindowData.textList = new string[] { SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.SEND_SUCCESS) };
			m_textWindow = new TextWindowTask(resultWindowData);
			m_textWindow.Show();
			
			this.AddTask<TextWindowTask>(m_textWindow);
			break;
			
		// IsShow turns false right away, while the master fade-out runs.
		case eStep.Close:
			m_showFlg = false;
			SystemManager.FadeOut(EFadeType.MASTER, UserDefine.kDefaultFadeTime);
			break;
			
		// Restores the button and root positions and hides the result UI, so the next Show starts
		// from the same layout.
		case eStep.CloseWait:
			m_buttonRoot.SetActiveRecursively(false);
			m_buttonRoot.transform.localPosition = m_saveButtonPos;
			
			m_root.transform.localPosition = m_rootInitLocalPos;
			// メインゲームUIをオフにする
			m_director.GetUIMainGame().SetVisibleResult(false);
			break;
			
		case eStep.TutoWait:
			m_timer = 0.0f;
			break;
			
		// Only TUTO_11 is listed. It takes the money unit as its format argument, and other
		// entries would be used unformatted.
		case eStep.TutoWindow:
			Message tutoMsg = SystemManager.GetMessageManager().GetData(EResourceMessage.TUTORIAL);
			tutorialMessage.ELabels[] tutoTbl = {
				tutorialMessage.ELabels.TUTO_11,
			};

			TextWindowTask.InitData tutoWindowData = new TextWindowTask.InitData();
			tutoWindowData.textList = new string[tutoTbl.Length];
			string moneyUnitText = SystemManager.GetSystemMessageNo((int)systemMessage.ELabels.MONEY_UNIT);
			
			for(int i = 0;i < tutoTbl.Length;i++) {
				switch(tutoTbl[i]) {
				case tutorialMessage.ELabels.TUTO_11:
					tutoWindowData.textList[i] = string.Format(tutoMsg.GetString((int)tutoTbl[i]), moneyUnitText);
					break;
					
				default:
					tutoWindowData.textList[i] = tutoMsg.GetString((int)tutoTbl[i]);
					break;
				}
			}

			m_textWindow = new TextWindowTask(tutoWindowData);
			m_textWindow.Show();

			this.AddTask<TextWindowTask>(m_textWindow);
			break;
			
		// The guide hand goes to a fixed position, and only the stage-select button is enabled.
		// The tutorial step is advanced in the core manager.
		case eStep.TutoAnnoPushStgSel:
			m_guideHand.transform.localPosition = new Vector3(-75.0f, -380.0f, 0.0f);
			m_guideHand.SetActiveRecursively(true);
			setTouchEnable(eBtn.StgSel, true);
			
			SystemManager.GetCoreGameManager().SetTutoStep(ETutoStep.StgSel_AnnoPush_Back);
			break;
		}
		
		m_nowStep = next;
	}
	
	/// <summary>
	/// Writes one label from the current display values. Labels not listed keep their text.
	/// </summary>
	void updateDispLabel(eLabel type) {
		UILabel label = getLabel(type);
		
		switch(type) {
		case eLabel.StgType_Level:
			label.text = string.Format("{0}-{1}", (int)(m_data.stgType) + 1, (int)(m_data.stgLev) + 1);
			break;
		case eLabel.GetMoney:		// 獲得金額
			label.text = m_dispScore.ToString();
			break;
		case eLabel.PocketMoney:	// ポケットマネー
			// The shown value and m_dispPocketMoney are both capped at AppDefine.kMaxMoney.
			if(m_dispPocketMoney > AppDefine.kMaxMoney) m_dispPocketMoney = AppDefine.kMaxMoney;
			label.text = m_dispPocketMoney.ToString();
			break;
		}
	}
	
	/// <summary>
	/// Only y changes: the saved button offset plus the root's current y. x and z keep their
	/// values.
	/// </summary>
	void updateButtonPos() {
		Vector3 ret = m_buttonRoot.transform.localPosition;
		ret.y = m_resultButtonPos.y + m_root.transform.localPosition.y;
		m_buttonRoot.transform.localPosition = ret;
	}
	
	/// <summary>
	/// The ERank integer value indexes this table directly: 0 gives S, 3 gives C.
	/// </summary>
	void setRankSprite(ERank rank) {
		string[] pictureNameTable = {
			"result_S",
			"result_A",
			"result_B",
			"result_C",
		};

		m_rankSpr.spriteName = pictureNameTable[(int)(rank)];
	}
	
	void setLabelVisible(eLabel type, bool visible) {
		getLabel(type).gameObject.SetActiveRecursively(visible);
	}
	
	void setTouchEnable(bool enable) {
		for(eBtn i = eBtn.Facebook; i < eBtn.Max; ++i) {
			setTouchEnable(i, enable);
		}
	}
	
	/// <summary>
	/// A button without a collider is left unchanged. Otherwise its collider is switched and its
	/// child sprites are tinted white when enabled or gray when disabled.
	/// </summary>
	void setTouchEnable(eBtn type, bool enable) {
		if(getResultBtn(type).collider == null) return;
		
		getResultBtn(type).collider.enabled = enable;
		
		UISprite[] sprArray = getResultBtn(type).transform.GetComponentsInChildren<UISprite>();
		foreach(UISprite spr in sprArray) {
			spr.color = enable ? Color.white : Color.gray;
		}
	}
	
	/// <summary>
	/// The reference is stored, not copied. It must be set before Show, because the Show step reads
	/// it.
	/// </summary>
	public void SetParam(Data data) {
		m_data = data;
	}
	
	/// <summary>
	/// The Show step is entered on the next update. A call while already in Show is ignored.
	/// </summary>
	public override void Show() {
		// 二重起動禁止
		if(m_nowStep == eStep.Show) return;
		
		m_nextStep = eStep.Show;
	}

	public override void Close() {
		// 二重起動禁止
		if(m_nowStep == eStep.Close) return;
		
		m_nextStep = eStep.Close;
	}

	public override bool IsShow() {
		return m_showFlg;
	}
	
	/// <summary>
	/// Returns true once the close has completed and false while fading out. In any other step it
	/// returns true only when the root animation exists and has stopped.
	/// </summary>
	public override bool IsShowCloseFinish() {
		// 終了待ちならtrue
		if(m_nowStep == eStep.CloseWait) {
			return true;
		}
		// 開始.終了アニメ中ならfalse
		else if(m_nowStep == eStep.Close) {
			return false;
		}
		
		// 表示状態で停止中ならfalse
		if(m_root.animation == null) return false;
		return !m_root.animation.isPlaying;
	}
	
	/// <summary>
	/// Any message other than POST_SUCCESS returns the window to Main. The change takes effect at
	/// the next update.
	/// </summary>
	public void CallBackTwitter(Twitter.ECallBackMsg msg) {
		if(Debug.isDebugBuild) {
			Debug.Log("callBackTwitter = " + msg);
		}
		
		switch(msg) {
		case Twitter.ECallBackMsg.POST_SUCCESS:
			m_nextStep = eStep.SnsResultWindow;
			break;
			
		default:
			m_nextStep = eStep.Main;
			break;
		}
	}
	
	public void CallBackFacebook(FacebookTask.eMsg msg, string result) {
		if(Debug.isDebugBuild) {
			Debug.Log("callBackFacebook = " + msg);
			Debug.Log("result = " + result);
		}
		
		// Idle leaves the current step and any pending request untouched.
		switch(msg) {
		case FacebookTask.eMsg.Idle:
			// SNSウィンドウのコールバック直後のidleは動作に関係のある動作ではないので
			// 今の動作を復帰させずに無視する。
			return;

		case FacebookTask.eMsg.Success:
			m_nextStep = eStep.SnsResultWindow;
			break;

		default:
			m_nextStep = eStep.Main;
			break;
		}
	}
}

}
