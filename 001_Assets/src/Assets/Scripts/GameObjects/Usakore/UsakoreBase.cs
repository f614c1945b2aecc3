/*
 * Builds and controls one character instance cloned from a template object. Init clones the
 * template, resolves its named child parts, and copies the outfit and accessory materials so the
 * instance owns them. It then adds a gravity-free Rigidbody, gathers the colliders and hands off
 * to the virtual myInit. Each frame, Update reveals the outfit and accessory textures once a
 * requested item load has filled them, runs myUpdate only while updateFlg is set, and runs
 * myAlwaysUpdate every time. Part visibility is kept in a bitmask, so hiding the whole character
 * and showing it again restores each part's own state.
 */
using UnityEngine;

public class UsakoreBase
{
	public enum eMode {
		Plaza,
		Game,
		Game_Atugi,
	}

	public enum eParts {
		RootMain,
		Shadow,
		Body,
		Ear,
		Tail,
		Mouth,
		Acce,
		Face,
		Huku,
		RootBody,
		RootHuku,
		HukuConnector,
		Anim,

		Max,
	};

	// アニメーション
	public enum eAnim {
		ChangeCostume,	// 着せ替え
		ChangeWait,		// 着せ替え待機
		ChangeHappy,	// 着せ替え嬉しい 
		Nozoku,			// 顔のぞき込み
		Hujyou,			// 不条理な事態に置かれたときのあのポーズ
		Nagare,			// タッチ→左右に動いた時に流される時のあのポーズ
		Hikou_1,		// 飛行物に手をかざす時の腕だけ動くあのポーズ
		Hikou_2,		// 飛行物に手をかざす時の腕と首が動くあのポーズ
		Walk,			// 歩き
		Fly,			// 飛行
		Tutuku,			// 厳密に上から押すと出来るポーズ「つつくの通常版」
		Sleep,			// COMMON01での寝ポーズ
		GetUp,			// COMMON02での起きポーズ
		WaiWai,			// タッチでの「わいわいモード」
		TouchMiss,		// タッチで耳を狙ったのが外れた場合のあのポーズ
		FlyWait,		// COMMON03での飛びながら、手をかざされるのを待ってるときのポーズ
		Tutuku_2,		// 厳密に上から押すと出来るポーズ「つつくの強い感情バージョン」
		FlyUp,			// 飛ぶ気が無くなって地面に戻りながらするポーズ
		FlyDown,		// タッチに失敗して地面に落下するポーズ
		GroundOut,      // 地上に居る時に動くタイミングの調整用
		Max,
	}

	public class InitData
	{
		public eMode mode;
		public int id;
		public GameObject baseObj;
	}

	public enum eDirection
	{
		Left,
		Right
	}

	public enum eFace
	{
		Normal,
		Happy,
		Vertigo,
		Happiness,
		Sad,
		Sleep,
		Happiness_Other,

		Max
	}

	private enum eHukuEffect
	{
		Flame,
		Smoke
	}

	protected const float kDefaultAnimSpeed = 1.3f;

	/// <summary>
	/// Touch radius in the same units as localPos; getTouchHitRadius returns it unless a subclass
	/// overrides that method.
	/// </summary>
	private const float kHitRadius = 130;

	protected GameObject m_root;

	protected bool m_rigidbodyEnable = false;
	/// <summary>
	/// Bit i set means eParts i should be shown. Init sets every bit, and the visible setter reads
	/// the bits to reactivate parts after a full hide.
	/// </summary>
	private int m_bitPartsVisible = 0x0;

	protected UsakoreManager.CallbackUsakore m_callback = null;

	// 着てる服
	protected int m_equipHukuID = 0;

	// 服
	private UITexture m_texHuku;
	// 服が表示されているか
	private bool m_hukuVisibleUpdate = false;
	// 服エフェクト
	private GameObject m_effHuku = null;
	// 服エフェクトを表示するか（Hukuがnullでもエフェクトを表示したい場合がある）
	private bool m_visibleEffHuku = false;

	private bool m_acceMakePixelPerfect;

	// 着てるアクセ
	protected int m_equipAcceID;

	// アクセ
	private UITexture m_texAcce;

