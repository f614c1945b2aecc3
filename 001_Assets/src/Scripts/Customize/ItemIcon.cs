/*
 * Wraps one item-selection icon: Init finds its child GameObjects and sprites under a root by
 * fixed paths, and the other methods set them up for a color item, a Huku or Acce item, an empty
 * slot or a rarity level. The bitmask m_objVisibleBit records which child objects should be shown,
 * so SetVisible(true) can bring back just those after the whole tree was hidden. SetRarity,
 * SetEmpty, SetVisibleNewMark and the button and color-add helpers keep that mask current. SetItem
 * may start an asynchronous texture load, and Update must then run each frame so that the arriving
 * texture is enabled and, for Acce, sized. Init must run before the methods that use the found
 * objects.
 */
using UnityEngine;
using System;

namespace Customize
{
	/// <summary>
	/// アイテム選択のアイコン 1つあたりのスクリプト
	/// </summary>
	public class ItemIcon
	{
		/// <summary>
		/// Base size for Huku textures, multiplied by iconScale in SetItem: an iconScale of 0.5
		/// gives a local scale of (128, 128, 0.5), because the float also scales z.
		/// </summary>
		private static readonly Vector3 kOriginalScale = new Vector3(256.0f,256.0f,1.0f);

		/// <summary>
		/// Each value is both an index into m_aryObj and a bit position in m_objVisibleBit, so the
		/// order must match the path table in Init; the five stars are values 6 to 10, which loops
		/// walk from DrawStar_1 up to Max.
		/// </summary>
		public enum eObj
		{
			BtnRoot = 0,
			BtnColorAdd,
			BtnBG,
			BtnItem,
			BtnFrame,
			NewMark,
			DrawStar_1,
			DrawStar_2,
			DrawStar_3,
			DrawStar_4,
			DrawStar_5,

			Max,
			
			DrawStar_Start = DrawStar_1,
			DrawStar_Max	=	Max,
		}
		
		/// <summary>
		/// Indexes m_arySprite; the order must match arySpriteObjPath in Init.
		/// </summary>
		public enum eSprite
		{
			BG,
			Frame,
			Mouth,
			Face,
			Mask,
			
			Max,
		}
		
		GameObject	m_root = null;

		/// <summary>
		/// Set by SetEmpty and cleared by SetItem; while it is true, SetVisible and SetTouchEnable
		/// leave the mask sprite alone.
		/// </summary>
		bool		m_empty = false;

		/// <summary>
		/// Bit i belongs to eObj value i. For example, if only BtnRoot and NewMark are active when
		/// Init runs, the loop there produces 1 | (1 &lt;&lt; 5) = 0x21.
		/// </summary>
		int m_objVisibleBit = 0x00000000;	// フラグBit 対応GameObjectがActiveは1 NonActive時0

		GameObject[] m_aryObj = new GameObject[(int)eObj.Max];		// 当該アイテム用に使うGameObject
		UISprite[]	 m_arySprite = new UISprite[(int)eSprite.Max];	// 当該アイテム用に使うUISprite	

		UITexture m_texture = null;

		/// <summary>
		/// Set by SetItem when an Acce texture has not arrived yet; Update consumes it once
		/// mainTexture is non-null.
		/// </summary>
		bool	m_makePixelPerfect = false;
		/// <summary>
		/// Set when SetItem issues a load request; Update clears it and enables the texture once
		/// one exists, and ReqLoadExist reports it.
		/// </summary>
		bool	m_requestTexLoad = false;

		/// <summary>
		/// Filled field by field in SetItem; Update reads iconScale from it for deferred Acce
		/// scaling.
		/// </summary>
		ParamIcon	m_paramIcon = new ParamIcon();

		int			m_itemListID = 0;
		bool		m_itemEquip = false;

		bool m_active = false;	// 手動的表示切り替え的なもの

		GameObject getObj(eObj type)
		{
			return m_aryObj[(int)type];
		}

		UISprite getSprite(eSprite type)
		{
			return m_arySprite[(int)type];
		}
		
		public int itemListID
		{
			get{ return m_itemListID; }
			set{ m_itemListID = value; }
		}

