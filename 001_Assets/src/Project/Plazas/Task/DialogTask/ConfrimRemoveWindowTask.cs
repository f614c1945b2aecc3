/*
 * Shows a remove confirmation dialog with a single message, taken from InitData.mainText, on the
 * RemoveItemWindow root. Opening the dialog dims the screen with a HARF fade, and CloseWait
 * restores it. The RemoveHuku, RemoveAcce and Yes buttons, as well as back, all close the dialog
 * with the same sound. Show, Main, Close and CloseWait run as a step machine that update applies
 * at the end of each frame.
 */
using UnityEngine;
using Common;

public class ConfrimRemoveWindowTask : SubWindowBaseTask {

	private enum eLabel
	{
		Message	= 0,
		Max		= 1,
	}
	// 初期化用データ格納用
	public class InitData
	{
		public string mainText;
	};

	// ボタンパーツ
	private enum eParts
	{
		Button		= 0,
		Window		= 1,
		Max			= 2,
	}

	// 状態管理
	private enum eStep
	{
		None	= 0,
		Show,
		Main,
		Close,
		CloseWait
	};

	private GameObject m_root = null;
	private GameObject[] m_aryParts = null;
	private UILabel[] m_aryLabel = null;

	private eStep m_nowStep = eStep.None;
	private eStep m_nextStep = eStep.None;

	private UICommonManager m_uiCommon = null;
	private UICommonButtonCallback m_callbackButton = null;
	
	private UITweener m_windowAnim = null;
	private InitData m_data = null;				// 初期パラメータ.

	//--------------------------------------------------------------

	public ConfrimRemoveWindowTask( InitData initData )
	{
		m_data = initData;
		m_nowStep = eStep.None;	
		m_nextStep = eStep.None;
	}
	private GameObject getParts( eParts type ) { return m_aryParts[ (int)type ]; }
	private UILabel getLabel( eLabel type ) { return m_aryLabel[ (int)type ]; }

	protected override void start()
	{
		m_uiCommon = CoreGameManager.GetInstance().GetUICommonManager();
		m_callbackButton = CoreGameManager.GetInstance().GetUICommonButtonCallback();

		m_root = m_uiCommon.GetRootObj(UICommonManager.eRootType.RemoveItemWindow);

		// パーツ部分.
		{ 
			// The entries must follow eParts order (Button, Window), since they are stored by
			// index.
			string[] pathTbl =
			{
				"button",				// Button.
				"win_1",				// 中身最小.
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
				"txt_mees",				// Message.
			};

			// The message label is looked up under the Window part, so that entry must exist.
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

		// 文言他.
		getLabel( eLabel.Message ).text = m_data.mainText;


		// Hidden until the Show step turns the root on.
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
				if( SystemManager.GetInputManager().IsTrigger( EInputCode.ANDROID_BACK ) == true )
				{
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 ); 
					Close();
					// Returning skips the transition block, so the Close step starts on the next
					// update.
					return;
				}

				// Any of the three remove-related buttons ends the dialog in the same way; No has
				// no case here, so it does nothing.
				switch( m_callbackButton.GetPushFlg() )
				{
					case UICommonButtonCallback.ePush.RemoveHuku:
					{
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 ); 
						Close();
						break;
					}
					case UICommonButtonCallback.ePush.RemoveAcce:
					{
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 ); 
						Close();
						break;
					}
					case UICommonButtonCallback.ePush.Yes:
					{
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 ); 
						Close();
						break;
					}
				}
				break;
			}
			case eStep.Close:
			{
				if( IsShowCloseFinish() == true )
				{
					m_nextStep = eStep.CloseWait;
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
				m_root.SetActiveRecursively( true );
				// The fade is applied with a zero time argument while the window tween opens. Its
				// pair is the fade-in in CloseWait, so a dialog that never reaches CloseWait
				// leaves the screen dimmed.
				m_windowAnim.Play( true );

				// 一時的にフェードアウトさせる.
				SystemManager.FadeOut( EFadeType.HARF, 0f );
				break;
			}
			case eStep.Main:
			{ 
				break;
			}
			case eStep.Close:
			{ 
				m_windowAnim.Play( false );
				break;
			}
			// The fade is restored before the root is turned off, and SetEnd runs on the following
			// update.
			case eStep.CloseWait:
			{
				// 一時的にフェードアウトさせたフェードを戻す.
				SystemManager.FadeIn( EFadeType.HARF, 0f );

				m_root.SetActiveRecursively( false );
				break;
			}
		}
		m_nowStep = next;
	}
	
	public override void Show()
	{
		m_nextStep = eStep.Show;
	}
	public override void Close()
	{
		m_nextStep = eStep.Close;
	}
	public override bool IsShow()
	{
		return ( m_nowStep == eStep.Main );
	}
	public override bool IsShowCloseFinish()
	{
		// There is no null check, so this is valid only after start has found the tween.
		return ( m_windowAnim.enabled == false );
	}
}
