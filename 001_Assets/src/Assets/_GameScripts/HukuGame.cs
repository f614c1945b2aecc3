/*
 * Places a clothing transform under a given parent and, on request, flies it off toward a target
 * point while turning, moving and shrinking. Init must supply both transforms before Start, which
 * reparents the object and resets its local transform. Leave reparents the object, fixes the
 * travel parameters and switches to the Leave step. Each call to Update then steers, moves and
 * scales it until it comes within 128 units of the target. Callers poll IsLeaveFinish to see when
 * the flight has ended.
 */
using UnityEngine;

public class HukuGame : HukuBase {

	private enum eStep {
		Main,
		Leave,
		LeaveFinish,
	}

	private const float kSpeed = 2500.0f;           //移動スピード
	private const float kRotSpeed = 1300.0f;        //回転
	private const float kScaleTime = 0.5f;          //拡大縮小時間
	private Transform m_parent;
	private Transform m_hukuRoot;
	private eStep m_step;
	private Vector3 m_targetPos;
	private Vector3 m_startScale;
	private Vector3 m_endScale;
	private float m_timer;
	/// <summary>
	/// Local axis treated as the object's nose; Leave chooses it from the side it departs toward,
	/// and Update rotates this axis toward the target.
	/// </summary>
	private Vector3 m_initDir;

	//親を指定して初期化
	public bool Init( Transform hukuParent, Transform hukuRoot ) {
		m_parent = hukuParent;
		m_hukuRoot = hukuRoot;
		m_initDir = Vector3.right;
		return true;
	}
	//スタート
	public override void Start() {
		// Uses the transforms stored by Init, so Init must run first.
		m_hukuRoot.parent = m_parent;
		m_hukuRoot.localScale = Vector3.one;
		m_hukuRoot.localPosition = Vector3.zero;
		m_hukuRoot.localRotation = Quaternion.AngleAxis( 0.0f, Vector3.forward);
		m_step = eStep.Main;
	}
	//更新
	public override void Update() {
		switch( m_step ) {
		case eStep.Main:
			break;
		case eStep.Leave:
			{
				
				float deltaTime = Time.deltaTime;
				Vector3 currentPos = m_hukuRoot.localPosition;
				currentPos.y += Screen.height;
				Vector3 targetPos = m_targetPos;
				targetPos.y += Screen.height;
				// Both points get the same vertical offset, so the difference is simply target
				// minus current local position.
				Vector3 toTargetPos = targetPos - currentPos;
				//回転
				Quaternion qt = Quaternion.FromToRotation( m_initDir, toTargetPos );
				// The heading comes from the rotation before this frame's turn, so movement uses
				// the previous frame's facing.
				Vector3 direction = m_hukuRoot.rotation * m_initDir;			//方向
				float angle = Vector3.Angle( direction,  toTargetPos );
				float maxAngle = kRotSpeed * Time.deltaTime;
				if( angle <= maxAngle ) {
					m_hukuRoot.transform.rotation = qt;
				}else {
					// Turning is capped at kRotSpeed degrees per second: at deltaTime 0.02 the cap
					// is 26 degrees, so a 90 degree error slerps 26/90 ≈ 0.29 of the way.
					float per = maxAngle / angle;
					m_hukuRoot.transform.rotation = Quaternion.Slerp( m_hukuRoot.rotation, qt, per );
				}
				//移動
				m_hukuRoot.localPosition += direction * kSpeed * deltaTime;
				//拡大
				m_timer += deltaTime;
				float scalePer = m_timer / kScaleTime;
				if( scalePer > 1.0f ) {
					scalePer = 1.0f;
				}
				m_hukuRoot.localScale = Vector3.Lerp( m_startScale, m_endScale, scalePer );

				// The distance was measured before this frame's move. The LeaveFinish step has no
				// case, so Update then leaves the object where it is.
				if( toTargetPos.magnitude <= 128.0f ) {
					m_step = eStep.LeaveFinish;
				}
			}
			break;
		}
	}
	/**
	 * 旅立ち開始
	 */
	public override void Leave( Vector3 targetPos, Transform newParent, UsakoreBase.eDirection dirType ) {
		// Assigning Transform.parent keeps the world position. Scale is reset first, so the shrink
		// always starts from one and ends at 0.4.
		m_hukuRoot.parent = newParent;
		m_hukuRoot.localScale = Vector3.one;
		m_targetPos = targetPos;
		m_startScale = m_hukuRoot.localScale;
		m_endScale = new Vector3( 0.4f, 0.4f, 1.0f );
		m_timer = 0.0f;
		if( dirType == UsakoreBase.eDirection.Right ) {
			m_initDir = Vector3.left;
		}else {
			m_initDir = Vector3.right;
		}

		m_step = eStep.Leave;
	}
	/**
	 * 旅立ち終了したか
	 */
	public override bool IsLeaveFinish() {
		return (m_step == eStep.LeaveFinish);
	}
	/**
	 * ローカル座標取得
	 */
	public override Vector3 GetLocalPos() {
		return m_hukuRoot.localPosition;
	}
	/**
	 * 可視状態設定
	 */
	protected override void setVisible( bool visible ) {
		m_hukuRoot.gameObject.SetActiveRecursively( visible );
	}
}