		public bool itemEquip
		{
			get{ return m_itemEquip; }
			set{ m_itemEquip = value; }
		}

		public bool active
		{
			get{ return m_active; }
			set{ m_active = value; }
		}

		/// <summary>
		/// UIDrawItemListから生成したGameObjectを渡し、
		/// 中のGameObjectSpriteを使用できるようにします。
		/// </summary>
		public bool Init( GameObject rootObj )
		{
			m_root = rootObj;
			if( m_root == null )
			{
				return false;
			}

			//------------------------------------------------------------
			// 使用するオブジェクトを登録
			//------------------------------------------------------------
			string[] aryPath = new string[(int)eObj.Max]
			{
				"button",
				"button/color",
				"button/ita",
				"button/tex_huku_acce",
				"button/waku",
				"new",
				"star_1",
				"star_2",
				"star_3",
				"star_4",
				"star_5"
			};

			// Records each child's starting active state in the mask, so a later SetVisible(true)
			// restores exactly this set.
			for( int i = 0; i < (int)eObj.Max; ++i )
			{
				m_aryObj[i] = Common.Utility.FindChild( m_root, aryPath[i] );

				if( m_aryObj[i].active )
				{
					m_objVisibleBit |= (1 << i);
				}
				else
				{
					m_objVisibleBit &= ~(1 << i);
				}
			}

			string[] arySpriteObjPath = new string[(int)eSprite.Max]
			{
				"button/ita",
				"button/waku",
				"button/color/mouth",
				"button/color/face",
				"button/mask",
			};

			// スプライトの参照を得ておく
			for( int i = 0; i < (int)eSprite.Max; ++i )
			{
				GameObject obj = Common.Utility.FindChild( m_root, arySpriteObjPath[i] );
				// A missing path leaves that sprite slot null instead of failing Init.
				if( obj != null )
				{
					m_arySprite[i] = obj.GetComponent<UISprite>();
				}
			}

			// Looked up relative to the button root; this is the same child that the
			// "button/tex_huku_acce" entry registers as BtnItem.
			GameObject texObj = Common.Utility.FindChild( getObj(eObj.BtnRoot), "tex_huku_acce" );
			m_texture = texObj.GetComponent<UITexture>();
			
			// With no texture assigned, the widget stays disabled until SetItem's load completes
			// and Update enables it.
			if( m_texture.material.mainTexture == null )
			{
				m_texture.enabled = false;
			}
			
			m_makePixelPerfect = false;
			
			
			// Forces the frame, item and background objects active and sets their bits, overriding
			// what the loop above recorded for them.
			setBtnVisible(true);

			return true;
		}

		/// <summary>
		/// 毎フレーム更新
		/// </summary>
		public void Update()
		{
			// テクスチャがあるなら
			if( m_texture.material.mainTexture != null )
			{
				// テクスチャロード完了してたらボタンを表示()
				if( m_requestTexLoad )
				{
					// Clearing the flag first makes the enable happen once per load request.
					m_requestTexLoad = false;
					
					m_texture.enabled = true;
				}

				// pixelPerfect済みかを判定 済みならスケールを反映
				if( m_makePixelPerfect )
				{
					m_makePixelPerfect = false;
					
					// MakePixelPerfect resets the size to the texture's pixel size, and only then
					// is iconScale multiplied in; the reverse order would lose the scale.
					m_texture.MakePixelPerfect();
					m_texture.gameObject.transform.localScale *= (float)m_paramIcon.iconScale;
				}
			}
		}

		/// <summary>
		/// 表示・非表示制御するパブリック関数
		/// </summary>
		public void SetVisible( bool visible )
		{
			// Showing re-activates only the children whose bit is set and forces BtnRoot on
			// afterwards. Hiding deactivates the whole tree but leaves the mask untouched, so the
			// next show restores the same set.
			if( visible )
			{
				for( int i = 0; i < (int)eObj.Max; ++i )
				{
					if( i == (int)eObj.BtnRoot )
						continue;

					if( (m_objVisibleBit & (1 << i)) != 0 )
					{
						m_aryObj[i].SetActiveRecursively( visible );
					}
				}

				// 激しく見にくい項目
				if( !m_empty && m_itemEquip == true )
				{
					// The mask sprite has no bit in the mask, so here it is turned back on from
					// the equip flag of a non-empty icon.
					getSprite(eSprite.Mask).gameObject.active = true;
				}

				getObj(eObj.BtnRoot).active = true;

				m_root.active = visible;
			}
			else
			{
				m_root.SetActiveRecursively( false );
			}
		}

