/*
 * Base for objects run by a sub-window task: the public Init, Update, Pause and SetMsg calls and
 * the visible and localPos setters each pass through to a protected virtual hook for subclasses to
 * override. The base hooks do nothing, and myInit returns false.
 */
using UnityEngine;

// サブウインドウタスク内で動く専用スクリプトのクラス
public class PlazaSubWindowObjBase
{
	protected PlazaDirector m_parentDirector;
	
	private bool m_visible;
	private Vector3 m_localPos;
	
	public PlazaSubWindowObjBase()
	{
		// The director is fetched once here, when the object is built.
		m_parentDirector = PlazaDirector.GetInstance();
	}

	// 表示 非表示
	public bool visible
	{
		get{ return m_visible; }
		
		set
		{
			// The value is stored before the hook runs.
			m_visible = value;
			setVisible( m_visible );
		}
	}

	public Vector3 localPos
	{
		get{ return m_localPos; }
		set
		{ 
			m_localPos = value;
			
			setLocalPos( m_localPos );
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
	
	public void Pause( bool pause )
	{
		setPause( pause );
	}
	
	public void SetMsg( PlazaSubWindowTask.eMsg msg )
	{
		setMsg( msg );
	}

	/// <summary>
	/// Does nothing unless a subclass overrides it.
	/// </summary>
	public virtual void SetTouchEnable( bool enable ){}

	// override function
	protected virtual bool myInit(){ return false; }
	protected virtual void myUpdate(){}
	protected virtual void setVisible( bool visible ){}
	protected virtual void setPause( bool pause ){}
	protected virtual void setLocalPos( Vector3 localPos ){}
	protected virtual void setMsg( PlazaSubWindowTask.eMsg msg ){}
}
