/*
 * Drives one game character frame by frame. myStart reads the Param given through SetParam and
 * picks a movement mode, and myUpdate then moves the root transform for that mode. A step machine
 * (m_nowStep, m_nextStep) takes the character from Main through the FallOnsen steps to a hidden,
 * inactive Wait. A second state pair, m_stepHuku and m_stateHuku, tracks the huku through a drag,
 * an automatic animation and take-off, but the virtual huku hooks are empty here, so a subclass
 * supplies that behaviour. On STG_01 at Lv01, a guide arrow is cloned and follows the character
 * while it still wears its huku.
 */
using UnityEngine;

public class GameUsakore : UsakoreBase
{

	/// <summary>
	/// Per-character settings handed in through SetParam. myStart derives its speeds, layer and
	/// starting animation from them, so they must be set before it runs.
	/// </summary>
	public class Param
	{
		public eMoveType moveType;
		public int point;
		public int lastPoint;
		public float animSpeed;
		public int moveSpeedX;
		public int moveSpeedY;
		public int rotAng;
		public int hukuNum;
		public int addMoveValY;
	}

	/// <summary>
	/// Clip names are indexed by eAnim, so their order must stay Body, then Huku.
	/// </summary>
	private static readonly string[] kAnimNameTbl =
	{
	    "chara_touch",
		"chara_huku_touch",
	};

	protected enum eAnim
	{
		Body = 0,
		Huku,

		Max
	}

	public enum eMoveType
	{
		Normal = 0,
		Atugi,
		Fly_1,
		Fly_2,
		ArcMove,
		Ground,
		Niji,

		Max
	}

	private enum eStep
	{
		None = 0,

		Main,
		FallOnsenStart,
		FallOnsenMain,

		Wait
	}

	protected enum eStepHuku
	{
		Main = 0,
		TouchMove,
		AutoAnim,
	}

	public enum eHukuJudge
	{
		None = 0,
		Miss, Normal, Best
	}

	public enum eHukuState
	{
		Equip = 0,
		NoEquip,
		TakeOff,
	}

	protected Animation getTouchAnim(eAnim type){ return m_aryTouchAnim[(int)type]; }
	/// <summary>
	/// Returns the state of the clip named in kAnimNameTbl on that part's touch Animation.
	/// </summary>
	protected AnimationState getTouchAnimState(eAnim type){ return m_aryTouchAnim[(int)type][kAnimNameTbl[(int)type]]; }

	/// <summary>
	/// This is the drag length that maps to a full touch animation, since m_animRate = len / 50. A
	/// 25-unit drag gives 0.5, and any drag of 50 or more gives 1.
	/// </summary>
	private const float kAnimEndDistance = 50.0f;
	private const float kOnsenPosY = -365f;
	static private readonly Vector3 kGuideArrowLocalOffset = new Vector3( 0.0f, 5.0f, 0.0f );

	eStep m_nowStep, m_nextStep;

	private Animation[]	m_aryTouchAnim;

	protected eStepHuku		m_stepHuku;
	protected eHukuState	m_stateHuku;
	public eHukuState		stateHuku { get { return m_stateHuku; } }

	protected float         m_animRate;
	protected eHukuJudge	m_hukuJudge;
	protected float         m_scoreRate;

	private Param m_gameParam;
	public Param gameParam { get { return m_gameParam; } }

	protected MainGameDirector m_director;

	private bool		m_hukuLeaveInit;
	private EObjectLayer m_hukuLeaveAfterLayer;

	private Vector3    m_targetPos;
	private float      m_rotSpd;
	private float      m_moveSpd;
	private Vector3    m_move;
	private Quaternion m_rot;
	private float      m_totalAddRotZ;
	private int m_groundEffID;

	private float      m_pauseAnimSpeed;

	private bool m_guideArrowEnable;
	private GameObject m_guideArrow;

	/// <summary>
	/// Root y below which the character counts as fallen. With a screen height of 960 it is -(480 -
	/// 120) = -360.
	/// </summary>
	static private readonly float kFallOnsenLimitY = -( UserDefine.kScreenHeight * 0.5f - 120.0f ); 

