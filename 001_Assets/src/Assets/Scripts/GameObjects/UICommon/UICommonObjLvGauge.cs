/*
 * Drives a level gauge display by fetching its root object from the common UI manager, finding its
 * child parts by name and caching the face sprite, fill bar and level label. Initialization must
 * succeed before any setter runs, because they all use these cached references. Callers then set
 * the level text and fill rate. Visibility and position apply to the whole root.
 */
using UnityEngine;

/// <summary>
/// UI共通オブジェクト /  レベルゲージオブジェクト
/// </summary>
public class UICommonObjLvGauge : UICommonObjBase
{
	/// <summary>
	/// Each value indexes both the part array and the name list in myInit, so the two orders must
	/// match; Max sizes the array.
	/// </summary>
	private enum eParts
	{
		Bar,
		Face,
		ParentHeart,
		BarBG,
		Frame,
		LevelNum,

		Max
	};

	private enum eFace
	{
		Normal,
		Happy,

		Max
	};


	private GameObject m_root;
	private GameObject[] m_aryParts;

	private UISprite m_face;
	private UIFilledSprite m_gauge;
	private UILabel m_labelLevel;

	//============================================================
	// public methods

	// constructor
	public UICommonObjLvGauge()
	{
	}

	//============================================================
	// private methodes
	private GameObject getParts(eParts type)
	{
		// Only meaningful after myInit has filled the array.
		return m_aryParts[(int)type];
	}

	//============================================================
	// overrides
	protected override bool myInit()
	{
		m_root = UICommonManager.GetInstance().GetRootObj(UICommonManager.eRootType.LvGauge);
		// Returning false leaves every part reference unset.
		if( m_root == null ) {
			return false;
		}

		// Entry i is the child name for eParts value i, so "bar" pairs with Bar.
		string[] obj_name = {
			"bar",
			"face",
			"heart",
			"ita",
			"waku",
			"level_num",
		};
		m_aryParts = new GameObject[(int)eParts.Max];
		for( int i = 0; i < (int)eParts.Max; i++ ) {
			m_aryParts[i] = Common.Utility.FindChild( m_root, obj_name[i] );
		}

		m_face = getParts( eParts.Face ).GetComponent<UISprite>();

		m_gauge = getParts( eParts.Bar ).GetComponent<UIFilledSprite>();

		m_labelLevel = getParts( eParts.LevelNum ).GetComponent<UILabel>();

		setFace( eFace.Normal );

		return true;
	}
	protected override void myUpdate()
	{
	}
	protected override void setMsg( eMsg msg )
	{
	}
	protected override void setVisible( bool visible )
	{
		m_root.SetActiveRecursively( visible );
	}
	protected override void setLocalPos( Vector3 localPos )
	{
		m_root.transform.localPosition = localPos;
	}

	private void setFace( eFace type )
	{
		// Stays empty for eFace.Max, which clears the face sprite.
		string sprt_name = string.Empty;
		switch( type ) {
			case eFace.Normal:
				sprt_name = "usa_gauge_face_1";
				break;
			case eFace.Happy:
				sprt_name = "usa_gauge_face_2";
				break;
		}
		m_face.spriteName = sprt_name;
	}

	public void SetLevel( int level )
	{
		// A negative level, such as -1, leaves the previous text unchanged.
		if( level < 0 ) {
			return;
		}
		m_labelLevel.text = level.ToString();
	}

	public void SetLevel( string text )
	{
		if( text == null || text == string.Empty ) {
			return;
		}
		m_labelLevel.text = text;
	}

	public void SetGaugeRate( float rate )
	{
		// The rate is passed straight to the fill amount, so 0.5 shows a half-filled bar.
		m_gauge.fillAmount = rate;
	}
}
