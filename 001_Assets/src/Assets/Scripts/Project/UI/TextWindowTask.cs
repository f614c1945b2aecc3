/*
 * Shows a sequence of text pages in a common window, four-line or six-line according to
 * InitData.type. It advances one page per button press and closes after the last page. start finds
 * the root, parts and message label, shows page 0, records the label's home position and hides the
 * root. update runs the Show, Main, Close, CloseWait cycle, applying requested steps after the
 * state switch. On one chosen page, updateShowSprite shows an extra sprite and shifts the label;
 * destroy returns the label to its recorded position.
 */
using UnityEngine;

/// <summary>
/// テキストウィンドウUIクラスです.
/// </summary>
public class TextWindowTask : SubWindowBaseTask
{
	public enum eType
	{
		Line4 = 0,
		Line6,
	}

	public class InitData
	{
		public	eType		type;
		public string[]		textList;
		public	GameObject	sprObj = null;
		/// <summary>
		/// Page index on which sprObj is shown and the label moves to textLocalPos.
		/// </summary>
		public	int			showTextIndex;
		public	Vector3		textLocalPos;
	}

	private enum eLabel
	{
		Message = 0,		// 文章.

		Max
	}

	/// <summary>
	/// Order must match the names in start: button, pos, win_1.
	/// </summary>
	private enum eParts
	{
		Button = 0,		// ボタン.
		Pos,
		Window,			// 窓.

		Max
	}

	private enum eStep
	{
		None = 0,
		
		Show,
		Main,
		Close,
		CloseWait,
	}

	private GameObject		m_root = null;
	private GameObject[]	m_aryParts = null;

	private UILabel[]		m_aryLabel = null;

	private eStep			m_nowStep;
	private eStep			m_nextStep;

	private UICommonManager			m_uiCommon = null;
	private UICommonButtonCallback	m_callbackButton = null;

	UITweener				m_windowAnim = null;

	private InitData		m_data = null;
	private int				m_textIndex = 0;

	private Vector3			m_saveTextPos;
//-------------------------------------------
	public TextWindowTask( InitData initData ) : base()
	{
		m_data = initData;
		
		m_nowStep = eStep.None;
		m_nextStep = eStep.None;
	}


	private GameObject getParts( eParts type )
	{
		return m_aryParts[ ( int )type ];
	}

	private UILabel getLabel( eLabel type )
	{
		return m_aryLabel[ ( int )type ];
	}

	protected override void start()
	{
		m_uiCommon = CoreGameManager.GetInstance().GetUICommonManager();
		m_callbackButton = CoreGameManager.GetInstance().GetUICommonButtonCallback();
		switch( m_data.type )
		{
			case eType.Line4:
			// Any type not listed uses the four-line window.
			default:
				{
					m_root = m_uiCommon.GetRootObj( UICommonManager.eRootType.CommonWindow_Line4 );
				}
				break;
			
			case eType.Line6:
				{
					m_root = m_uiCommon.GetRootObj( UICommonManager.eRootType.CommonWindow_Line6 );
				}
				break;
		}

		// パーツ取得.
		string[] arPartName = new string[]
		{
			"button",
			"pos",
			"win_1",
		};
		m_aryParts = new GameObject[ arPartName.Length ];

		for( int i = 0; i < m_aryParts.Length; i++ )
		{
			m_aryParts[ i ] = Common.Utility.Find( m_root, arPartName[ i ] );
		}

		// ラベル取得.
		string[] arLabelName = new string[]
		{
			"txt_mees",
		};
		GameObject parts = this.getParts( eParts.Window );
		m_aryLabel = new UILabel[ arLabelName.Length ];

		for( int i = 0; i < m_aryLabel.Length; i++ )
		{
			GameObject obj = Common.Utility.Find( parts, arLabelName[ i ] );
			m_aryLabel[ i ] = obj.GetComponent<UILabel>();
		}
		
		// 演出取得.
		m_windowAnim = m_root.GetComponent<UITweener>();


		//	メッセージをセットする
		m_textIndex = 0;
		// textList needs at least one entry.
		this.getLabel( eLabel.Message ).text = m_data.textList[ 0 ];
		// Recorded before updateShowSprite runs, because with showTextIndex 0 that call would
		// already move the label to textLocalPos.
		m_saveTextPos = getLabel( eLabel.Message ).transform.localPosition;
		
		//	表示スプライトを消しておく
		if( m_data.sprObj != null )
		{
			m_data.sprObj.SetActiveRecursively( false );
		}

		//	キャラ表示/非表示をセット
		updateShowSprite( m_textIndex );


		// 非表示.
		m_root.SetActiveRecursively( false );
	}

