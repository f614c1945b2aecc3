using UnityEngine;

public class HukuBase
{
	protected bool m_visible;
	/// <summary>
	/// Setting visible stores the flag before calling the setVisible hook, so an override reading
	/// m_visible sees the new value.
	/// </summary>
	public bool visible
	{
		get { return m_visible; }
		set 
		{
			m_visible = value;
			setVisible( m_visible );
		}
	}

	public virtual void Start(){}
	public virtual void Update(){}
	public virtual Vector3 GetLocalPos(){ return Vector3.zero; }

	public virtual void Leave( Vector3 targetPos, Transform newParent, UsakoreBase.eDirection dirType ){}
	/// <summary>
	/// The base class never reports its leave as finished.
	/// </summary>
	public virtual bool IsLeaveFinish(){ return false; }

	protected virtual void setVisible( bool visible ){}
}