	private eFace m_nowFace;
	private bool m_equipColorBlack;
	private GameObject[] m_aryParts;
	/// <summary>
	/// Indexed by eAnim, so the entries must stay in the enum's order; playAnim and isPlayingAnim
	/// look clips up by these names.
	/// </summary>
	private static readonly string[] kAnimNameTbl = {
		"chara_change_kigae",
		"chara_change_taiki",
		"chara_change_happy",
		"chara_nozoku",
		"chara_hujyou",
		"chara_nagare",
		"chara_hikou_1",
		"chara_hikou_2",
		"chara_walk",
		"chara_fly",

		"chara_tutuku",
		"chara_sleep",
		"chara_getup",
		"chara_waiwai",
		"chara_touch_miss",
		"chara_fly_taiki",
		"chara_tutuku_2",
		"chara_fly_up",
		"chara_fly_down",
		"chara_todidashi",
	};
	/// <summary>
	/// Indexed by eFace, with one entry for each value before Max. SetFace uses the Happiness_Other
	/// entry in place of Happiness when the body is black.
	/// </summary>
	private static readonly string[] kFaceSprNameTbl = {
		"face_1",
		"face_2",
		"face_3",
		"face_4_black",
		"face_5",
		"face_6",
		"face_4",
	};
	private InitData m_Data;
	private bool m_visible = false;

	protected bool m_updateFlg = false;
	protected bool m_activeFlg = false;
	private eDirection m_direction = eDirection.Left;
	private Vector3 m_frontVec;
	private Rigidbody m_rigidbody = null;
	private Collider[] m_aryCollider = null;
	private bool m_touchEnable;

	//============================================================
	// public methods

	// constructor
	public UsakoreBase()
	{
		m_Data = new InitData();
	}

	protected GameObject getParts( eParts type )
	{
		return m_aryParts[ (int)type ];
	}


	public InitData paramData {
		get { return m_Data; }
	}

	// ローカルポジション
	public Vector3 localPos
	{
		get { return m_root.transform.localPosition; }
		set { m_root.transform.localPosition = value; }
	}

	// ワールド座標でのポジション
	public Vector3 pos
	{
		get { return getParts(eParts.RootMain).transform.position; }
	}

	// Z軸回転
	public float rotZ
	{
		get { return m_root.transform.localEulerAngles.z; }
		set { m_root.transform.localRotation = Quaternion.AngleAxis( value, Vector3.forward ); }
	}

	// 表示設定
	public bool visible
	{
		get { return m_visible; }
		set {
			m_visible = value;
			// Showing reactivates only the parts whose bit is set, so a part hidden through
			// SetPartsVisible stays hidden. Hiding deactivates the whole tree and leaves the bits
			// untouched.
			if( m_visible ) {
				for( int i = 0; i < (int)eParts.Max; i++ ) {
					if( (m_bitPartsVisible & (1<<i)) > 0 ) {
						getParts((eParts)i).active = true;
					}
				}
				m_root.active = true;
				foreach( Collider col in m_aryCollider ) {
					col.gameObject.active = true;
				}
				// The outfit effect comes back only if it was requested through setHukuEffVisible.
				if( m_visibleEffHuku && m_effHuku != null ) {
					m_effHuku.SetActiveRecursively( true );
				}
			} else {
				m_root.SetActiveRecursively( false );
			}
			setVisible( m_visible );
		}
	}

	// Updateを有効にするかフラグ
	public bool updateFlg
	{
		get { return m_updateFlg; }
		set {
			m_updateFlg = value;
			setUpdateFlg( m_updateFlg );
		}
	}

	// アクティブフラグ
	public bool activeFlg
	{
		get { return m_activeFlg; }
		set {
			m_activeFlg = value;
		}
	}

	// 向き
	public eDirection direction
	{
		get { return m_direction; }
		set {
			m_direction = value;
			setDirection( m_direction );
		}
	}

	// 前ベクトル
	public Vector3 frontVec
	{
		get { return m_frontVec;}
	}

	protected Rigidbody rigidbody
	{
		get { return m_rigidbody;}
	}

	protected Collider[] aryCollider
	{
		get { return m_aryCollider;}
	}

	public bool colliderEnable
	{
		// Reads only the first collider, so at least one collider must have been found in Init.
		get { return m_aryCollider[0].enabled; }
		set {
			foreach( Collider col in m_aryCollider){
				col.enabled = value;
			}
		}
	}