		/// <summary>
		/// New マークの表示を切り替える
		/// </summary>
		public void SetVisibleNewMark( bool visible )
		{
			// The bit follows the call, so a later SetVisible(true) keeps the mark in the same
			// state.
			getObj(eObj.NewMark).SetActiveRecursively( visible );
			if( visible == true )
			{
				m_objVisibleBit |= (1 << (int)eObj.NewMark);
			}
			else
			{
				m_objVisibleBit &= ~(1 << (int)eObj.NewMark);
			}
		}

		/// <summary>
		/// アイコンのボタンに触れる(触れられなくする)ようにする
		/// </summary>
		public void SetTouchEnable( bool enable )
		{
			// When the button root has no collider, nothing changes, including the tint.
			if( getObj(eObj.BtnRoot).collider != null )
			{
				getObj(eObj.BtnRoot).collider.enabled = enable;

				// Touch disabled means toned down: the mask is shown (non-empty icons only), the
				// shown star is greyed and the texture is grey.
				bool toneDown = !enable;

				if( m_empty == false )
				{
					getSprite(eSprite.Mask).gameObject.active = toneDown;
				}

				setStarTonedown( toneDown );

				// テクスチャを白く・もしくは灰色にする
				m_texture.color = (enable==true)? Color.white : Color.gray;
			}
		}

