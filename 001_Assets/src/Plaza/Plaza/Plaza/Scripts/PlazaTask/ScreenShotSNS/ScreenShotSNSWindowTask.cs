/*
 * Shows a captured screenshot in a sub-window and lets the user save it to device storage or share
 * it through Twitter or Facebook. A step machine drives it: Show and Close only queue m_nextStep,
 * update acts on m_nowStep, and any queued step is then applied by changeStep, which does that
 * step's entry work such as visibility, touch locking and creating child windows. The Twitter and
 * Facebook callbacks also write m_nextStep, so a result that arrives during NetworkWait is picked
 * up on the next update. After each successful post the post count rises and the present check
 * runs once more on the next Main update. Nothing runs, and no queued step is applied, while
 * updateFlg is false.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScreenShotSNS {
	public class ScreenShotSNSWindowTask : SubWindowBaseTask {
		/// <summary>
		/// Indices into m_aryParts, in the same order as the aryPath list in start; Max sizes the
		/// array.
		/// </summary>
		private enum eParts {
			ButtonRoot = 0,
			ScreenImg,
			Max,
		};
		private enum eStep {
			None = 0,
			Show,			//表示開始
			Main,			//表示中
			Close,			//終了開始
			CloseWait,		//終了
			PostWindow,		//投稿先ウィンドウ
			PostResultWindow,//投稿結果ウィンドウ
			NetworkWait,	//通信中
			PresentWindow,	//プレゼント用
		};

		/// <summary>
		/// The texture is shown on screen and used as the confirm-window preview, while the PNG
		/// bytes are what gets saved and sent to each service.
		/// </summary>
		public class InitData {
			public Texture2D	screenShotTex;
			public byte[]		screenShotPng;
		}

		private PlazaDirector			m_director = null;
		private InitData				m_data;
		private GameObject				m_root = null;
		private GameObject[]			m_aryParts = null;
		private eStep					m_nowStep = eStep.None;
		private eStep					m_nextStep = eStep.None;
		/// <summary>
		/// Built once in start from a message format string; it prefills the Twitter dialog and the
		/// Twitter confirm window.
		/// </summary>
		private string					m_tweetText = string.Empty;

		private	UITexture				m_ssTexObj = null;
		private	UICommonManager			m_uiCommon = null;
		private UICommonButtonCallback	m_callbackButton = null;
		private ConfirmPostWindowTask	m_confirmPostWindow = null;
		private	SNSDefine.eSNS			m_snsType = SNSDefine.eSNS.Twitter;
		private SubWindowBaseTask		m_textWindow = null;
		private ITwitter				m_twitter = null;
		private FacebookTask			m_fb = null;
		/// <summary>
		/// While true, the next Main update runs the present check and clears the flag. It is set
		/// in start and again after every successful post.
		/// </summary>
		private bool					m_checkPresent = false;
		private	int						m_presentID = -1;	//プレゼントID(ユーザー管理値)
		/// <summary>
		/// Gates all of update; changeStep is only reached at the end of update, so steps queued by
		/// Show, Close or the callbacks wait until this is true.
		/// </summary>
		private bool					m_updateFlg = false;
		public bool updateFlg{
			get{return m_updateFlg;}
			set{m_updateFlg = value;}
		}

		/// <summary>
		/// Only stores the data; the UI lookups and the service hookup happen later in start.
		/// </summary>
		public ScreenShotSNSWindowTask( InitData initData ){
			m_data = initData;
			m_nowStep = eStep.None;
			m_nextStep = eStep.None;
			m_director = PlazaDirector.GetInstance();
		}

		private GameObject getParts( eParts type ){
			return m_aryParts[ (int)type ];
		}

		////////////////////////////////////////
		// 継承してないと呼べない関数群
		////////////////////////////////////////
		protected override void start() {
			m_updateChildTask = true;
			m_uiCommon		= CoreGameManager.GetInstance().GetUICommonManager();
			m_callbackButton = CoreGameManager.GetInstance().GetUICommonButtonCallback();
			m_root 			= m_uiCommon.GetRootObj( UICommonManager.eRootType.PhotoSNS );
			string[] aryPath = new string[]{
				"button_phot/grid",	//ButtonRoot,
				"screenShot",		//ScreenImg,
			};
			// パーツ取得
			m_aryParts = new GameObject[(int)eParts.Max];
			// aryPath is indexed by eParts, so a new part needs its path added at the matching
			// position.
			for( int ii=0;ii<m_aryParts.Length;ii++ ){
				m_aryParts[ii] = Common.Utility.Find( m_root,  aryPath[ii]);
			}
			// スクリーンショット表示セット
			m_ssTexObj = getParts( eParts.ScreenImg ).GetComponent<UITexture>();
			// The texture is bound now but the component stays disabled until the Show step
			// enables it.
			if( m_ssTexObj!=null ){
				m_ssTexObj.material.mainTexture = m_data.screenShotTex;
				m_ssTexObj.enabled = false;
			}
			// 投稿文取得
			Message message = SystemManager.GetMessageManager().GetData( EResourceMessage.PLAZA );
			string format = message.GetString( 59 );
			string date = SystemManager.GetSystemMessageNo( 16 );
			string pref = SystemManager.GetSystemMessageNo( 17 );
			// The format takes two arguments, both read from system messages.
			m_tweetText = string.Format( format, date, pref );
			// Twitter作成
			m_twitter = SystemManager.GetCoreGameManager().GetTwitter();
			// Both service objects come from the core manager and report back through this task's
			// callbacks, which only queue steps.
			m_twitter.SetCallBack(CallBackTwitter);
			m_fb = SystemManager.GetCoreGameManager().GetFacebook();
			m_fb.SetCallback(CallBackFacebook);
			// Facebook's own result toast is turned off; success is shown through the
			// PostResultWindow step instead.
			m_fb.SetResultShowToastEnable( false );
			// 非表示にしておく
			m_root.SetActiveRecursively( false );
			// プレゼントチェックしてない
			m_checkPresent = true;
			m_presentID = -1;
		}

		protected override void update() {
			if( ! m_updateFlg ){
				return;
			}
			switch( m_nowStep ){
			// Show lasts a single update and then moves on to Main.
			case eStep.Show:
				m_nextStep = eStep.Main;
				break;
			case eStep.Main:
				// プレゼントチェックしてまだなら(一度しかしない)
				if( m_checkPresent ){
					m_checkPresent = false;
					int postPhotoNum = SystemManager.GetCoreGameManager().GetPostPhotoNum();
					// IsPresent fills m_presentID, which PresentProcAndShow uses when the
					// PresentWindow step starts.
					if( m_director.IsPresent( EPresentCondition.PostSNS , postPhotoNum , out m_presentID ) ){
						m_nextStep = eStep.PresentWindow;
					}
					break;
				}
				// Main中とかには、Androidのバックボタンは無効にしない
				if( SystemManager.GetInputManager().IsTrigger( EInputCode.ANDROID_BACK ) ){
					// SE再生
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					// Close only queues the step. The return skips both the push-flag clear and
					// the step change at the end, so Close takes effect on the next update.
					Close();
					return;
				}
				// The pushed button is read once per update and cleared after the switch, so each
				// press is handled once.
				switch( m_callbackButton.GetPushFlg() ){
				case UICommonButtonCallback.ePush.Save:
					// SE再生
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					// 外部ストレージに保存
					saveStorageScreenShot();					
					break;
				case UICommonButtonCallback.ePush.Delete:
					// SE再生
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					Close();
					break;
                // Attaches the PNG, sets the prefilled text and opens the service dialog, then
                // waits in NetworkWait until CallBackTwitter queues the next step; with no Twitter
                // object nothing happens.
                case UICommonButtonCallback.ePush.Twitter:
					if(m_twitter != null){
						// SE再生
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
						m_twitter.RequestAddTweetImage( m_data.screenShotPng );
						// ダイアログはネイティブから出てるので遷移ウィンドウが移動する
						m_snsType = SNSDefine.eSNS.Twitter;
						m_twitter.SetTweetText( m_tweetText );
						m_twitter.RequestShowDialog( SNSDefine.getSNSName(m_snsType) , true );
						m_nextStep = eStep.NetworkWait;
					}
					break;
				// Opens a dialog with the PNG and empty text; the outcome arrives through
				// CallBackFacebook.
				case UICommonButtonCallback.ePush.Facebook:
					// SE再生
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
					m_snsType = SNSDefine.eSNS.Facebook;
					m_nextStep = eStep.NetworkWait;
					if( m_fb != null ){
						m_fb.DialogWithPicture( SNSDefine.getSNSName(m_snsType) , string.Empty , m_data.screenShotPng );
					}
					break;
				}
				m_callbackButton.PushFlgClear();
				break;
			case eStep.Close:
				m_nextStep = eStep.CloseWait;
				break;
			case eStep.CloseWait:
				//終了したいとき
				SetEnd();
				break;
			// Waits until the confirm window ends. Only a Yes answer sends anything, and the
			// window is destroyed whatever the answer.
			case eStep.PostWindow:
				// 画面遷移が完了して再び自分の番になった
				if( ! m_confirmPostWindow.IsEnd() ){
					break;
				}
				// Defaults back to Main; the step moves to NetworkWait only when a post has
				// actually started.
				m_nextStep = eStep.Main;
				// SNS投稿実行
				if( m_confirmPostWindow.GetFinishType() == ConfirmPostWindowTask.eFinish.PushYes ){
					switch( m_snsType ){
					case SNSDefine.eSNS.Twitter:
						if( m_twitter != null ){
							// When Tweet returns false nothing is in flight, so the step stays
							// Main.
							bool tweetStarted = m_twitter.Tweet( m_confirmPostWindow.GetInputText() );
							if( tweetStarted ){
								m_nextStep = eStep.NetworkWait;
							}
						}
						break;
					case SNSDefine.eSNS.Facebook:
						if( m_fb != null ){
							// Shows the network overlay at once; entering NetworkWait shows it
							// again.
							m_uiCommon.SetVisible( UICommonManager.eRootType.NetworkWait , true );
							m_nextStep = eStep.NetworkWait;
							Dictionary<string, string> parameters = new Dictionary<string, string> ();
							parameters.Add ("name", m_confirmPostWindow.GetInputText());//FBのPOSTパラメータはコレ一択
							// The text the user typed goes in the "name" entry, passed to Request
							// together with the PNG bytes.
							m_fb.Request ("me/photos",parameters,"POST",m_data.screenShotPng);
						}
						break;
					default:
						break;
					}
				}
				m_confirmPostWindow.Destroy();
				m_confirmPostWindow = null;
				break;
			// This step ends only when a service callback writes m_nextStep.
			case eStep.NetworkWait:
				//通信完了を待つだけ
				break;
			case eStep.PresentWindow:
				//プレゼントウィンドウが終わるまで待つ
				if(m_director.IsPresentWindowShow()){
					break;
				}
				m_nextStep = eStep.Main;
				
				break;
			case eStep.PostResultWindow:
				// 投稿成功ウィンドウが終わるまで待つ
				if( ! m_textWindow.IsEnd() ){
					break;
				}
				m_textWindow.Destroy();
				m_textWindow = null;
				m_nextStep = eStep.Main;
				break;
			}

			// ステップ変更
			if( m_nextStep != eStep.None ){
				changeStep( m_nextStep );
				m_nextStep = eStep.None;
			}
		}

		/// <summary>
		/// Calls Clean on the Twitter object when this task is destroyed.
		/// </summary>
		protected override void destroy() {
			if(m_twitter != null){
				m_twitter.Clean();
			}
		}

		/////////////////////////////////
		// ユーティリティ
		/////////////////////////////////
		private void changeStep( eStep next ){
			// Runs the entry work for the new step, then records it as m_nowStep.
			switch( next ){
			case eStep.Show:
				m_root.SetActiveRecursively( true );
				if( m_ssTexObj != null ){
					if( ! m_ssTexObj.enabled ){
						m_ssTexObj.enabled = true;
					}
				}
				break;
			// Each return to Main passes through here, so the network overlay is hidden and touch
			// is unlocked after network, confirm, present and result steps.
			case eStep.Main:
				m_director.SetVisiblePlaza( false );
				m_uiCommon.SetVisible( UICommonManager.eRootType.NetworkWait , false );
				setTouchEnable( true );
				break;
			case eStep.Close:
				// Close brings the plaza back; CloseWait then hides this root, and the update
				// after that calls SetEnd.
				m_director.SetVisiblePlaza( true );
				break;
			case eStep.CloseWait:
				m_root.SetActiveRecursively( false );
				break;
			case eStep.PostWindow:
				setTouchEnable( false );
				ConfirmPostWindowTask.InitData initData = new ConfirmPostWindowTask.InitData();
				initData.snsType = m_snsType;
				initData.previewTex = m_data.screenShotTex;
				initData.title = SNSDefine.getSNSName( m_snsType );
				// Twitter gets the prebuilt text; Facebook and any other service start with an
				// empty text.
				switch( m_snsType ){
				case SNSDefine.eSNS.Twitter:
					initData.mainText = m_tweetText;
					break;
				case SNSDefine.eSNS.Facebook:
				default:
					initData.mainText = string.Empty;
					break;
				}
				m_confirmPostWindow = new ConfirmPostWindowTask( initData );
				m_confirmPostWindow.Show();
				// Added as a child task; update polls its IsEnd in the PostWindow step.
				this.AddTask( m_confirmPostWindow );
				break;
			case eStep.NetworkWait:
				m_uiCommon.SetVisible( UICommonManager.eRootType.NetworkWait , true );
				setTouchEnable( false );
				break;
			case eStep.PresentWindow:
				setTouchEnable( false );
				// The post count is read again, so present processing uses the count as of now.
				int postPhotoNum = SystemManager.GetCoreGameManager().GetPostPhotoNum();
				m_director.PresentProcAndShow( EPresentCondition.PostSNS , m_presentID , postPhotoNum );
				break;
			case eStep.PostResultWindow:
				m_uiCommon.SetVisible( UICommonManager.eRootType.NetworkWait , false );
				TextWindowTask.InitData initTextData = new TextWindowTask.InitData();
				initTextData.textList = new string[]{
					SystemManager.GetSystemMessageNo(11),
				};
				m_textWindow = new TextWindowTask( initTextData );
				m_textWindow.Show();
				this.AddTask( m_textWindow );
				break;
			}
			m_nowStep = next;
		}
		// 外部ストレージに保存↓
		private void saveStorageScreenShot() {
			string saveFolderName = string.Empty;
			// The save folder name is chosen by the current language.
			if( SystemManager.GetLanguage() == ELanguage.JAPANESE ){
				saveFolderName = "MW_Usakore";
			}else{
				saveFolderName = "MW_MoshiKawa";
			}
			
			AndroidBinder.SaveToPictureAndMediaRegister(saveFolderName, m_data.screenShotPng);
		}

		/// <summary>
		/// Turns every collider under the root on or off, and tints the button sprites white or
		/// gray to match.
		/// </summary>
		private void setTouchEnable( bool enable ){
			// 全ボタンをタッチ無効
			Collider[] aryCol = m_root.transform.GetComponentsInChildren<Collider>();
			foreach( Collider col in aryCol ){
				col.enabled = enable;
			}
			// ボタンの外見もグレーアウト
			UISprite[] aryBtn = getParts( eParts.ButtonRoot ).transform.GetComponentsInChildren<UISprite>();
			foreach( UISprite btn in aryBtn ){
				// 疑似グレーアウト
				btn.color = enable ? Color.white : Color.gray;
			}
		}

		//////////////////////////////////////////////////////////////
		// サブウィンドウ
		//////////////////////////////////////////////////////////////
		public override void Show() {
			// Only queues the step; it takes effect at the end of an update while updateFlg is
			// true.
			m_nextStep = eStep.Show;
		}
		public override void Close() {
			m_nextStep = eStep.Close;
		}
		public override bool IsShow() {
			return (m_nowStep == eStep.Main);
		}
		public override bool IsShowCloseFinish() {
			// True once neither the current nor the queued step is Show or Close. For example,
			// right after Close() the queued step is Close, so the result is false; once CloseWait
			// is reached it is true.
			bool now_show = (m_nowStep!=eStep.Show) && (m_nowStep!=eStep.Close);
			bool next_show = (m_nextStep!=eStep.Show) && (m_nextStep!=eStep.Close);
			return now_show&&next_show;
		}

		//////////////////////////////////////////////////////////////
		// コールバック
		//////////////////////////////////////////////////////////////
		//Twitterからのコールバック
		public void CallBackTwitter ( Twitter.ECallBackMsg msg){
			if( UnityEngine.Debug.isDebugBuild ){
				UnityEngine.Debug.Log( "callBackTwitter = "+msg );
			}
			// LOGIN_SUCCESS returns without changing the step, so the task keeps waiting.
			// POST_SUCCESS bumps the count, re-arms the present check and queues the result
			// window. Every other message falls through to Main.
			switch( msg ){
			case Twitter.ECallBackMsg.LOGIN_SUCCESS:
				// ログイン完了
				return;
			case Twitter.ECallBackMsg.LOGIN_FAILED:
				// ログイン失敗
				break;
			case Twitter.ECallBackMsg.POST_SUCCESS:
				// 投稿成功
				// 回数カウントアップ(プレゼントチェック値含む)
				SystemManager.GetCoreGameManager().AddPostPhotoNum(1);
				m_checkPresent = true;// methodの先頭で割ってるのカウントアップされない
				m_nextStep = eStep.PostResultWindow;
				return;
			case Twitter.ECallBackMsg.ERROR:
				// 投稿失敗
				break;
			case Twitter.ECallBackMsg.NotLogin:
				// 未ログイン
				break;
			case Twitter.ECallBackMsg.NotMounted:
				// 未マウント
				break;
			case Twitter.ECallBackMsg.POST_CANCELLED:
				// キャンセル
				break;
			case Twitter.ECallBackMsg.DialogUnauthenticated:				
				// OSサブ：アカウント未設定
				break;
			}
			m_nextStep = eStep.Main;
		}

		//Facebookからのコールバック
		public void CallBackFacebook( FacebookTask.eMsg msg , string result ) {
			if( UnityEngine.Debug.isDebugBuild ){
				UnityEngine.Debug.Log( "callBackFacebook = "+msg );
				UnityEngine.Debug.Log( "result = "+result );
			}
			// Follows the same pattern as the Twitter callback: LoginSuccess keeps waiting,
			// Success counts the post and queues the result window, and every other message
			// returns to Main.
			switch (msg) {
			case FacebookTask.eMsg.LoginSuccess:
				//認証済みならココにしか来ない
				return;
			case FacebookTask.eMsg.LoginError:
				// 認証失敗
				break;
			case FacebookTask.eMsg.Invalid:
				// 認証トークンなし
				break;
			case FacebookTask.eMsg.Success:

				// 投稿成功
				// 回数カウントアップ(プレゼントチェック値含む)
				SystemManager.GetCoreGameManager().AddPostPhotoNum(1);
				m_checkPresent = true;// methodの先頭で割ってるのカウントアップされない
				m_nextStep = eStep.PostResultWindow;
				return;
			case FacebookTask.eMsg.Error:
				// 投稿失敗
				break;
			case FacebookTask.eMsg.Cancelled:
				// キャンセル
				break;
			}
			m_nextStep = eStep.Main;
		}
	};
}