	// タッチできるか
	public bool touchEnable {
		get { return m_touchEnable; }
		set { m_touchEnable = value; }
	}

	public int layer
	{
		get { return m_root.gameObject.layer; }
		set {
			// The array includes m_root's own transform, so the root and every descendant receive
			// the layer.
			Transform[] aryTrans = m_root.transform.GetComponentsInChildren<Transform>();
			foreach( Transform trans in aryTrans ) {
				trans.gameObject.layer = value;
			}
		}
	}

	public void Init( InitData initData )
	{
		// Without a template nothing is built and m_root stays null, so the other members must not
		// be used afterwards.
		if( initData.baseObj == null ) {
			return;
		}
		m_Data.id = initData.id;
		m_Data.mode = initData.mode;

		m_root = Object.Instantiate( initData.baseObj ) as GameObject;
		// The clone is moved under the template's parent while keeping its local position and
		// scale, so it sits beside the template.
		SetParent( initData.baseObj.transform.parent );
		m_root.name = "Usa_" + m_Data.id;

		// 内部パーツ初期化
		m_aryParts = new GameObject[(int)eParts.Max];
		// One path per eParts, in enum order, relative to the clone. A change to the hierarchy or
		// to the enum must be mirrored here.
		string[] objPath = {
			"root",
			"shadow/1",
			"root/animation/body/body",
			"root/animation/body/bodyparts_1",
			"root/animation/body/bodyparts_2",
			"root/animation/body/bodyparts_3",
			"root/animation/body/acce",
			"root/animation/body/face",
			"root/animation/huku/HukuConnector/huku",
			"root/animation/body",
			"root/animation/huku",
			"root/animation/huku/HukuConnector",
			"root/animation",
		};
		for( int i = 0; i < (int)eParts.Max; i++ ) {
			m_aryParts[i] = Common.Utility.FindChild( m_root, objPath[i] );
			// Every part starts marked visible; later steps in Init clear selected bits.
			m_bitPartsVisible |= (1<<i);	// 全部表示
		}

		// The template's material is copied into a new one, so texture changes on this instance
		// write to its own material instead of the template's.
		UITexture texHuku = initData.baseObj.transform.FindChild(objPath[(int)eParts.Huku]).GetComponent<UITexture>();
		m_texHuku = getParts( eParts.Huku ).GetComponent<UITexture>();
		m_texHuku.material = new Material( texHuku.material );
		m_texHuku.material.name = "hukuMat_" + m_Data.id;
		if( m_texHuku.material.mainTexture == null ) {
			SetPartsVisible( eParts.Huku, false );
		}

		UITexture texAcce = initData.baseObj.transform.FindChild(objPath[(int)eParts.Acce]).GetComponent<UITexture>();
		m_texAcce = getParts( eParts.Acce ).GetComponent<UITexture>();
		m_texAcce.material = new Material( texAcce.material );
		m_texAcce.material.name = "acceMat_" + m_Data.id;
		if( m_texAcce.material.mainTexture == null ) {
			SetPartsVisible( eParts.Acce, false );
		}

		// Gravity is off, movement is locked to the XY plane and rotation is allowed only about Z.
		// SetRigidbodyEnable only stores a flag here.
		m_rigidbody = m_root.AddComponent<Rigidbody>();
		if( m_rigidbody != null ) {
			m_rigidbody.angularDrag = 0;							// 回転の摩擦なし
			m_rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;	// Z方向の移動を固定
			m_rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;	// XYの回転を固定
			m_rigidbody.useGravity = false;
			SetRigidbodyEnable( false );
		}
		m_aryCollider = m_root.GetComponentsInChildren<Collider>();
		if( m_aryCollider == null ){
			Debug.LogWarning("NO Collider !! ");
		}

		// Default look: red ears and no outfit, accessory or mouth, until colours and items are
		// applied.
		SetPartsColor( eParts.Ear, Color.red );
		SetPartsVisible( eParts.Huku, false );
		SetPartsVisible( eParts.Acce, false );
		SetPartsVisible( eParts.Mouth, false );

		setColliderLayer( EObjectLayer.Chara_02 );
		setHukuEffVisible(false);

		// BG matches no case in RemoveItem's switch, so that call changes nothing.
		RemoveItem( EItemCategory.Huku );
		RemoveItem( EItemCategory.Acce );
		RemoveItem( EItemCategory.BG );

		// Setting false and then true runs both branches of the setter. This leaves the root
		// active with only the masked parts shown, and calls the subclass's setVisible twice.
		visible = false;
		visible = true;

		updateFlg = false;
		activeFlg = false;

		touchEnable = true;

		myInit( initData );
	}

