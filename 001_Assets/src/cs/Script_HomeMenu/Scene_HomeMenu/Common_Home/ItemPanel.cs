/*
 * Clones an item panel prefab and drives its parts: Init instantiates the resource and looks up
 * six child parts by path, and the setters fill in the name, star text, new mark and layer.
 * SetItemPicture starts a texture load, and Update, called each frame, shows the texture once it
 * has arrived. On the first frame after a new picture it also applies pixel-perfect sizing, the
 * icon offset and the scale. Init must succeed before any other call, since every other method
 * uses m_root or the found parts.
 */
using UnityEngine;
using Common;

public class ItemPanel{
	private enum eStep{
		None = 0,
		LoadWait,
		Main,
	}
	
	/// <summary>
	/// Update runs the current step, then applies any queued m_nextStep and resets it to None.
	/// </summary>
	private eStep		m_nowStep = eStep.None;
	private eStep		m_nextStep = eStep.None;
	
	private GameObject m_root = null;
	
	private enum eParts{
		ItemRoot = 0,
		Item,
		BG,
		StarLabel,
		ItemName,
		NewMark,
		
		Max,
	}
	/// <summary>
	/// Indexed by eParts and filled in Init in the same order as the path array, so the enum and
	/// that array must stay aligned.
	/// </summary>
	private GameObject[] m_aryParts = new GameObject[(int)eParts.Max];
	
	private UITexture m_uiTex = null;
	/// <summary>
	/// Set by SetItemPicture and consumed once by Update after the texture is loaded, so sizing
	/// happens only once per picture.
	/// </summary>
	private bool m_makePixelPerfect = false;
	/// <summary>
	/// Holds the panel's own copy of the icon placement; SetItemPicture copies the fields one by
	/// one instead of keeping the caller's object.
	/// </summary>
	private ParamIcon m_paramIcon = new ParamIcon();
	
	/// <summary>
	/// Kept so that setVisible can restore the mark after recursive activation of the root has
	/// overridden it.
	/// </summary>
	private bool m_newMarkVisible = false;
	
	private bool	m_visible = false;
	public bool visible{
		get{ return m_visible; }
		set{
			m_visible = value;
			setVisible(m_visible);
		}
	}
	
	private Vector3	m_localPos = Vector3.zero;
	public Vector3 localPos{
		get{ return m_localPos; }
		set{
			m_localPos = value;
			setLocalPos( m_localPos );
		}
	}
	
	private Vector3	m_localScale = Vector3.zero;
	public Vector3 localScale{
		get{ return m_localScale; }
		set{
			m_localScale = value;
			setLocalScale( m_localScale );
		}
	}
	
	private GameObject getParts( eParts type ){
		return m_aryParts[ (int)type ];
	}
	
	
	//========================================================
	
	//--------------------------------------------------------
	// 初期化
	//--------------------------------------------------------
	public bool Init( GameObject resObj ){
		if( resObj == null ){
			return false;
		}
		
		// アイテム情報
		m_root = GameObject.Instantiate(resObj) as GameObject;
		
		// Paths are relative to the cloned root; the Item part is nested under icon_root.
		string[] aryName = {
			"icon_root",
			"icon_root/huku_acce",
			"ita",
			"star",
			"txt_name",
			"new",
		};
		for( uint i=0; i < (uint)eParts.Max; i++ ){
			m_aryParts[i] = Utility.Find( m_root, aryName[i] );
		}
		
		m_uiTex = getParts( eParts.Item ).GetComponent<UITexture>();
		
		m_makePixelPerfect = false;
		
		return true;
	}
	
	public void Update(){
		// テクスチャが設定されたら表示する.
		if( m_uiTex.material.mainTexture != null ){
			m_uiTex.enabled = true;
			
			if( m_makePixelPerfect == true ){
				m_makePixelPerfect = false;
				// MakePixelPerfect sizes the widget from the texture, then the position is
				// replaced by the icon offsets. The scale goes on ItemRoot rather than the
				// texture, so an iconScale of 2 gives ItemRoot a scale of (2,2,2).
				m_uiTex.MakePixelPerfect();
				Vector3 pos = m_uiTex.transform.localPosition;
				pos.x = m_paramIcon.iconPosX;
				pos.y = m_paramIcon.iconPosY;
				m_uiTex.transform.localPosition = pos;
				
				getParts(eParts.ItemRoot).transform.localScale = Vector3.one * (float)m_paramIcon.iconScale;
			}
		}
		
		switch( m_nowStep ){
			case eStep.Main:
				break;
		}
		
		
		if( m_nextStep != eStep.None ){
			changeStep( m_nextStep );
			m_nextStep = eStep.None;
		}
	}
	