	protected override void update()
	{
		switch( m_nowStep )
		{
			case eStep.Show :
				{
					if( this.IsShowCloseFinish() == true )
					{
						m_nextStep = eStep.Main;
					}
				}
				break;

			case eStep.Main :
				{
					// With three pages and showTextIndex 1, the first press shows page 1 with the
					// sprite and shifted label. The second press shows page 2 and restores both,
					// and the third makes the index 3 and closes.
					if( m_callbackButton.GetPushFlg() == UICommonButtonCallback.ePush.Yes )
					{
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
						
						//	SEを鳴らして次のテキストへ進む
						++m_textIndex;
						
						//	NULLは無い前提
						if( m_textIndex < m_data.textList.Length )
						{
							this.getLabel( eLabel.Message ).text = m_data.textList[ m_textIndex ];
							//	キャラ表示/非表示をセット
							updateShowSprite( m_textIndex );
						}
						else
						{
							//	終了
							this.Close();
							m_callbackButton.PushFlgClear();
							// This break leaves the switch, so the flag is cleared just above
							// instead of by the clear below.
							break;
						}
					}

					// Cleared on every Main frame so one push advances only one page.
					m_callbackButton.PushFlgClear();
				}
				break;

			case eStep.Close :
				{
					if( this.IsShowCloseFinish() == true )
					{
						m_nextStep = eStep.CloseWait;
					}
				}
				break;

			case eStep.CloseWait :		// 強制閉じアニメの場合はCloseWaitをなくす.
				{
					this.SetEnd();
				}
				break;
		}

		if( m_nextStep != eStep.None )
		{
			this.changeStep( m_nextStep );
			m_nextStep = eStep.None;
		}
	}

	protected override void destroy()
	{
		// Undoes any shift made by updateShowSprite.
		getLabel( eLabel.Message ).transform.localPosition = m_saveTextPos;
	}
//-------------------------------------------
	private void changeStep( eStep next )
	{
		switch( next )	// ここで初期化するステップ.
		{
			case eStep.Show :
				{
					m_root.SetActiveRecursively( true );
					
					// 開く演出再生.
					m_windowAnim.Play( true );
				}
				break;
			
			// Main has no entry action.
			case eStep.Main :
			break;

			case eStep.Close :
				{
					// 閉じる演出再生.
					m_windowAnim.Play( false );
				}
				break;

			case eStep.CloseWait :
				{
					m_root.SetActiveRecursively( false );
				}
				break;
		}

		m_nowStep = next;
	}
	
	/// <summary>
	/// 画像表示のアップデート
	/// </summary>
	/// <param name='nowTextIndex'>
	/// Now text index.
	/// </param>
	void updateShowSprite( int nowTextIndex )
	{
		//	データNULLチェック
		if( m_data.sprObj == null )
		{
			return;
		}
		
		//	インデックスでキャラ表示非表示を分けて、テキストも上にずらす
		if( m_data.showTextIndex == nowTextIndex )
		{
			m_data.sprObj.SetActiveRecursively(true);
			getLabel( eLabel.Message ).transform.localPosition = m_data.textLocalPos;
		}
		else
		{
			m_data.sprObj.SetActiveRecursively(false);
			getLabel( eLabel.Message ).transform.localPosition = m_saveTextPos;
		}
	}
//-------------------------------------------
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
		return !m_windowAnim.enabled;
	}
//-------------------------------------------
}