	public void Start()
	{
		myStart();
	}

	public void Update()
	{
		{	// 服更新
			// Set by LoadTextureHuku. The outfit widget stays disabled until the requested texture
			// has arrived, and is then enabled once.
			if( m_hukuVisibleUpdate && m_texHuku.material.mainTexture != null ){
				m_hukuVisibleUpdate = false;
				m_texHuku.enabled = true;
			}
		}
		{	// アクセ更新
			// Same wait for the accessory; MakePixelPerfect then resizes the widget to the new
			// texture.
			if( m_acceMakePixelPerfect && m_texAcce.material.mainTexture != null ){
				m_texAcce.enabled = true;
				m_acceMakePixelPerfect = false;
				m_texAcce.MakePixelPerfect();	// UIWidth 再計算
			}
		}
		if( m_updateFlg ) {
			myUpdate();
		}

		myAlwaysUpdate();
	}

	public void Destroy()
	{
		myDestroy();
		// These materials were created in Init for this instance, so they are destroyed together
		// with the clone.
		Object.Destroy( m_texHuku.material );
		Object.Destroy( m_texAcce.material );
		Object.Destroy( m_root );
	}

	public void SetPartsVisible( eParts type, bool visible )
	{
		// The two root containers are never toggled here, and their bits never change.
		if( type == eParts.RootHuku ) {
			return;
		}
		if( type == eParts.RootBody ) {
			return;
		}
		if( type < 0 || type >= eParts.Max ) {
			return;
		}
		getParts( type ).active = visible;

		// Bit i follows the part's active state; for example, hiding Mouth (index 5) clears 1<<5 =
		// 32.
		int i = (int)type;
		if( visible ) {
			m_bitPartsVisible |= (1<<i);
		} else {
			m_bitPartsVisible &= ~(1<<i);
		}

		// A change to the outfit part re-applies the effect's requested visibility.
		if( type == eParts.Huku && m_effHuku != null ) {	// 見た目No.248
			m_effHuku.SetActiveRecursively( m_visibleEffHuku );
		}
	}

	public bool IsPartsVisible( eParts type )
	{
		// Always false for the two root containers, even though Init set their bits.
		if( type == eParts.RootHuku ) {
			return false;
		}
		if( type == eParts.RootBody ) {
			return false;
		}
		return (m_bitPartsVisible & (1<<(int)type)) > 0;
	}

	public void setHukuEffVisible( bool visible )
	{
		m_visibleEffHuku = visible;
		if( m_effHuku != null ) {
			m_effHuku.SetActiveRecursively(m_visibleEffHuku);
		}
	}

	public void SetTextureHuku( Texture2D texture )
	{
		// A null texture is ignored; otherwise the texture is applied at once, with no load
		// request and no wait in Update.
		if( texture == null ) {
			return;
		}

		// 読み込みが走らない
		m_equipHukuID = 9999;

		m_texHuku.material.mainTexture = texture;
		m_texHuku.enabled = true;
	}

	public void LoadTextureHuku( int hukuID , ParamHuku itemData )
	{
		// A repeat request for the equipped id is skipped. RemoveItem sets the id to -1, so a
		// later load of any other id goes ahead.
		if( m_equipHukuID == hukuID ) {
			return;
		}
		m_equipHukuID = hukuID;
		CoreGameManager.LoadRequestItem( EItemCategory.Huku, (uint)itemData.picID, getParts(eParts.Huku) );
		// The old texture is cleared and the widget disabled until the load fills the material;
		// Update then re-enables the widget.
		m_texHuku.material.mainTexture = null;
		m_texHuku.enabled = false;

		m_hukuVisibleUpdate = true;

		// Any previous effect is destroyed before a new one is made; an effID of -1 means the
		// outfit has no effect.
		if( m_effHuku != null ) {
			Object.Destroy(m_effHuku);
		}
		m_effHuku = null;
		if( itemData.effID != -1 ) {
			SystemIO io = SystemManager.GetIO();
			io.ResourceLoad(EResource.CHARA_EFFECT, (uint)itemData.effID);
			Object obj = io.GetObj(EResource.CHARA_EFFECT, (uint)itemData.effID);
			m_effHuku = Object.Instantiate( obj ) as GameObject;
			m_effHuku.transform.parent = getParts( eParts.Anim ).transform;
			m_effHuku.transform.localScale = Vector3.one;
			// The effect is placed under the animation node at unit scale, offset by the item's
			// effX and effY with z set to -30. It starts hidden until setHukuEffVisible or
			// SetPartsVisible(Huku) shows it.
			m_effHuku.transform.localPosition = new Vector3(itemData.effX,itemData.effY,-30);
			m_effHuku.SetActiveRecursively(false);
		}
	}

