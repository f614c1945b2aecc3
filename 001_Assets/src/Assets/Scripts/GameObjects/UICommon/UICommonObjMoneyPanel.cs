/*
 * Shows a money amount on a panel whose root object comes from the shared UI manager. myInit finds
 * the background and number-label children by name and caches the label. The other members then
 * toggle visibility, move the panel or write a capped money value. myInit must succeed first,
 * because every other method reads the root or the cached label.
 */
using UnityEngine;

/// <summary>
/// UI共通オブジェクト / お小遣いパネル
/// </summary>
public class UICommonObjMoneyPanel : UICommonObjBase
{
	public enum eParts
	{
		BG,
		Text,

		Max
	}

	private GameObject m_root;
	private GameObject[] m_aryParts;

	private UILabel m_text;

	//============================================================
	// public methods

	// constructor
	public UICommonObjMoneyPanel()
	{
	}

	//============================================================
	// private methodes
	private GameObject getParts(eParts type)
	{
		return m_aryParts[(int)type];
	}

	//============================================================
	// overrides
	protected override bool myInit()
	{
		m_root  = UICommonManager.GetInstance().GetRootObj(UICommonManager.eRootType.UsadoruPanel);
		if( m_root == null ) {
			return false;
		}

		// Names are matched to eParts by index, so their order must follow the enum: BG, then
		// Text.
		string[] obj_name = {
			"ita",
			"txt_num",
		};
		m_aryParts = new GameObject[(int)eParts.Max];
		for( int i = 0; i < (int)eParts.Max; i++ ) {
			m_aryParts[i] = Common.Utility.FindChild( m_root, obj_name[i] );
		}

		m_text = getParts( eParts.Text ).GetComponent<UILabel>();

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
		m_root.SetActiveRecursively( visible );
	}
	protected override void setLocalPos( Vector3 localPos )
	{
		m_root.transform.localPosition = localPos;
	}

	public void SetPartsVisible( eParts type, bool visible )
	{
		if( type < 0 || type >= eParts.Max ) {
			return;
		}
		getParts( type ).SetActiveRecursively( visible );
	}

	public void SetMoney( int money )
	{
		// Values above AppDefine.kMaxMoney are shown as the cap; lower values, negatives included,
		// are shown unchanged.
		if( money > AppDefine.kMaxMoney ) {
			money = AppDefine.kMaxMoney;
		}
		m_text.text = money.ToString();
	}
}
