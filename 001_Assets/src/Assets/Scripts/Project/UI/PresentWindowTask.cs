/*
 * Runs a present notification window as a per-frame state machine. start looks up the
 * PresentWindow root, its parts and labels, and fills them from InitData. It then either queues a
 * resource load or schedules an item panel, and hides the root. Each update first builds the item
 * panel or, once loading ends, instantiates the contents panel, then moves through Show, Main,
 * Close and CloseWait. Show and Close only record a pending step, which changeStep applies at the
 * end of update; destroy frees whichever panel was built and the loaded resource.
 */
using UnityEngine;

/// <summary>
/// プレゼント演出用UIクラスです.
/// </summary>
public class PresentWindowTask : SubWindowBaseTask
{
	/// <summary>
	/// Values index kSprNameTbl, so their order must stay aligned with that table; Max is the upper
	/// bound checked in setContentsPanel.
	/// </summary>
	public enum ePanleType
	{
		Face = 0,               // ひーちゃん顔
		Stg,                    // ステージ用
		Coin,                   // コイン用
		Gatya,                  // ガチャ用
		AddColor,               // 追加配色用
		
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

	public class InitData
	{
		public string		title = null;		//	タイトルに表示する文字
		public string		mainText = null;	//	具体的な中身
		public ePanleType	panelType;			//	中段に表示する処理種別
		
		/// <summary>
		/// A non-null value also makes start skip the OTHER resource load, so no contents panel or
		/// panelType sprite is built.
		/// </summary>
		public ItemData		itemData = null;	//	中段アイテムデータ ( null指定で使用しない )
	}


	protected enum eLabel
	{
		Title = 0,		// タイトル
		Message,		// 文章.

		Max
	}

	/// <summary>
	/// Values index m_aryParts and must follow the name order built in start: button, win_1,
	/// item_panel_pos.
	/// </summary>
	protected enum eParts
	{
		Button = 0,		// ボタン.
		Window,			// 窓.
		
		ItemPanelPos,	// アイテムパネル表示位置.

		Max
	}


	private eStep		m_nowStep = eStep.None;
	/// <summary>
	/// Holds a step requested during a frame; update applies it after the state switch and resets
	/// it to None.
	/// </summary>
	private eStep		m_nextStep = eStep.None;

	private GameObject		m_root = null;
	private GameObject[]	m_aryParts = null;

	private UILabel[]		m_aryLabel = null;

	private UICommonManager			m_uiCommon = null;
	private UICommonButtonCallback	m_callbackButton = null;

	protected GameObject	m_contentsPanel = null;
	/// <summary>
	/// True while the OTHER resource load is pending; update polls it and clears it once the IO
	/// reports no request.
	/// </summary>
	private bool			m_reqContents = false;

	private UITweener			m_windowAnim = null;

	private InitData			m_data = null;

	/// <summary>
	/// Set in start so the item panel is built on the first update instead.
	/// </summary>
	private bool				m_setItemPanel = false;
	private ItemPanel			m_itemPanel = null;
//-------------------------------------------
	private static readonly string[] kSprNameTbl =
	{
		"usa_win_face",
		"usa_win_onsen",
		"usa_win_coin",
		"usa_win_gacya",
		"usa_win_coloer",
	};

	public PresentWindowTask()
	{
		m_data = null;
	}

	public PresentWindowTask( InitData initData ) : base()
	{
		m_data = initData;
	}


	protected GameObject getParts( eParts type )
	{
		return m_aryParts[ ( int )type ];
	}

	protected UILabel getLabel( eLabel type )
	{
		return m_aryLabel[ ( int )type ];
	}

