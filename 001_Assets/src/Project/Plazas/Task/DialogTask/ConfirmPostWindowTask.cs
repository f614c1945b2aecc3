/*
 * Shows a confirm dialog for posting to Twitter or Facebook, with a title, an editable text field,
 * a network icon and an optional screenshot preview. The constructor only stores InitData; start
 * builds and hides the UI; Show picks an online or offline path; and update drives a step machine
 * each frame. Any step change is queued in m_nextStep and applied by changeStep at the end of
 * update. Offline or over-length cases open a child TextWindowTask, and m_textWinAfterStep decides
 * where control goes once it closes. When the task ends, the caller reads GetFinishType and
 * GetInputText.
 */
using UnityEngine;
using Common;

public class ConfirmPostWindowTask : SubWindowBaseTask {
	// 定義.
	public enum eFinish
	{
		None	= 0,	// なし.
		Close,			// Close.
		PushYes,		// はい.
	};

	//--------------------------------------------------------------

	// 初期化用データ格納用
	public class InitData
	{
		public SNSDefine.eSNS		snsType;
		public string			title;
		public string			mainText;
		public Texture2D		previewTex;
	};

	//--------------------------------------------------------------

	private const int kMaxTweetCharacter = 140;

	//状態管理
	private enum eStep
	{
		None	= 0,
		Show,
		Main,
        TextWindow_In_NetNotConnect,   // ネット未接続確認
        TextWindow_In_CharOver,        // 140文字超過
		TextWindow,                    // テキストウィンドウ. Show - Close.
		TextWindow_Out,                // テキストウィンドウ. Close.
		Close,                         // ウィンドウ. Close.
		CloseWait
	};
	// ボタンパーツ
	private enum eParts
	{
		Button		= 0,
		Window,
		Max
	};

	private enum eLabel
	{
		Title	= 0,
		Message,
		Max
	}

	private GameObject m_root = null;
	private GameObject[] m_aryParts = null;
	private UILabel[] m_aryLabel = null;
	private UISprite m_icon = null;
	private UITexture m_previewTex = null;
	private UIInput m_uiInput = null;

	private eStep m_nowStep = eStep.None;
	private eStep m_nextStep = eStep.None;
	/// <summary>
	/// The step to enter once the text window has closed: CloseWait after the network warning, Show
	/// after the over-length warning.
	/// </summary>
	private eStep m_textWinAfterStep = eStep.None;

	private UICommonManager m_uiCommon = null;
	private UICommonButtonCallback m_callbackButton = null;
	private UITweener m_windowAnim = null;
	
	private InitData m_data = null;				// 初期パラメータ.
	/// <summary>
	/// Stays None until a choice is made; it becomes Close for back, No or no network, and PushYes
	/// for Yes.
	/// </summary>
	private eFinish m_finishType = eFinish.None;	// 終了タイプ.

	private TextWindowTask m_textWindow = null;


	//--------------------------------------------------------------

	public ConfirmPostWindowTask( InitData initData )
	{
		m_data = initData;
		m_nowStep = eStep.None;	
		m_nextStep = eStep.None;
		m_finishType = eFinish.None;
	}
	
	private GameObject getParts( eParts type ) { return m_aryParts[ (int)type ]; }
	private UILabel getLabel( eLabel type ) { return m_aryLabel[ (int)type ]; }

