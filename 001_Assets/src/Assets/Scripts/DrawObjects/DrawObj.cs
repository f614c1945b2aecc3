/*
 * Base class for drawable items that DrawManager sorts by depth and draws. An item is drawn only
 * when its visible flag is set and both its no-display flags are clear. Rects given to SetRect and
 * EnableScissoring are stored after conversion through Common.Utility.GetScreenRect. Subclasses
 * implement Draw and may override the empty Update and LateUpdate.
 */
using UnityEngine;

public abstract class DrawObj
{
	protected Rect m_Rect;
	/// <summary>
	/// Only meaningful while m_bScissor is true; DisableScissoring leaves the last rect stored.
	/// </summary>
	protected Rect m_ScissorRect;
	protected bool m_bScissor;
	private int	m_iDepth;
	private bool m_bVisible;
	private bool m_bNoDisp;
	private bool m_bNoAnimDisp;
	private bool m_bHalfTone;

	public abstract void Draw();

	public DrawObj()
	{
		m_Rect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
		m_iDepth = 0;
		m_bVisible = true;
		m_bScissor = false;
		m_bNoDisp = false;
		m_bNoAnimDisp = false;
		m_bHalfTone = false;
	}

	public void SetDepth(int iDepth)
	{
		m_iDepth = iDepth;
	}

	public int GetDepth()
	{
		return m_iDepth;
	}

	public virtual void SetVisibleFlag(bool bVisible)
	{
		m_bVisible = bVisible;
	}

	public bool GetVisibleFlag()
	{
		// Either no-display flag overrides m_bVisible, so SetVisibleFlag(true) alone cannot show
		// an object that has one of them set.
		if(IsNoDispFlag())
		{	// 表示させないオプションならば
			return false;
		}
		if(IsNoAnimDispFlag())
		{
			return false;
		}

		return m_bVisible;
	}

	public Rect GetRect()
	{
		return m_Rect;
	}

	public virtual void SetRect(Rect rect)
	{
		m_Rect = Common.Utility.GetScreenRect(rect);
	}

	public virtual void EnableScissoring(Rect rect)
	{
		m_bScissor = true;
		m_ScissorRect = Common.Utility.GetScreenRect(rect);
	}

	public virtual void DisableScissoring()
	{
		m_bScissor = false;
	}

	public virtual void SetNoDispFlag(bool bNoDisp)
	{
		m_bNoDisp = bNoDisp;
	}

	public bool IsNoDispFlag()
	{
		return m_bNoDisp;
	}

	public virtual void SetNoAnimDispFlag(bool bNoDisp)
	{
		m_bNoAnimDisp = bNoDisp;
	}

	public bool IsNoAnimDispFlag()
	{
		return m_bNoAnimDisp;
	}

	public virtual void SetHalfTone(bool bHalfTone)
	{
		m_bHalfTone = bHalfTone;
	}

	public bool IsHalfTone()
	{
		return m_bHalfTone;
	}


	public virtual void Update()
	{
	}

	public virtual void LateUpdate()
	{
	}

}