	protected override void myInit( InitData initData )
	{
		m_gameParam = new Param();
		SetPartsVisible( eParts.Acce, false );
		SetPartsVisible( eParts.Shadow, false );
		SetPartsVisible( eParts.Tail, true );

		// Touch animations are frozen at time 0 with speed 0, so a subclass can set their time by
		// hand while the player drags.
		m_aryTouchAnim = new Animation[ (int)eAnim.Max ];
		m_aryTouchAnim[ (int)eAnim.Body ] = getParts( eParts.RootBody ).animation;
		m_aryTouchAnim[ (int)eAnim.Huku ] = getParts( eParts.RootHuku ).animation;
		for( eAnim i = eAnim.Body; i < eAnim.Max; i++ )
		{
			if( getTouchAnim( i ) != null )
			{
				getTouchAnimState( i ).speed = 0.0f;
				getTouchAnimState( i ).time = 0.0f;
			}
		}

		hukuInit();

		m_director = MainGameDirector.GetInstance();
		m_guideArrow = null;

		CoreGameManager ma = SystemManager.GetCoreGameManager();
		// The guide arrow is used only on STG_01 at Lv01.
		if( ma.GetSelectStage() == EStageType.STG_01 && ma.GetSelectStageLevel() == EStageLevel.Lv01 ){
			m_guideArrowEnable = true;
		}else{
			m_guideArrowEnable = false;
		}
	}

