/*
 * Moves the camera between two stored poses. Callers record a start and an end position and
 * rotation, either from explicit values or from the transform's current pose, and then drive the
 * blend each frame by passing a time fraction.
 */
using UnityEngine;

public class DirectionCamera : ObjCamera {

    Vector3          m_PosStart;
    Quaternion       m_RotStart;
    Vector3          m_PosEnd;
    Quaternion       m_RotEnd;

	public void SetLerpStart( Vector3 pos, Quaternion rot ) {
		m_PosStart = pos;
		m_RotStart = rot;
	}
	public void SetLerpStart( Vector3 pos ) {
		m_PosStart = pos;
	}
	public void SetLerpStart( Quaternion rot ) {
		m_RotStart = rot;
	}
	public void SetLerpStart() {
		m_PosStart = transform.position;
		m_RotStart = transform.rotation;
	}
	
	public void SetLerpEnd( Vector3 pos, Quaternion rot ) {
		m_PosEnd = pos;
		m_RotEnd = rot;
	}
	public void SetLerpEnd( Vector3 pos ) {
		m_PosEnd = pos;
	}
	public void SetLerpEnd( Quaternion rot ) {
		m_RotEnd = rot;
	}
	public void SetLerpEnd() {
		m_PosEnd = transform.position;
		m_RotEnd = transform.rotation;
	}
	
	/// <summary>
	/// Both Lerp calls clamp time to 0..1, so 0 gives the start pose, 1 gives the end pose and 0.5
	/// gives the midpoint. Any field not set beforehand keeps its default value.
	/// </summary>
	public void LerpMove( float time ) {
		transform.position = Vector3.Lerp( m_PosStart, m_PosEnd, time );
		transform.rotation = Quaternion.Lerp( m_RotStart, m_RotEnd, time );
	}
	
	public void LerpPosMove( float time ) {
		transform.position = Vector3.Lerp( m_PosStart, m_PosEnd, time );
	}
	
	public void LerpRotMove( float time ) {
		transform.rotation = Quaternion.Lerp( m_RotStart, m_RotEnd, time );
	}
}