		/// <summary>
		/// アイテム情報から色々する
		/// </summary>
		public void SetItem( ItemData itemData, ParamIcon paramIcon )
		{
			// テクスチャ破棄
			m_texture.material.mainTexture = null;
			// The previous item's texture is cleared and hidden, so it is not shown while the new
			// one loads.
			m_texture.enabled = false;

			m_empty = false;

			// アイコンのパラメータ
			m_paramIcon.iconPosX = paramIcon.iconPosX;
			m_paramIcon.iconPosY = paramIcon.iconPosY;
			m_paramIcon.iconScale = paramIcon.iconScale;

			// パラメータ管理取得
			PlazaParamManager paramMngr = PlazaDirector.GetParamManager();

			// BodyColor items are drawn only with tinted sprites; every other category goes
			// through a texture load request.
			if( itemData.category == EItemCategory.BodyColor )
			{
				//------------------------------------------------------------
				// 色
				//------------------------------------------------------------
				// オブジェクト設定
				m_texture.gameObject.active = false;
				
				// ウサコレパレットボタン背景
				getSprite(eSprite.Frame).spriteName =	"waku_col_blue_1";
				
				// パラメータ取得(背景色と口の色)
				ParamColor paramColor = paramMngr.getParamColor( itemData.id );
				
				// 口
				getSprite(eSprite.Mouth).color	=	paramColor.subColor;
				
				// 背景
				getSprite(eSprite.BG).color		=	paramColor.bodyColor;
				
				// ウサコレパレットボタンL
				setColorAddVisible(true);
				
				// 顔は色によって 黒 or 白
				if( paramColor.bodyColor == Color.black )
				{
					// The face is white only for an exactly black body color; any other body color
					// gives a black face.
					getSprite(eSprite.Face).color = Color.white;
				}
				else{
					getSprite(eSprite.Face).color = Color.black;
				}
				
				// 口は 口の色と体の色が同じ場合は表示されない
				getSprite(eSprite.Mouth).enabled = (paramColor.bodyColor != paramColor.subColor);
				// For example, equal body and sub colors hide the mouth; otherwise the sub color
				// is applied again.
				if( getSprite(eSprite.Mouth).enabled == true )
				{
					getSprite(eSprite.Mouth).color = paramColor.subColor;
				}
			}
			else
			{
				//------------------------------------------------------------
				// 服・アクセ
				//------------------------------------------------------------
				UInt32 itemThumbnailID = 0;
				
				// オブジェクト設定
				m_texture.gameObject.active = true;
				setColorAddVisible(false);
				
				// パラメータ管理取得(テクスチャ番号)
				switch( itemData.category )
				{
				case EItemCategory.Huku:
					// Categories other than Huku and Acce leave the thumbnail ID at 0 and still
					// issue the load request below.
					itemThumbnailID = (UInt32)(paramMngr.getParamHuku(itemData.id).picID);
					break;
				case EItemCategory.Acce:
					itemThumbnailID = (UInt32)(paramMngr.getParamAcce(itemData.id).picID);
					break;
				}

				// 一時アイテムのリクエストにアイテム情報(カテゴリと番号)を含める
				CoreGameManager.LoadRequestItem(itemData.category, itemThumbnailID, m_texture.gameObject);
				m_requestTexLoad = true;
				
				switch( itemData.category )
				{
				case EItemCategory.Huku:
					// 服のリソースはすべて256×256
					m_texture.gameObject.transform.localScale =
						kOriginalScale * (float)m_paramIcon.iconScale;
					// Huku takes a fixed 256-based scale, with no pixel-perfect step.
					break;
				case EItemCategory.Acce:
					// アクセはテクスチャがあればピクセルパーフェクトにする
					if( m_texture.material.mainTexture != null )
					{
						// If a texture is already present it is sized now; otherwise
						// m_makePixelPerfect hands the sizing to Update.
						m_texture.MakePixelPerfect();
						m_texture.gameObject.transform.localScale *= (float)m_paramIcon.iconScale;
					}
					else
					{
						m_makePixelPerfect = true;
					}
					break;
				}

				// Only x and y come from the icon parameters; z keeps the current local position.
				Vector3 itemThumbnailPos = m_texture.transform.localPosition;
				itemThumbnailPos.x = m_paramIcon.iconPosX;
				itemThumbnailPos.y = m_paramIcon.iconPosY;
				m_texture.transform.localPosition = itemThumbnailPos;
			}
		}
		/// <summary>
		/// アイテム情報が無い 空き枠な状態にする
		/// </summary>
		public void SetEmpty()
		{
			m_empty = true;
			
			// レアリティ星を非表示
			for( eObj obj = eObj.DrawStar_1; obj < eObj.Max; ++obj )
			{
				// Clears all five star bits, so setStarVisible(true) and setStarTonedown find no
				// star on this slot.
				m_objVisibleBit &= ~(1 << ((int)obj));
			}

			// 星も非表示
			setStarVisible(false);

			// Newマークも非表示
			SetVisibleNewMark(false);

			// 空き枠用スプライトに変更
			getSprite(eSprite.Frame).spriteName = "waku_no_1";
			
			// 背景 非表示 白になる模様
			getSprite(eSprite.BG).color = Color.white;
			
			// 激しく見にくい項目を非表示
			getSprite(eSprite.Mask).gameObject.active = false;

			// ウサコレパレットボタンを非表示
			setColorAddVisible(false);
			
			// テクスチャ破棄
			m_texture.enabled = false;
			m_texture.material.mainTexture = null;
			// Clearing both flags stops Update from enabling or resizing a texture from a load
			// requested before the slot was emptied.
			m_requestTexLoad = false;
			m_makePixelPerfect = false;
		}

		/// <summary>
		/// アイテムが [空き枠] かを判定する
		/// </summary>
		public bool IsEmpty()
		{
			return m_empty;
		}

