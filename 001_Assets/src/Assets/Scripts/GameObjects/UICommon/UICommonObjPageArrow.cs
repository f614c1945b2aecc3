/*
 * Drives a pagination arrow widget with two layouts, one per eType, each under its own root from
 * the shared UI manager. myInit fetches both roots, resets each to its initial local position and
 * hides it. It then resolves the next, previous and page-number children, but only under the root
 * for the type fixed at construction. The Gatya layout has no page-number part, so that slot stays
 * null. The methods that could touch that slot return early for Gatya.
 */
using UnityEngine;

/// <summary>
/// UI共通オブジェクト / ページネーション矢印
/// </summary>
public class UICommonObjPageArrow : UICommonObjBase
{
	public enum eParts
	{
		ArrowNext,
		ArrowPrev,
		ArrowPageInfo,

		Max
	}

	private enum eRootObj
	{
		ArrowTypeGatya,
		ArrowTypeDressUp,
		Max
	}

	public enum eType
	{
		Gatya,
		DressUp
	}

	private readonly eType m_type;

	private GameObject[] m_aryRootObj;
	private GameObject[] m_aryParts;

	private UILabel m_pageNo;

	//============================================================
	// public methods

	// constructor
	public UICommonObjPageArrow(
		eType type
	)
	{
		m_type = type;
	}

	//============================================================
	// private methodes
	private GameObject getRootObj(eRootObj type)
	{
		return m_aryRootObj[(int)type];
	}

	private GameObject getParts(eParts type)
	{
		return m_aryParts[(int)type];
	}

	//============================================================
	// overrides
	protected override bool myInit()
	{
		// Indexed by eRootObj, so the entries must stay in the order ArrowTypeGatya,
		// ArrowTypeDressUp.
		UICommonManager.eRootType[] aryRootType = {
			UICommonManager.eRootType.PageArrow_A,
			UICommonManager.eRootType.PageArrow_B,
		};
		m_aryRootObj = new GameObject[(int)eRootObj.Max];
		for( int i = 0; i < (int)eRootObj.Max; i++ ) {
			m_aryRootObj[i] = m_commonMgr.GetRootObj(aryRootType[i]);
			m_aryRootObj[i].transform.localPosition = m_commonMgr.GetInitLocalPos(aryRootType[i]);
			m_aryRootObj[i].SetActiveRecursively(false);
		}

		GameObject root = getNowRoot();
		string[] obj_name = {
			"next/1",
			"prev/1",
			"txt_pagenum",
		};
		m_aryParts = new GameObject[(int)eParts.Max];
		for( int i = 0; i < (int)eParts.Max; i++ ) {
			// For Gatya this slot is skipped, which leaves m_aryParts[ArrowPageInfo] null and
			// m_pageNo unset.
			if( m_type == eType.Gatya && i == (int)eParts.ArrowPageInfo ) {
				continue;
			}
			m_aryParts[i] = Common.Utility.FindChild( root, obj_name[i] );
		}

		if( m_type == eType.DressUp ) {
			m_pageNo = getParts( eParts.ArrowPageInfo ).GetComponent<UILabel>();
		}

		return true;
	}
	protected override void myUpdate()
	{
	}
	protected override void setMsg( eMsg msg )
	{
	}
	protected override void setPause( bool pause )
	{
	}
	protected override void setVisible( bool visible )
	{
		// Only the root for this instance's type is shown, hidden or moved; the other root stays
		// as myInit left it.
		getNowRoot().SetActiveRecursively( visible );
	}
	protected override void setLocalPos( Vector3 localPos )
	{
		getNowRoot().transform.localPosition = localPos;
	}
	
	private GameObject getNowRoot()
	{
		if( m_type == eType.Gatya ) {
			return getRootObj( eRootObj.ArrowTypeGatya );
		} else {
			return getRootObj( eRootObj.ArrowTypeDressUp );
		}
	}

	public void SetPartsVisible( eParts type, bool visible )
	{
		if( type < 0 || type >= eParts.Max ) {
			return;
		}
		if( m_type == eType.Gatya && type == eParts.ArrowPageInfo ) {
			return;
		}
		getParts( type ).SetActiveRecursively( visible );
	}

	public void SetPageNo( int pageNow, int pageMax )
	{
		if( m_type == eType.Gatya ) {
			return;
		}

		// Both numbers are zero-padded to two digits: pageNow 3 with pageMax 12 shows 03/12.
		// Values of 100 or more print all their digits.
		m_pageNo.text = string.Format( "{0:00}/{1:00}", pageNow, pageMax );
	}

	public void SetTouchEnable( bool enable )
	{
		UIButton button = null;

		// The colliders on both arrows are switched together. When enabling, each arrow's child
		// UIButton, if one is found, is switched off while its collider is switched on.
		getParts(eParts.ArrowNext).collider.enabled = enable;
		if( enable ) {
			button = getParts(eParts.ArrowNext).GetComponentInChildren<UIButton>();
			if( button != null ) {
				button.enabled = false;
			}
		}
		getParts(eParts.ArrowPrev).collider.enabled = enable;
		if( enable ) {
			button = getParts(eParts.ArrowPrev).GetComponentInChildren<UIButton>();
			if( button != null ) {
				button.enabled = false;
			}
		}
	}
}
