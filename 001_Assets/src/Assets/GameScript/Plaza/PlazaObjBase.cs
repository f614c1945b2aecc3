/*
 * Base for plaza objects: it caches the director when built and forwards Init, Update and
 * visibility changes to overridable hooks, where myInit returns false unless overridden.
 */
using UnityEngine;

public class PlazaObjBase
{
	protected PlazaDirector m_parentDirector;

	bool m_visible;

	public PlazaObjBase()
	{
		m_parentDirector = PlazaDirector.GetInstance();
	}

	public bool visible
	{
		get
		{
			return m_visible;
		}
		set
		{
			m_visible = value;
			setVisible(m_visible);
		}
	}

	public bool Init()
	{
		return myInit();
	}
	public void Update()
	{
		myUpdate();
	}

	#region overrides

	protected virtual bool myInit()
	{
		return false;
	}
	protected virtual void myUpdate()
	{

	}
	protected virtual void setVisible(bool visible)
	{

	}

	#endregion overrides
}