	protected override void myStart()
	{
		SetFace( eFace.Normal );

		m_scoreRate = 1.0f;

		// ArcMove's turn and travel speeds scale with animSpeed. At 1.0 it turns 20 degrees and
		// moves 256 units per second.
		m_rotSpd = 20.0f * m_gameParam.animSpeed;
		m_moveSpd = 256.0f * m_gameParam.animSpeed;
		// ArcMove steers toward a point at y -370 that sits 200 units left or right of centre,
		// depending on direction.
		m_targetPos = new Vector3( 0.0f, -370.0f, 0.0f );
		if ( direction == eDirection.Left )
		{
			m_targetPos.x = m_targetPos.x - 200.0f;
		}
		else
		{
			m_targetPos.x = m_targetPos.x + 200.0f;
		}
		if( IsPartsVisible( eParts.Huku ) )
		{
			m_stateHuku = eHukuState.Equip;
		}
		else
		{
			m_stateHuku = eHukuState.NoEquip;
		}

		m_nowStep = eStep.Main;
		getParts( eParts.Anim ).transform.localPosition = Vector3.zero;
		initRotationScale();

		stopAnim();

		if ( rigidbody != null )
		{
			// Undoes the freeze on Y position and Z rotation that changeStep applies on
			// FallOnsenStart.
			rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
			rigidbody.constraints &= ~RigidbodyConstraints.FreezeRotationZ;
			rigidbody.mass = 100.0f;
		}

		m_stepHuku = eStepHuku.Main;
		m_animRate = 0.0f;

		hukuStart();

		m_hukuLeaveInit = false;

		touchEnable = true;
		colliderEnable = true;

		// A value of -1 means there is no ground entry effect. updateStepMain treats any other
		// value as still emerging.
		m_groundEffID = -1;
		float scale = 1.0f;
		UsakoreManager.eParent parent = UsakoreManager.eParent.Main;
		// Every case below, including default, overwrites this layer.
		EObjectLayer colLayer = (EObjectLayer)0;
		UsakoreManager manager = UsakoreManager.GetInstance();
		switch( m_gameParam.moveType )
		{
		case eMoveType.Fly_1:
			colLayer = EObjectLayer.BG_Effect_06;
			playAnim( UsakoreBase.eAnim.Hikou_1, m_gameParam.animSpeed );
			parent = UsakoreManager.eParent.Front;
			scale = 1.1f;
			break;
		case eMoveType.Fly_2:
			colLayer = EObjectLayer.BG_Effect_06;
			playAnim( UsakoreBase.eAnim.Hikou_2, m_gameParam.animSpeed );
			parent = UsakoreManager.eParent.Front;
			scale = 1.1f;
			break;
		case eMoveType.ArcMove:
			colLayer = EObjectLayer.Chara_Front_03;

			// ArcMove keeps its heading in m_rot, separate from the visual spin collected in
			// m_totalAddRotZ.
			m_rot = Quaternion.AngleAxis( rotZ, Vector3.forward );
			m_totalAddRotZ = 0.0f;

			break;
		case eMoveType.Ground:
			colLayer = EObjectLayer.Chara_02;

			playAnim( UsakoreBase.eAnim.GroundOut, m_gameParam.animSpeed );
			m_groundEffID = m_director.PlayAnimGroundEntryEffect( localPos );
			// Touch stays off until GroundOut ends in updateStepMain.
			touchEnable = false;
			if ( rigidbody != null )
			{
				rigidbody.mass = 500.0f;
			}
			break;
		case eMoveType.Niji:
			colLayer = EObjectLayer.BG_Effect_06;

			parent = UsakoreManager.eParent.Front;
			break;
		default:
			colLayer = EObjectLayer.Chara_02;
			break;
		}

		manager.SetUsakoreParent( parent, this );
		setColliderLayer( colLayer );
		// Multiplies the scale rather than replacing it, so the 1.1 of flying types stacks on the
		// current root scale.
		m_root.transform.localScale = Vector3.Scale( m_root.transform.localScale, new Vector3( scale, scale, 1.0f ) );
		
		// Straight-line velocity in units per second, used by Normal, Atugi and any mode not
		// handled separately.
		m_move = new Vector3( (float)m_gameParam.moveSpeedX, (float)m_gameParam.moveSpeedY, 0.0f );
		
		if( m_guideArrowEnable ){
			// The arrow is cloned once from the UI root and kept for later starts. It starts
			// hidden.
			if( m_guideArrow == null ){
				GameObject parentObj = m_director.GetUIMainGame().GetRootObj( MainGame.UIMainGame.eRootType.GuideArrow );
				m_guideArrow = Object.Instantiate( parentObj ) as GameObject;
				m_guideArrow.transform.parent = parentObj.transform.parent;
				m_guideArrow.transform.localPosition = Vector3.zero;
				m_guideArrow.transform.localScale = Vector3.one;
				m_guideArrow.SetActiveRecursively( false );
			}
			
			m_guideArrow.SetActiveRecursively( true );
			
			Vector3 scl = m_guideArrow.transform.localScale;
			// Copies only the root's x scale; the arrow's y and z scale stay as they are.
			scl.x = m_root.transform.localScale.x;
			m_guideArrow.transform.localScale = scl;

			// Parks the arrow 1.5 screen widths away until myUpdate moves it onto the character.
			m_guideArrow.transform.localPosition = new Vector3( UserDefine.kScreenWidth * 1.5f, 0.0f, 0.0f );
		}
	}

	protected override void myUpdate()
	{
		hukuUpdate ();
		
		// Outside Wait, physics velocity is cleared every frame, so movement comes from the
		// transform changes below rather than from the rigidbody.
		if( m_nowStep != eStep.Wait )
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}

		switch( m_nowStep )
		{
		case eStep.Main:
			updateStepMain();
			break;

		case eStep.FallOnsenStart:
			if( isPlayingAnim( UsakoreBase.eAnim.Hujyou ) == true ){
				break;
			}
			m_nextStep = eStep.FallOnsenMain;
			break;

		case eStep.FallOnsenMain:
			if( isPlayingAnim( UsakoreBase.eAnim.Nagare ) == true ){
				break;
			}
			
			m_nextStep = eStep.Wait;
			break;

		case eStep.Wait:
			break;
		}
		
		// A step change requested during this frame is applied after the step's own update.
		if ( m_nextStep != eStep.None )
		{
			changeStep( m_nextStep );
			m_nextStep = eStep.None;
		}
		
		// This check runs after the step change, so a fall found here switches to FallOnsenStart
		// on the next frame. It fires only from Main, so one fall sends one message, carrying the
		// current huku count.
		if ( m_nowStep == eStep.Main )
		{
			if ( m_root.transform.localPosition.y < kFallOnsenLimitY )
			{
				m_callback( UsakoreManager.eMSG.FallToOnsen, paramData.id, getNowHukuNum() );
				
				m_nextStep = eStep.FallOnsenStart;
			}
		}

