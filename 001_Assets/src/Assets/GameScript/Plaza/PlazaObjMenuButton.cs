/*
 * Runs the plaza menu button bar. Init finds the menu root through the UI common manager, looks up
 * six buttons by grid path and starts hidden. A bitmask remembers which buttons should show their
 * "new" mark, so the marks can be put back whenever the root is shown again. Touch enabling turns
 * each button's collider on or off and tints its widgets white or gray.
 */
using UnityEngine;

public class PlazaObjMenuButton : PlazaObjBase
{
	public enum eParts
	{
		Back,
		StageSelect,
		Cutomize,
		Gatya,
		GameHelp,
		CamShot,
		Max,
	};

	GameObject m_root;
	GameObject[] m_aryParts;

	int m_bitVisible;

	public PlazaObjMenuButton()
		: base()
	{

	}
	GameObject getParts(eParts type)
	{
		return m_aryParts[(int)type];
	}

	#region overrides

	protected override bool myInit()
	{

		m_root = SystemManager.GetCoreGameManager().GetUICommonManager().GetRootObj(UICommonManager.eRootType.ButtonList_Menu);
		if(m_root == null)
		{
			return false;
		}
		string[] arytPartList = {
			"grid/1",
			"grid/2",
			"grid/3",
			"grid/4",
			"grid/5",
			"grid/6",
		};
		// Entries follow eParts order, so Gatya (3) maps to "grid/4"; the path list must stay as
		// long as eParts.Max.
		m_aryParts = new GameObject[(int)eParts.Max];
		for(int i = 0; i < (int)eParts.Max; i++)
		{
			m_aryParts[i] = Common.Utility.FindChild(m_root, arytPartList[i]);
		}
		// Clearing the mask here means no "new" marks are kept from earlier.
		m_bitVisible = 0;
		visible = false;


		return true;
	}
	protected override void myUpdate()
	{

	}
	protected override void setVisible(bool visible)
	{
		m_root.SetActiveRecursively( visible );
		if(visible == true)
		{
			// Reapplies the saved marks, because SetActiveRecursively on the root also switches
			// every mark on. For example, a mask of 8 sets bit 3, so only Gatya shows its mark.
			for(int i = 0; i < (int)eParts.Max; i++)
			{
				if((m_bitVisible & (1 << i)) != 0)
				{
					SetVisibleNewMark((eParts)i, true);
				}
				else
				{
					SetVisibleNewMark((eParts)i, false);
				}
			}
		}
	}
	#endregion overrides

	public void SetVisibleNewMark(eParts type, bool visible)
	{
		if(type < 0 || type >= eParts.Max)
		{
			return;
		}

		//場所変わったので、いったん封印。再利用可能
		if(type == eParts.Back)
		{
			return;
		}

		//場所変わったので、いったん封印。再利用可能
		if(type == eParts.CamShot)
		{
			return;
		}

		if(type == eParts.GameHelp)
		{
			return;
		}

		GameObject markObj = Common.Utility.FindChild(getParts(type), "new");
		if(markObj != null)
		{
			//keep
			if(visible == true)
			{
				m_bitVisible |= (1 << (int)type);
			}
			else
			{
				m_bitVisible &= ~(1 << (int)type);
			}
			//set
			if(m_root.active == true)
			{
				markObj.SetActiveRecursively(visible);
			}
		}
	}
	public void SetTouchEnable(bool enable)
	{
		for(eParts i = eParts.Back; i < eParts.Max; i++)
		{
			SetTouchEnable(i, enable);
		}
	}
	public void SetTouchEnable(eParts type, bool enable)
	{
		if(type < 0 || type >= eParts.Max)
		{
			return;
		}
		if(getParts(type) == null)
		{
			return;
		}
		//collider
		getParts(type).collider.enabled = enable;
		//color
		UIWidget[] aryWidget = getParts(type).transform.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in aryWidget)
		{
			widget.color = enable == true ? Color.white : Color.gray;
		}
	}
}