	public void LoadTextureAcce( int acceID , ParamAcce itemData )
	{
		if( m_equipAcceID == acceID ) {
			return;
		}
		m_equipAcceID = acceID;

		// ポジション変更
		Vector3 pos = getParts( eParts.Acce ).transform.localPosition;
		// Only x and y come from the item; the part's z is kept.
		pos.x = itemData.posX;
		pos.y = itemData.posY;
		getParts( eParts.Acce ).transform.localPosition = pos;

		m_texAcce.material.mainTexture = null;
		m_texAcce.enabled = false;
		// This flag makes Update enable the widget and call MakePixelPerfect once the texture
		// arrives.
		m_acceMakePixelPerfect = true;

		CoreGameManager.LoadRequestItem( EItemCategory.Acce, (uint)itemData.picID , getParts( eParts.Acce ) );
	}

	public void RemoveItem( EItemCategory category )
	{
		// Body colour cannot be removed; categories other than Huku and Acce fall through the
		// switch and do nothing.
		if( category == EItemCategory.BodyColor ) {
			return;
		}
		switch( category )
		{
			case EItemCategory.Huku:
				m_equipHukuID = -1;
				m_hukuVisibleUpdate = false;
				m_texHuku.enabled = false;
				if( m_effHuku != null ) {
					Object.Destroy(m_effHuku);
				}
				//　尻尾を復活させる
				SetPartsVisible( eParts.Tail , true );
				break;
			case EItemCategory.Acce:
				m_equipAcceID = -1;
				m_acceMakePixelPerfect = false;
				m_texAcce.material.mainTexture = null;
				m_texAcce.enabled = false;
				break;
		}
	}

	public void SetPartsColor( eParts parts, Color color )
	{
		if( parts < 0 || parts >= eParts.Max ) {
			return;
		}
		UIWidget widget = getParts( parts ).GetComponent<UIWidget>();
		if( widget != null ) {
			widget.color = color;
		}
	}

	public void ApplyParamColor( ParamColor prmColor )
	{
		Color bodyColor = prmColor.bodyColor;
		SetPartsColor( eParts.Body, bodyColor );
		SetPartsColor( eParts.Tail, bodyColor );
		SetPartsColor( eParts.Ear, prmColor.earColor );
		SetPartsColor( eParts.Mouth, prmColor.subColor );
		// The mouth shows only when its colour differs from the body colour.
		if( bodyColor == prmColor.subColor ) {
			SetPartsVisible( eParts.Mouth, false );
		} else {
			SetPartsVisible( eParts.Mouth, true );
		}
		// An exactly black body switches the face to its black-body style; SetFace is run again so
		// the current expression picks up the change.
		m_equipColorBlack = (bodyColor == Color.black);

		SetFace( m_nowFace );
	}

	public void SetFace( eFace type )
	{
		if( type < 0 || type >= eFace.Max ) {
			return;
		}

		m_nowFace = type;

		UISprite sprt = getParts( eParts.Face ).GetComponent<UISprite>();
		if( sprt != null ) {
			// On a black body the face is drawn white, and Happiness uses the Happiness_Other
			// sprite. On any other body the face is black, except for Happiness, which is white.
			if( m_equipColorBlack ) {
				sprt.color = Color.white;
				if( type == eFace.Happiness ) {
					sprt.spriteName = kFaceSprNameTbl[(int)eFace.Happiness_Other];
				} else {
					sprt.spriteName = kFaceSprNameTbl[(int)type];
				}
			} else {
				if( type == eFace.Happiness ) {
					sprt.color = Color.white;
				} else {
					sprt.color = Color.black;
				}
				sprt.spriteName = kFaceSprNameTbl[(int)type];
			}
		}
	}