		switch( m_stateHuku )
		{
		case eHukuState.Equip:
			if( m_guideArrowEnable ){
				m_guideArrow.transform.rotation = m_root.transform.rotation;
				m_guideArrow.transform.position = getParts( eParts.Anim ).transform.position;
				// Places the arrow on the Anim part, then shifts it 5 units along the root's
				// rotated up axis.
				m_guideArrow.transform.localPosition += m_guideArrow.transform.rotation*kGuideArrowLocalOffset;
				
				if( m_stepHuku == eStepHuku.AutoAnim ){
					m_guideArrow.SetActiveRecursively( false );
				}
			}
			break;
		
		case eHukuState.TakeOff:
			// Runs once per take-off, with the flag reset in myStart. The character drops to
			// Normal movement, where addMoveValY then curves its path, and it gets a lighter
			// rigidbody.
			if( m_hukuLeaveInit == false )
			{
				m_hukuLeaveInit = true;
				
				if( m_guideArrowEnable ){
					m_guideArrow.SetActiveRecursively( false );
				}

				m_gameParam.moveType = eMoveType.Normal;
				setColliderLayer( EObjectLayer.Chara_02 );
				
				if ( rigidbody != null ) {
					rigidbody.mass = 50.0f;
				}
			}
			break;
		}
	}

	private void updateStepMain()
	{
		float deltaTime = Time.deltaTime;

		switch( m_gameParam.moveType )
		{
		case eMoveType.Fly_1:
		case eMoveType.Fly_2:
			// After take-off, the animated offset is folded into the root before the flight
			// animation stops. myUpdate then switches the character to Normal movement in the same
			// frame.
			if( m_stateHuku == eHukuState.TakeOff )
			{
				mergePos();
				stopAnim();
			}
			else if ( !isPlayingAnim() )
			{
				// A flier that finishes its flight animation still wearing its huku goes to Wait.
				m_nextStep = eStep.Wait;
			}
			break;

		case eMoveType.ArcMove:
			{
				Vector3 localPos = m_root.transform.localPosition;
				Vector3 targetPos = m_targetPos;
				localPos.y += Screen.height;
				targetPos.y += Screen.height;
				Vector3 targetVec = targetPos - localPos;
				Quaternion targetRot = Quaternion.FromToRotation( frontVec, targetVec );

				Vector3 vec = m_rot * frontVec;
				float ang = Vector3.Angle( vec, targetVec );
				// Turning is capped at m_rotSpd degrees per second. At speed 20 with a 0.05 s
				// frame, len is 1 degree, so a 10-degree gap gives t = 0.1 and the character turns
				// 1 degree; a gap of 1 degree or less snaps straight to the target.
				float len = m_rotSpd * deltaTime;
				if ( ang <= len )
				{
					m_rot = targetRot;
				}
				else
				{
					float t = len / ang;
					m_rot = Quaternion.Slerp( m_rot, targetRot, t );
				}

				// While the huku animation plays by itself, the character holds its position and
				// rotation.
				if ( m_stepHuku != eStepHuku.AutoAnim )
				{
					Vector3 addPos = m_rot * ( frontVec * m_moveSpd * deltaTime );
					m_root.transform.localPosition += addPos;
					// Rotation is first set to the heading and then the spin is added on top, so
					// the spin never changes the direction of travel.
					m_root.transform.rotation = m_rot;
					m_totalAddRotZ += m_gameParam.rotAng*deltaTime;
					m_root.transform.Rotate( Vector3.forward, m_totalAddRotZ );
				}
			}
			break;

		case eMoveType.Ground:
			// Waits while the ground effect is set and GroundOut still plays. After that the
			// character becomes Normal for good and can be touched.
			if( m_groundEffID != -1 && isPlayingAnim( UsakoreBase.eAnim.GroundOut ) == true )
			{
				break;
			}

			m_groundEffID = -1;
			m_gameParam.moveType = eMoveType.Normal;
			touchEnable = true;
			mergePos();
			stopAnim();
			break;

		case eMoveType.Niji:
			break;

		case eMoveType.Normal:
		case eMoveType.Atugi:
		default:
			if( m_stateHuku == eHukuState.TakeOff )
			{
				// After take-off, vertical speed falls by addMoveValY per second. With moveSpeedY
				// 100 and addMoveValY 200, it reaches 0 after 0.5 s and then turns downward,
				// toward the fall limit.
				m_move.y -= m_gameParam.addMoveValY * deltaTime;
			}
			
			if ( m_stepHuku != eStepHuku.AutoAnim )
			{
				m_root.transform.localPosition += m_move*deltaTime;
				m_root.transform.Rotate( Vector3.forward, m_gameParam.rotAng*deltaTime );
			}
			break;
		}
	}

	private void changeStep( eStep next )
	{
		switch( next )
		{
		case eStep.Main:
			break;

		case eStep.FallOnsenStart:
			if( m_guideArrowEnable ){
				m_guideArrow.SetActiveRecursively( false );
			}
			
			// Resets the pose, faces right and lets the subclass handle its huku. It then pins y
			// at kOnsenPosY, with Y motion and Z rotation frozen, so Hujyou and Nagare play in
			// place.
			initRotationScale();
			rotZ = 0.0f;
			direction = eDirection.Right;
			fallOnsenHuku();
			playAnim( UsakoreBase.eAnim.Hujyou );
			
			// The sad face is shown only if the huku is still on.
			if( m_stateHuku == eHukuState.Equip )
			{
				SetFace( eFace.Sad );
			}

			rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
			rigidbody.constraints |= RigidbodyConstraints.FreezeRotationZ;
			rigidbody.mass = 1.0f;
			Vector3 localPos = m_root.transform.localPosition;
			localPos.y = kOnsenPosY;
			m_root.transform.localPosition = localPos;
			break;

		case eStep.FallOnsenMain:
			playAnim( UsakoreBase.eAnim.Nagare );
			break;
		
		case eStep.Wait:
			// Hides the character and turns off its updates, active flag and collider.
			updateFlg = false;
			visible = false;
			activeFlg = false;
			colliderEnable = false;
			break;
		}

		m_nowStep = next;
	}

	protected override void myAlwaysUpdate()
	{
		// Huku updates stop while updates are paused.
		if ( m_updateFlg == false ) return;

		hukuAlwaysUpdate();
	}
	
	protected override void myDestroy()
	{
		hukuDestroy();

		if( m_guideArrowEnable && m_guideArrow != null ){
			Object.Destroy( m_guideArrow );
			m_guideArrow = null;
		}
	}

	protected override void setVisible( bool visible )
	{
		setHukuVisible( visible );
		
		if( m_guideArrowEnable && m_guideArrow != null ){
			m_guideArrow.SetActiveRecursively( visible );
		}
	}

	protected override void setUpdateFlg( bool updateFlg )
	{
		// Pausing updates also freezes the current clip at speed 0, and unpausing restores the
		// saved speed.
		pauseAnim( !updateFlg );
	}

	protected override void drawScreenGizmos()
	{
		if ( !m_activeFlg ) return;

		Gizmos.color = Color.red;
		Vector2 tc = GetTouchScreenPos();
		// Draws the touch hit circle used by IsTouch.
		Gizmos.DrawWireSphere( new Vector3( tc.x, tc.y, 0.0f ), getTouchHitRadius() );
	}

	/// <summary>
	/// Count reported with FallToOnsen; it is 0 unless a subclass overrides it.
	/// </summary>
	protected virtual int getNowHukuNum() { return 0; }

	protected virtual void hukuInit(){}
	protected virtual void hukuStart() {}
	protected virtual void hukuUpdate() {}
	protected virtual void hukuAlwaysUpdate() {}
	protected virtual void hukuDestroy() {}
	protected virtual void setHukuVisible( bool visible ) {}
	protected virtual void fallOnsenHuku() {}

	private void initRotationScale()
	{
	    getParts( eParts.Anim ).transform.localRotation = Quaternion.identity;
		getParts( eParts.RootBody ).transform.localScale = Vector3.one;
		getParts( eParts.RootHuku ).transform.localScale = Vector3.one;
		m_root.transform.localScale = Vector3.one;

		direction = direction;

		if ( rigidbody != null )
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
	}

	private void mergePos()
	{
		// Moves the Anim part's offset, scaled by the root's scale, onto the root and then zeroes
		// it. An offset of (10, 20) with root scale 1.1 adds (11, 22).
		Vector3 localPos = getParts( eParts.Anim ).transform.localPosition;
		localPos.Scale( m_root.transform.localScale );
		m_root.transform.localPosition += localPos;
		getParts( eParts.Anim ).transform.localPosition = Vector3.zero;
	}

	private void pauseAnim( bool pause )
	{
		Animation anim = getParts( eParts.Anim ).animation;
		// With no clip playing, this does nothing and m_pauseAnimSpeed keeps its old value.
		if ( anim.isPlaying == false ) return;

		if ( pause )
		{
			m_pauseAnimSpeed = anim[ anim.clip.name ].speed;
			anim[ anim.clip.name ].speed = 0.0f;
		}
		else
		{
			anim[ anim.clip.name ].speed = m_pauseAnimSpeed;
		}
	}

	public void SetParam( Param param ) { m_gameParam = param; }

	public Vector2 GetTouchScreenPos()
	{
		// The hit point is the root position plus the scaled Anim offset plus 20 units along the
		// root's rotated up axis. At a 90-degree z rotation, that 20-unit offset becomes (-20, 0).
		Vector3 localPos = getParts( eParts.Anim ).transform.localPosition;
		localPos.Scale( m_root.transform.localScale );
		Vector2 ret = new Vector2( m_root.transform.localPosition.x + localPos.x, m_root.transform.localPosition.y + localPos.y );

		Vector2 offset = new Vector2( 0.0f, 20.0f );
		offset = m_root.transform.rotation * offset;
		ret += offset;

		return ret;
	}

	public override bool IsTouch( Vector2 touchPos )
	{
		if ( touchEnable == false ) return false;

		Vector2 hitPos = GetTouchScreenPos();

		// A touch on the radius still counts as a hit.
		if ( ( hitPos - touchPos ).magnitude <= getTouchHitRadius() )
		{
			return true;
		}
		return false;
	}

	public virtual bool HukuAnimMove( float len, eHukuJudge judge, float scoreRate )
	{
		// Accepts a drag only while the huku is on, not auto-animating, and the drag length is
		// positive.
		if ( m_stateHuku != eHukuState.Equip ) return false;
		if ( m_stepHuku == eStepHuku.AutoAnim ) return false;
		if ( len <= 0.0f ) return false;

		m_hukuJudge = judge;
		// Miss shows a sad face and rejects the drag, but flying types skip TouchMiss. None
		// matches no case, so it is accepted like a hit with the face left unchanged.
		switch( m_hukuJudge )
		{
		case eHukuJudge.Miss:
			SetFace( eFace.Sad );
			
			if( m_gameParam.moveType != eMoveType.Fly_1 && m_gameParam.moveType != eMoveType.Fly_2 )
			{
				playAnim( UsakoreBase.eAnim.TouchMiss );
			}
			return false;

		case eHukuJudge.Normal:
		case eHukuJudge.Best:
			SetFace( eFace.Normal );
			break;
		}

		// Stored so the subclass can multiply its award by it.
		m_scoreRate = scoreRate;
		
		m_animRate = len / kAnimEndDistance;
		if ( m_animRate >= 1.0f ) m_animRate = 1.0f;
		m_stepHuku = eStepHuku.TouchMove;

		return true;
	}

	public virtual bool HukuAnimReturn()
	{
		if ( m_stateHuku != eHukuState.Equip ) return false;
		// Only a drag in progress can be returned to Main.
		if ( m_stepHuku != eStepHuku.TouchMove ) return false;

		m_stepHuku = eStepHuku.Main;
		return true;
	}

	public virtual void HukuLeave( eHukuJudge judge ) {}
}