		/// <summary>
		/// レアリティの値に応じて 星とフレームを表示
		/// </summary>
		public void SetRarity( int rarity )
		{
			// 表示する星とフレームのスプライトの名前
			eObj		starType = eObj.DrawStar_1;
			string		wakuType = String.Empty;
			
			// Rarity 1 to 5 selects one star and a frame sprite; any other value returns before
			// changing anything.
			switch( rarity )
			{
			case 1:
				{
					starType = eObj.DrawStar_1;
					wakuType = "waku_white_1";
				}
				break;
			case 2:
				{
					starType = eObj.DrawStar_2;
					wakuType = "waku_white_1";
				}
				break;
			case 3:
				{
					starType = eObj.DrawStar_3;
					wakuType = "waku_copper_1";
				}
				break;
			case 4:
				{
					starType = eObj.DrawStar_4;
					wakuType = "waku_silver_1";
				}
				break;
			case 5:
				{
					starType = eObj.DrawStar_5;
					wakuType = "waku_gold";
				}
				break;
			default:
				return;
			}
			
			// Leaves exactly one star bit set: rarity 3 sets bit 8 (DrawStar_3) and clears bits 6,
			// 7, 9 and 10.
			for( eObj obj = eObj.DrawStar_1; obj < eObj.Max; ++obj )
			{
				if( starType == obj )
				{
					// 星異動時のONFFを管理しなくするためのOnFlg
					m_objVisibleBit |= (1 << ((int)obj));
				}
				else{
					m_objVisibleBit &= ~(1 << ((int)obj));
				}
			}

			// The star swaps immediately only while the root is active; otherwise the next
			// SetVisible(true) shows the chosen star from the mask.
			if( m_root.active == true )
			{
				setStarVisible(false);
				setStarVisible(true);
			}
			
			// 概要のフレームスプライトを差し替え
			getSprite(eSprite.Frame).spriteName = wakuType;
		}

		public GameObject GetButtonObject()
		{
			return getObj(eObj.BtnRoot);
		}

		public Texture2D GetItemTexture()
		{
			// The as-cast yields null when the widget's texture is not a Texture2D.
			return m_texture.mainTexture as Texture2D;
		}

		public bool ReqLoadExist()
		{
			return m_requestTexLoad;
		}

		private void setBtnVisible( bool visible )
		{
			eObj[] aryBtnObj = new eObj[]
			{
				eObj.BtnFrame,
				eObj.BtnItem,
				eObj.BtnFrame,
				eObj.BtnBG
			};

			// Each listed object is set active or inactive and its bit is changed to match.
			for( int i = 0; i < aryBtnObj.Length; ++i )
			{
				getObj(aryBtnObj[i]).SetActiveRecursively( visible );
				if( visible )
				{
					m_objVisibleBit |= (1 << ((int)aryBtnObj[i]));
				}
				else
				{
					m_objVisibleBit &= ~(1 << ((int)aryBtnObj[i]));
				}
			}
		}

		private void setColorAddVisible( bool visible )
		{
			eObj obj = eObj.BtnColorAdd;

			getObj(obj).SetActiveRecursively( visible );

			// 表示
			if( visible )
			{
				m_objVisibleBit |= (1 << ((int)obj));
			}
			else
			{
				m_objVisibleBit &= ~(1 << ((int)obj));
			}
		}

		private void setStarVisible( bool visible )
		{
			if( visible == true )
			{
				// Shows only the first star whose bit is set, so SetRarity's single bit decides
				// which one appears.
				for( eObj obj = eObj.DrawStar_1; obj < eObj.Max; ++obj )
				{
					if( (m_objVisibleBit & (1 << ((int)obj))) != 0 )
					{
						getObj(obj).SetActiveRecursively(true);
					
						break;
					}
				}
			}
			else
			{
				// Hiding deactivates all five stars whatever the mask says, and leaves the bits
				// unchanged.
				for( eObj obj = eObj.DrawStar_1; obj < eObj.Max; ++obj )
				{
					getObj(obj).SetActiveRecursively(false);
				}
			}
		}

		private void setStarTonedown( bool enable )
		{
			for( eObj obj = eObj.DrawStar_1; obj < eObj.Max; ++obj )
			{
				// Tints the child sprites of the first flagged star only: grey when toning down,
				// white otherwise.
				if( (m_objVisibleBit & (1 << ((int)obj))) != 0 )
				{
					UISprite[] aryStarSprite = getObj(obj).GetComponentsInChildren<UISprite>();
					
					foreach( UISprite star in aryStarSprite )
					{
						if( enable == true )
						{
							star.color = Color.gray;
						}
						else
						{
							star.color = Color.white;
						}
					}
					break;
				}
			}
		}
	}
}