	public eFace GetFaceType()
	{
		return m_nowFace;
	}

	public bool GetRigidbodyEnable()
	{
		return m_rigidbodyEnable;
	}

	public void SetRigidbodyEnable( bool enable )
	{
		m_rigidbodyEnable = enable;
	}

	public void SetCallback( UsakoreManager.CallbackUsakore callback )
	{
		m_callback = callback;
	}

	/// <summary>
	/// タッチ判定
	/// </summary>
	/// <param name="touchPos">スクリーン座標</param>
	public virtual bool IsTouch( Vector2 touchPos )
	{
		if( m_touchEnable == false ) {
			return false;
		}
		// Distance is measured from the x and y of localPos. For example, a touch 100 units away
		// passes the default radius of 130, and one 150 units away does not.
		Vector2 usakore = new Vector2( localPos.x, localPos.y );
		Vector2 len = usakore - touchPos;
		if( len.magnitude <= getTouchHitRadius() ) {
			return true;
		}
		return false;
	}

	public void SetParent( Transform parent )
	{
		// The local position and scale are saved and restored around the reparent so that they
		// stay the same.
		Vector3 pos   = m_root.transform.localPosition;
		Vector3 scale = m_root.transform.localScale;
		m_root.transform.parent = parent;
		m_root.transform.localPosition = pos;
		m_root.transform.localScale = scale;
	}

	public void DrawScreenGizmos()
	{
		drawScreenGizmos();
	}

	protected void playAnim( eAnim type )
	{
		// Plays at speed 1.0, not at kDefaultAnimSpeed.
		playAnim( type, 1.0f );
	}

	protected void playAnim( eAnim type, float speed )
	{
		Animation anim = getParts( eParts.Anim ).animation;
		// The clip is chosen by name from kAnimNameTbl; for example, eAnim.Walk plays chara_walk
		// at the given speed.
		anim.clip = anim.GetClip( kAnimNameTbl[(int)type] );
		anim[anim.clip.name].speed = speed;
		anim.Play();
	}

	protected void stopAnim()
	{
		getParts( eParts.Anim ).animation.Stop();
	}

	protected bool isPlayingAnim()
	{
		return getParts( eParts.Anim ).animation.isPlaying;
	}

	protected bool isPlayingAnim( eAnim type )
	{
		return getParts( eParts.Anim ).animation.IsPlaying( kAnimNameTbl[(int)type] );
	}

	protected void setColliderLayer( EObjectLayer layer )
	{
		foreach( Collider col in m_aryCollider ) {
			col.gameObject.layer = (int)layer;
		}
	}

	protected void fripDirection()
	{
		// Goes through the direction setter, so the scale sign and frontVec are updated too.
		if( direction == eDirection.Left ) {
			direction = eDirection.Right;
		} else {
			direction = eDirection.Left;
		}
	}

	//============================================================
	// virtuals
	protected virtual float getTouchHitRadius()
	{
		return kHitRadius;
	}

	protected virtual void myInit( InitData initData )
	{
	}
	protected virtual void myStart()
	{
	}
	protected virtual void myUpdate()
	{
	}
	protected virtual void myAlwaysUpdate()
	{
	}
	protected virtual void myDestroy()
	{
	}
	protected virtual void setVisible( bool visible )
	{
	}
	protected virtual void setUpdateFlg( bool updateFlg )
	{
	}
	protected virtual void drawScreenGizmos()
	{
	}

	//============================================================
	// private methods
	private void setDirection( eDirection direction )
	{
		// Facing is shown by the sign of the root's x scale: positive for Left, negative for
		// Right, with frontVec set to match. Only the sign is flipped, so the scale's magnitude is
		// kept.
		Vector3 pScale = m_root.transform.localScale;

		switch( direction ) {
		case eDirection.Left:
			m_frontVec = new Vector3( -1.0f, 0.0f, 0.0f );
			if( pScale.x < 0 ) {
				pScale.x *= -1;
			}
			break;
		case eDirection.Right:
			m_frontVec = new Vector3( 1.0f, 0.0f, 0.0f );
			if( pScale.x > 0 ) {
				pScale.x *= -1;
			}
			break;
		}
		m_root.transform.localScale = pScale;
	}
}