	protected override void start()
	{
		m_uiCommon = CoreGameManager.GetInstance().GetUICommonManager();
		m_callbackButton = CoreGameManager.GetInstance().GetUICommonButtonCallback();

		m_root = m_uiCommon.GetRootObj( UICommonManager.eRootType.PresentWindow );
		
		// パーツ取得.
		string[] arPartName = new string[]
		{
			"button",
			"win_1",
			"item_panel_pos",
		};
		// Arrays are sized from the name lists, which must match eParts.Max and eLabel.Max for
		// getParts and getLabel to stay in range.
		m_aryParts = new GameObject[ arPartName.Length ];

		for( int i = 0; i < m_aryParts.Length; i++ )
		{
			m_aryParts[ i ] = Common.Utility.Find( m_root, arPartName[ i ] );
		}
		
		// ラベル取得.
		string[] arLabelName = new string[]
		{
			"txt_midashi",
			"txt_mees",
		};
		// Labels are searched under the window part, not the root.
		GameObject parts = this.getParts( eParts.Window );
		m_aryLabel = new UILabel[ arLabelName.Length ];

		for( int i = 0; i < m_aryLabel.Length; i++ )
		{
			GameObject obj = Common.Utility.Find( parts, arLabelName[ i ] );
			m_aryLabel[ i ] = obj.GetComponent<UILabel>();
		}
		
		// 演出取得.
		m_windowAnim = m_root.GetComponent<UITweener>();
		
		//	表示リソースロード開始
		m_reqContents = true;
		
		//	アイテムパネル表示準備
		m_setItemPanel = false;
		
		//	データが有効ならウィンドウ中身をセット
		if( m_data != null )
		{
			this.getLabel( eLabel.Title ).text = m_data.title;
			this.getLabel( eLabel.Message ).text = m_data.mainText;
			
			//	アイテム情報がきてたらロード処理スキップ
			if( m_data.itemData != null )
			{
				m_setItemPanel = true;
				m_reqContents = false;
			}
		}
		
		//	リソース処理が必要なら開始
		if( m_reqContents )
		{
			// Loads into slot 0 of EResource.OTHER; destroy releases that slot only when a
			// contents panel was instantiated from it.
			SystemManager.GetIO().ResourceLoad( EResource.OTHER, 0 );
		}
		
		// 非表示.
		m_root.SetActiveRecursively( false );
	}

	protected override void update()
	{
		if( m_setItemPanel )
		{
			m_setItemPanel = false;
			setItemPanel();
		}
		
		if( m_itemPanel != null )
		{
			m_itemPanel.Update();
		}
		
		if( m_reqContents )
		{
			SystemIO sio = SystemManager.GetIO();
			
			if( !sio.RequestExist() )
			{
				m_reqContents = false;

				//	リソース取り出し
				GameObject resObj = sio.GetObj( EResource.OTHER, 0 ) as GameObject;

				//	task生成
				setContentsPanel( resObj );
			}
		}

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
					// Returning here skips the flag clear and the step change below, so the Close
					// request stays in m_nextStep and is applied at the end of a later update.
					if( SystemManager.GetInputManager().IsTrigger( EInputCode.ANDROID_BACK ) )
					{
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
						this.Close();
						return;
					}
					else if( m_callbackButton.GetPushFlg() == UICommonButtonCallback.ePush.Yes )
					{
						SystemManager.GetSoundManager().PlaySE( ESEId.SEID_001 );
						this.Close();
					}

					// Cleared on each Main frame so a single push closes the window only once.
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

			// No transition leaves CloseWait, so SetEnd runs on every update reached in this step.
			case eStep.CloseWait :		// 強制閉じアニメの場合はCloseWaitをなくす.
				{
					this.SetEnd();
				}
				break;
		}

		// Applying the step after the switch means its logic first runs on the next update; Show()
		// sets Show here, and the tween check starts the frame after.
		if( m_nextStep != eStep.None )
		{
			this.changeStep( m_nextStep );
			m_nextStep = eStep.None;
		}
	}

	protected override void destroy()
	{
		if( m_itemPanel != null )
		{
			m_itemPanel.Destroy();
			m_itemPanel = null;
		}
		
		if( m_contentsPanel != null )
		{
			GameObject.Destroy( m_contentsPanel );
			m_contentsPanel = null;
			
			SystemManager.GetIO().Release( EResource.OTHER, 0 );
		}
	}
	
	
	/// <summary>
	/// Subclasses can override this to choose the sprite; without data it falls back to Face.
	/// </summary>
	protected virtual ePanleType getPanelType()
	{
		if( m_data == null ) return ePanleType.Face;
		return m_data.panelType;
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
					
					// 後ろから操作できないようにフェードにブロック追加.
					SystemManager.FadeOut( EFadeType.HARF, 0.0f );
				}
				break;
			
			case eStep.Main :
				{
					SystemManager.GetSoundManager().PlaySE( ESEId.SEID_028 );
				}
				break;

			case eStep.Close :
				{
					// 閉じる演出再生.
					m_windowAnim.Play( false ); 	
				}
				break;