	public void Destroy(){
		if( m_root != null ){
			GameObject.Destroy( m_root );
			m_root = null;
		}
	}
	
	public void SetParent( Transform parent ){
		// Resets the position to zero and the scale to one under the new parent without updating
		// the values cached in the localPos and localScale properties.
		m_root.transform.parent = parent;
		m_root.transform.localPosition = Vector3.zero;
		m_root.transform.localScale = Vector3.one;
	}
	//--------------------------------------------------------
	// ドラッグスクロール接続
	//--------------------------------------------------------
	public void AddUIDragPanelContents( UIDraggablePanel parentPanel )
	{
		// スクロールリストに入っていたらドラッグ出来るようにする.
		UIDragPanelContents contents = m_root.AddComponent<UIDragPanelContents>();
		if( contents != null ){
			contents.draggablePanel = parentPanel;
		}
	}
	
	//--------------------------------------------------------
	// 名前
	//--------------------------------------------------------
	public void SetItemName( string name ){
		UILabel uiLabel = getParts(eParts.ItemName).GetComponent<UILabel>();
		if( uiLabel != null ){
			uiLabel.text = name;
		}
	}
	
	//--------------------------------------------------------
	// 星
	//--------------------------------------------------------
	public void SetRarity( int rarity ){
		// A rarity of zero or below returns early and leaves the label's previous text in place.
		if( rarity <= 0 ){ return; }
		
		UILabel uiLabel = getParts(eParts.StarLabel).GetComponent<UILabel>();
		if( uiLabel == null ){ return; }
		
		// Each star is system message 0 followed by a space, so a rarity of 3 yields three glyphs,
		// each followed by a space.
		string strStar = SystemManager.GetSystemMessageNo(0);
		strStar += " ";
		
		string str = string.Empty;
		for( int i=0; i < rarity; i++ ){
			str += strStar;
		}
		uiLabel.text = str;
	}
	
	//--------------------------------------------------------
	// Newマーク
	//--------------------------------------------------------
	public void SetNewMark( bool visible ){
		m_newMarkVisible = visible;
		getParts(eParts.NewMark).SetActiveRecursively( m_newMarkVisible );
	}
	
	//--------------------------------------------------------
	// アイテムの画像
	//--------------------------------------------------------
	public void SetItemPicture( EItemCategory category, uint picID, ParamIcon paramIcon ){
		m_paramIcon.iconPosX = paramIcon.iconPosX;
		m_paramIcon.iconPosY = paramIcon.iconPosY;
		m_paramIcon.iconScale = paramIcon.iconScale;
		m_makePixelPerfect = true;
		
		// Hiding the texture and clearing it makes Update wait for the load request to supply a
		// new one.
		m_uiTex.enabled = false;
		m_uiTex.material.mainTexture = null;
		
		CoreGameManager.LoadRequestItem( category, picID, getParts( eParts.Item ) );
	}
	
	//--------------------------------------------------------
	// レイヤー
	//--------------------------------------------------------
	public void SetLayer( int layer ){
		if( m_root == null ){ return; }
		// Includes the root's own Transform, so the root gets the layer as well.
		Transform[] objs = m_root.transform.GetComponentsInChildren<Transform>();
		foreach( Transform obj in objs ){
			obj.gameObject.layer = layer;
		}
	}
	
	public void SetLayer( EObjectLayer layer ){
		SetLayer( (int)layer );
	}
	
	//--------------------------------------------------------
	// 高さ取得
	//--------------------------------------------------------
	public float GetHeight(){
		// Height comes from the BG part's local y scale, not from the root's scale.
		return getParts(eParts.BG).transform.localScale.y;
	}
	
	//--------------------------------------------------------
	// ステップ切り替え
	//--------------------------------------------------------
	private void changeStep( eStep next ){
		switch( next ){
			case eStep.Main:
				break;
		}
		
		m_nowStep = next;
	}
	
	//--------------------------------------------------------
	// パーツの表示・非表示
	//--------------------------------------------------------
	private void setVisible( bool visible ){
		// Recursive activation would also activate the new mark, so its remembered state is
		// applied again afterwards.
		m_root.SetActiveRecursively( visible );
		if( visible ){
			SetNewMark( m_newMarkVisible );
		}
	}
	
	//--------------------------------------------------------
	// ローカル座標
	//--------------------------------------------------------
	private void setLocalPos( Vector3 localPos ){
		m_root.transform.localPosition = localPos;
	}
	
	private void setLocalScale( Vector3 localScale ){
		m_root.transform.localScale = localScale;
	}
	
}
