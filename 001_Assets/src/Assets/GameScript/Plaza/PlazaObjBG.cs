/*
 * Binds to a scene UI root found by name, caching its scrolling child and five box colliders and
 * setting their touch layers; localPos moves that child, and visibility toggles it with all its
 * descendants.
 */
using UnityEngine;

public class PlazaObjBG : PlazaObjBase
{
	enum eCollider
	{
		FlyingTop,
		GroundTop,
		GroundL,
		GroundR,
		GroundBottom,
		Max,
	};

	GameObject m_root;
	GameObject m_scrollObj;
	Collider[] m_aryCollider;
	
	public PlazaObjBG()
		: base()
	{

	}
	Collider getCollider(eCollider type)
	{
		return m_aryCollider[(int)type];
	}
	public Vector3 localPos
	{
		get
		{
			return m_scrollObj.transform.localPosition;
		}
		set
		{
			m_scrollObj.transform.localPosition = value;
		}
	}
	#region overrides

	protected override bool myInit()
	{
		m_root = GameObject.Find("UI hiroba");

		if(m_root == null)
		{
			return false;
		}
		m_scrollObj = Common.Utility.FindChild(m_root, "00_camera/Anchor/Panel/parent");


		// Paths are indexed by eCollider, so this order must match the enum order, and a new entry
		// needs a matching enum value before Max.
		string[] arytColliderList = {
			"BoxCollider/ScreenTop",
			"BoxCollider/Top",
			"BoxCollider/L",
			"BoxCollider/R",
			"BoxCollider/Bottom",
		};

		m_aryCollider = new Collider[(int)eCollider.Max];
		for(int i = 0; i < m_aryCollider.Length; i++)
		{
			GameObject obj =  Common.Utility.FindChild(m_scrollObj, arytColliderList[i]);
			m_aryCollider[i] = obj.collider;
			// Every collider starts on the BG layer; GroundTop is then moved to the Ground layer
			// below.
			m_aryCollider[i].gameObject.layer = (int)TouchInput.eTouchLayer.BG;
		}

		getCollider(eCollider.FlyingTop).transform.localPosition = new Vector3(0, 645, 0);
		getCollider(eCollider.GroundTop).gameObject.layer = (int)TouchInput.eTouchLayer.Ground;

		return true;
	}
	protected override void myUpdate()
	{

	}
	protected override void setVisible(bool visible)
	{
		m_scrollObj.SetActiveRecursively(visible);
	}
	#endregion overrides
}