			case eStep.CloseWait :
				{
					// もとに戻しておく
					SystemManager.FadeIn( EFadeType.HARF, 0.0f );
					m_root.SetActiveRecursively( false );
				}
				break;
		}

		m_nowStep = next;
	}
	
	private void setItemPanel()
	{
		PlazaParamManager paramManager = PlazaDirector.GetParamManager();
		// Returns with no panel built.
		if( paramManager == null )
		{
			//	初期化段階でここにくることはありえない
			return;
		}
		
		// The panel is created once and reused if setItemPanel runs again.
		if( m_itemPanel == null )
		{
			GameObject itemPanelRoot = m_uiCommon.GetRootObj( UICommonManager.eRootType.ItemPanel );

			m_itemPanel = new ItemPanel();
			m_itemPanel.Init( itemPanelRoot );	
			m_itemPanel.SetParent( getParts( eParts.ItemPanelPos ).transform );
			m_itemPanel.SetLayer( getParts( eParts.ItemPanelPos ).gameObject.layer );
		}
		
		//	画像指定生成
		int itemID = m_data.itemData.id;
		EItemCategory category = m_data.itemData.category;
		// These defaults remain for categories other than Huku and Acce, so such items show rarity
		// 1 and picture 0.
		int rare = 1;
		uint picID = 0;
		
		switch( category )
		{
		case EItemCategory.Huku:
			{
				ParamHuku prm = paramManager.getParamHuku( itemID );
				rare = prm.rarity;
				picID = ( uint )prm.picID;
			}
			break;
			
		case EItemCategory.Acce:
			{
				ParamAcce prm = paramManager.getParamAcce( itemID );
				rare = prm.rarity;
				picID = ( uint )prm.picID;
			}
			break;
		}
		
		//	アイテム名取得
		string itemName = CoreGameManager.GetItemName( category, itemID );
		
		//	パネルセット
		m_itemPanel.SetItemName(itemName);
		m_itemPanel.SetRarity(rare);
		m_itemPanel.SetNewMark(m_data.itemData.visibleNew);
		
		//	画像取得
		ParamIcon prmIcon = paramManager.getParamIcon( itemID, category );	
		m_itemPanel.SetItemPicture( category, picID, prmIcon );
	}
	
	private void setContentsPanel( GameObject resObj )
	{
		//	task生成
		m_contentsPanel = GameObject.Instantiate( resObj ) as GameObject;
		
		if( m_contentsPanel == null )
		{
			//	一応チェック
			return;
		}
		
		//	表示階層を合わせる
		m_contentsPanel.transform.parent = m_root.transform;
		// The prefab's own local position is reused after reparenting, so the panel keeps that
		// offset under the root.
		m_contentsPanel.transform.localPosition = resObj.transform.localPosition;
		m_contentsPanel.transform.localScale = Vector3.one;
		
		//	すべての子のレイヤーを自分に合わせる
		Transform[] arTrans = m_contentsPanel.GetComponentsInChildren<Transform>();

		// GetComponentsInChildren includes the panel's own Transform, so the whole hierarchy takes
		// the root's layer.
		foreach( Transform child in arTrans )
		{
			child.gameObject.layer = m_root.layer;
		}
		
		//	中のスプライトをセットする
		Transform sprite = m_contentsPanel.transform.GetChild( 0 );
		if( sprite == null )
		{
			return;
		}
		
		UISprite uiSprite = sprite.GetComponent<UISprite>();
		if( uiSprite == null )
		{
			return;
		}
		
		ePanleType type = getPanelType();
		// Guards the table index against values an overriding getPanelType might return outside
		// the enum.
		if( type < 0 || type >= ePanleType.Max )
		{
			return;
		}
		
		// For example, Coin has value 2 and picks the third table entry.
		uiSprite.spriteName = kSprNameTbl[ ( int )type ];
		
		switch( type )
		{
			case ePanleType.Face:
				{
					// Only Face is turned 90 degrees about the z axis; every other type is reset
					// to no rotation.
					uiSprite.transform.localRotation = Quaternion.AngleAxis( 90.0f, Vector3.forward );
				}
				break;
			
			default:
				{
					uiSprite.transform.localRotation = Quaternion.identity;
				}
				break;
		}
		
		// Sets the sprite's size in pixels from its atlas inner rectangle; an inner rect of 64 by
		// 32 gives a scale of (64, 32, 1).
		uiSprite.transform.localScale = new Vector3( uiSprite.sprite.inner.width, uiSprite.sprite.inner.height, 1 );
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
		// True only in Main, not while the open or close animation plays.
		return ( m_nowStep == eStep.Main );
	}

	public override bool IsShowCloseFinish()
	{
		// Relies on the tweener disabling itself when its animation ends, which the Show and Close
		// steps wait for.
		return !m_windowAnim.enabled;
	}
//-------------------------------------------
}