	protected override void start()
	{
		// Set before the TextWindowTask is added as a child task in createAndShowTextWindow.
		m_updateChildTask	= true;

		m_uiCommon = CoreGameManager.GetInstance().GetUICommonManager();
		m_callbackButton = CoreGameManager.GetInstance().GetUICommonButtonCallback();

		// 画像読み込みは、呼ばれた側でUIRoot(表示オブジェ)を取得.
		switch( m_data.snsType )
		{ 
			case SNSDefine.eSNS.Twitter:
			{ 
				if( m_data.previewTex != null )
				{
					// Twitter uses a different root depending on whether a preview texture was
					// supplied; Facebook and any other value share the SNSWindow root.
					m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.TwitterWindowWithPic);
				}
				else
				{
					m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.TwitterWindow);
				}
				break;
			}
			case SNSDefine.eSNS.Facebook:
			default:
			{
				m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.SNSWindow);
				break;
			}
		}


		// パーツ部分.
		{ 
			// Panel.
			{ 
				// The entries must stay in eParts order, since index i of this table fills slot i
				// of m_aryParts.
				string[] pathTbl =
				{
					"button",								// Button.
					"win_1"									// 中身最小.
				};

				m_aryParts = new GameObject[(int)eParts.Max];
				for( int i = 0; i < m_aryParts.Length; ++ i )
				{
					m_aryParts[ i ] = Utility.Find( m_root, pathTbl[ i ] );
				}
			}

			// Label.
			{ 
				string[] pathTbl =
				{ 
					"txt_midashi",								// Title.
					"txt_mees"									// Message.
				};

				// Labels are looked up under the Window part, so that part must be found first.
				GameObject parent = getParts(eParts.Window);
				m_aryLabel = new UILabel[(int)eLabel.Max];
				for( int i = 0; i < m_aryLabel.Length; ++ i )
				{ 
					GameObject obj = Utility.Find( parent, pathTbl[ i ] );
					m_aryLabel[ i ] = obj.GetComponent< UILabel >();
				}
			}
			
			// アニメ制御.
			m_windowAnim = m_root.GetComponent< UITweener >();

			m_icon =		Utility.FindChild( m_root, "icon" ).GetComponent< UISprite >();
			m_uiInput =		Utility.FindChild( m_root, "waku" ).GetComponent< UIInput >();
			// The input limit uses the same 140 as the over-length check in
			// getLimitCharacterOverLen.
			m_uiInput.maxChars = kMaxTweetCharacter;

			switch( m_data.snsType )
			{ 
				case SNSDefine.eSNS.Twitter:
				{ 
					m_icon.spriteName = "button_twit";
					break;
				}
				case SNSDefine.eSNS.Facebook:
				default:
				{ 
					m_icon.spriteName = "button_face";
					break;
				}
			}

			// m_previewTex is looked up only when a texture was given, so it stays null for
			// text-only posts.
			if( m_data.previewTex != null )
			{ 
				m_previewTex = Utility.FindChild( m_root, "screenShot" ).GetComponent< UITexture >();
				m_previewTex.material.mainTexture = m_data.previewTex;
			}

			// 文言他.
			getLabel( eLabel.Message ).text = m_data.mainText;
			getLabel( eLabel.Title ).text = m_data.title;
		}


		// The window stays hidden until changeStep(Show) turns it back on.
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
				// The back key counts as a cancel, just like No.
				if( SystemManager.GetInputManager().IsTrigger( EInputCode.ANDROID_BACK ) == true )
				{
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 ); 
					m_finishType = eFinish.Close;
					Close();
				}
				else
				{ 
					switch( m_callbackButton.GetPushFlg() )
					{
						case UICommonButtonCallback.ePush.Yes:
						{
							SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 ); 
							m_finishType = eFinish.PushYes;
							Close();
							break;
						}
						case UICommonButtonCallback.ePush.No:
						{
							SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 ); 
							m_finishType = eFinish.Close;
							Close();
							break;
						}
					}
					// The push flag is cleared every frame in Main, so a press of any other button
					// is dropped rather than kept for later.
					m_callbackButton.PushFlgClear();
				}
				break;
			}

            // ネット未接続
            case eStep.TextWindow_In_NetNotConnect:
                {
					// The text window was already created in changeStep, and the root is hidden,
					// so there is no tween to wait for.
					m_nextStep = eStep.TextWindow;
                    break;
                }
            // 140文字超過
            case eStep.TextWindow_In_CharOver:
		        {
			        // Waits for the closing tween started in the Close step before the warning
			        // takes over.
			        if( IsShowCloseFinish() == true )
			        { 
				        m_nextStep = eStep.TextWindow;
			        }
			        break;
		        }

			// テキストウィンドウ
			case eStep.TextWindow:
			{ 
				// Polls the child window each frame; once it reports its end, it is destroyed and
				// the reference is cleared before leaving.
				if( m_textWindow.IsEnd() == false )
				{
					break;
				}
		
				m_textWindow.Destroy();
				m_textWindow = null;

				m_nextStep = eStep.TextWindow_Out;
				break;
			}
			case eStep.TextWindow_Out:
			{ 
				// Applied on the next update: CloseWait ends the task, while Show reopens the
				// dialog for editing.
				m_nextStep = m_textWinAfterStep;
				break;
			}

			// 閉じるアニメーション.
			case eStep.Close:
		    {
			    if( IsShowCloseFinish() == true )
			    {
				    // After the close tween, the task normally ends. Only when Yes was pushed and
				    // the text is too long does it show a warning instead; for example, 145
				    // characters gives overLen 5. No or back close even when the text is over the
				    // limit.
				    m_nextStep = eStep.CloseWait;

				    // 文字数オーバーになっていたら、閉じた時に警告ウィンドウを出す.
				    if( ( getLimitCharacterOverLen() > 0 ) &&
					    ( m_finishType == eFinish.PushYes ) )
				    {
					    m_nextStep = eStep.TextWindow_In_CharOver;
				    }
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
	}

	protected override void destroy()
	{
	}

	//--------------------------------------------------------------
	// 状態変更.
	private void changeStep( eStep next )
	{
		switch( next )
		{ 
			case eStep.Show:
			{ 
				// The root is turned on before the tween plays, because start left it inactive.
				m_root.SetActiveRecursively( true );
				m_windowAnim.Play( true );
				break;
			}
			case eStep.Main:
			{ 
				// カーソルのフォーカス状態設定.
				m_uiInput.selected = true;
				break;
			}
			//---------------------------
            // ネット未接続
            case eStep.TextWindow_In_NetNotConnect:
                {
                    // The dialog itself is never shown offline; the task only shows the warning
                    // and then ends as Close.
                    m_root.SetActiveRecursively(false);

                    m_textWinAfterStep = eStep.CloseWait;
                    m_finishType = eFinish.Close;

					string textTemp = SystemManager.GetSystemMessageNo(
						(int)systemMessage.ELabels.NET_NOT_CONNECTED );
					createAndShowTextWindow(textTemp);
                    break;
                }
            // 140文字超過
            case eStep.TextWindow_In_CharOver:
		        {
			        m_textWinAfterStep = eStep.Show;

					int overLen = getLimitCharacterOverLen();
					string textTemp = SystemManager.GetSystemMessageNo(
						(int)systemMessage.ELabels.CHARA_OVER );

					// overLen fills the first placeholder of the CHARA_OVER text.
					createAndShowTextWindow( string.Format( textTemp, overLen ) );
			        break;
		        }
			case eStep.TextWindow:
			{
				// 処理無し.
				break;
			}
			case eStep.TextWindow_Out:
			{ 
				// Plays the window tween backward when the text window is dismissed.
				m_windowAnim.Play( false );
				break;
			}
			case eStep.Close:
		    {
			    m_windowAnim.Play( false );
			    break;
		    }
			case eStep.CloseWait:
			{ 
				m_root.SetActiveRecursively( false );

				break;
			}
		}
		// m_nowStep is set only after the entry actions, so the next update runs the new step's
		// case.
		m_nowStep = next;
	}
	
	// テキスト表示ウィンドウ作成.
	private void createAndShowTextWindow( string text )
	{ 
		// 文字制限オーバー表示. (addlog 2012/06/13)
		TextWindowTask.InitData initData = new TextWindowTask.InitData();
		initData.type = TextWindowTask.eType.Line4;
		initData.textList = new string[]{ text };

		// The window is shown before it is added as a child task, and it is kept in m_textWindow
		// so the TextWindow step can poll IsEnd.
		m_textWindow = new TextWindowTask( initData );
		m_textWindow.Show();
		this.AddTask<TextWindowTask>( m_textWindow );
	}

	// 文字数上限を超えている文字数を取得.
	// かなり適当だが、ツイートが140-文字以上の時は、フリーズするのでリアルタイムで判定して表示.(addlog 2012/06/13)
	public int getLimitCharacterOverLen()
	{ 
		// Returns 0 before start has run.
		if( m_uiInput == null )
		{
			return 0;
		}
	
		int overLen = 0;
		// For example, 150 characters gives 10, and 120 characters gives -10, which is clamped to
		// 0.
		overLen = m_uiInput.text.Length - kMaxTweetCharacter;
		if( overLen < 0 )
		{
			overLen = 0;
		}
		return overLen;
	}

	public override void Show()
	{
		// インタネット接続あり.
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{ 
			// Reachability is checked only when Show is called, so a connection lost later does
			// not send the dialog to the offline path.
			m_nextStep = eStep.Show;
		}
		// インタネット未接続.
		else
		{ 
			m_nextStep = eStep.TextWindow_In_NetNotConnect;
		}

	}
	public override void Close()
	{
		// Only queues the step; the closing tween starts when update applies it.
		m_nextStep = eStep.Close;
	}
	public override bool IsShow()
	{
		// Only true while the dialog is waiting for input; the open and close animations and the
		// warnings all return false.
		return ( m_nowStep == eStep.Main );
	}
	public override bool IsShowCloseFinish()
	{
		// A missing tween counts as finished. Otherwise a stopped tween means its animation is
		// done.
		if( m_windowAnim == null )
		{ 
			return true;
		}
		return ( m_windowAnim.enabled == false );
	}

	public eFinish GetFinishType()
	{
		return m_finishType;
	}

	// はい! の時、入力した文字があれば取得できる.
	public string GetInputText()
	{
		// Returns an empty string before start has run; afterward it is the current field text
		// whatever the finish type.
		if( m_uiInput == null )
		{ 
			return string.Empty;
		}

		return m_uiInput.text;
	}
}
