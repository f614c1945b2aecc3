/*
 * Implements a heart sprite cloned from the manager's heart root. After Play, it waits a delay,
 * then flies toward a target while steering its heading at a limited turn rate and growing in
 * scale. When it comes near the target, it plays a sound effect and hides. myInit must run,
 * through SelfInit or the first Update, before Play or the visibility and position setters touch
 * the clone. Destroy moves the step to End, so those hooks stop touching the released object.
 */
using UnityEngine;

public class UICommonObjExpHeart : UICommonObjBase {
    private enum eStep
    {
        None,
        MainWait,
        Main,
        Finish,
        End
    }

    /// <summary>
    /// The speed is in local units per second and the turn rate is in degrees per second; both are
    /// multiplied by the random per-play rate of 1 to 2.
    /// </summary>
    private const float kSpeed = 750.0f;
    private const float kRotSpeed = 105.0f;
    private const float kScaleTime = 1.0f;


    private eStep m_step;
    private GameObject m_root;
    private Quaternion m_rot;
    private Vector3 m_targetPos;
    private Vector3 m_startScale;
    private Vector3 m_endScale;
    private float m_timer;
    private float m_waitTime;
    private Vector3 m_myRotFrontVec;
    private float m_speedRate;

    private bool m_active;
    public bool active
    {
        get
        {
            return m_active;
        }
        set
        {
            m_active = value;
        }
    }


    public UICommonObjExpHeart()
    {
    }

    protected override bool myInit()
    {
        var heartObj = UICommonManager.GetInstance().GetRootObj( UICommonManager.eRootType.Haert );
        m_root = Object.Instantiate( heartObj ) as GameObject;
        if ( m_root == null )
        {
            return false;
        }


        m_root.transform.parent = heartObj.transform.parent;

        m_root.transform.localPosition = Vector3.zero;
        m_root.transform.localScale = Vector3.one;
        // None is idle: myUpdate does nothing until Play sets MainWait.
        m_step = eStep.None;
        visible = false;

        return true;
    }

    protected override void myUpdate()
    {
        switch ( m_step )
        {
        case eStep.MainWait:
            // Stays hidden until the accumulated time reaches waitTime, then resets the timer so
            // it can be reused for the scale ramp.
            m_timer += Time.deltaTime;
            if ( m_timer >= m_waitTime )
            {
                m_timer = 0.0f;
                m_step = eStep.Main;
                visible = true;
            }
            break;

        case eStep.Main:
            float cacheTime = Time.deltaTime;
            Vector3 pos = m_root.transform.localPosition;
            pos.y += Screen.height;
            Vector3 targetPos = m_targetPos;
            targetPos.y += Screen.height;
            Vector3 dirVec = (targetPos - pos);
            var rot = Quaternion.FromToRotation( m_myRotFrontVec, dirVec );
            Vector3 frVec = m_rot * m_myRotFrontVec;
            float angle = Vector3.Angle( frVec, dirVec );
            // Caps the turn per frame. For example, with a rate of 1.5 at 1/60 s the cap is 105 ×
            // 1.5 / 60 ≈ 2.6 degrees, so with 10 degrees left the heading slerps 0.26 of the way.
            float rotPow = kRotSpeed * cacheTime * m_speedRate;
            if ( angle <= rotPow )
            {
                m_rot = rot;
            }
            else
            {
                float rate = rotPow / angle;
                m_rot = Quaternion.Slerp( m_rot, rot, rate );
            }
            // Moves along the previous heading, rotated again by the updated m_rot. With a unit
            // front vector, a rate of 2 and a frame of 1/60 s, that is 750 × 2 / 60 = 25 units.
            Vector3 offsetPos = frVec * kSpeed * cacheTime * m_speedRate;
            offsetPos = m_rot * offsetPos;
            m_root.transform.localPosition += offsetPos;

            m_timer += cacheTime;
            // The scale ramps over kScaleTime, so 0.5 s into the flight the size is halfway
            // between 0.4 and 1.
            float scaleRate = m_timer / kScaleTime;
            if ( scaleRate > 1.0f )
            {
                scaleRate = 1.0f;
            }
            m_root.transform.localScale = Vector3.Lerp( m_startScale, m_endScale, scaleRate );

            // Arrival counts as being within 128 units of the target. The sound plays once because
            // the step then leaves Main.
            if ( dirVec.magnitude <= 128.0f )
            {
                SystemManager.GetSoundManager().PlaySE( ESEId.SEID_025 );
                m_step = eStep.Finish;
            }
            break;

        case eStep.Finish:
            // Visibility is turned off again every frame until Play or Destroy changes the step.
            visible = false;
            break;
        }
    }

    protected override void setMsg( eMsg msg )
    {
    }

    protected override void setVisible( bool visible )
    {
        // After Destroy, m_root is null, so the hook must not touch it.
        if ( m_step == eStep.End )
        {
            return;
        }

        m_root.SetActiveRecursively( visible );
    }

    protected override void setLocalPos( Vector3 localPos )
    {
        if ( m_step == eStep.End )
        {
            return;
        }

        m_root.transform.localPosition = localPos;
    }

    public void Play( Vector3 startLocalPos, Vector3 targetLocalPos, float waitTime, Vector3 initFrontVec )
    {
        m_step = eStep.MainWait;

        // The localPos setter moves m_root, so this needs the clone that myInit creates.
        localPos = startLocalPos;
        m_targetPos = targetLocalPos;
        m_startScale = new Vector3( 0.4f, 0.4f, 1.0f );
        m_endScale = Vector3.one;
        m_timer = 0.0f;
        m_rot = Quaternion.identity;
        m_waitTime = waitTime;
        // Tilts the initial heading by a random angle of ±30 degrees about the z axis, so several
        // hearts spread out.
        var waveRot = Quaternion.AngleAxis( Random.Range( -30.0f, 30.0f ), Vector3.forward );
        m_myRotFrontVec = waveRot * initFrontVec;

        m_speedRate = Random.Range( 1.0f, 2.0f );


        // The zero scale keeps the sprite invisible in size during the wait; the first Main frame
        // sets it to at least 0.4.
        m_root.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// This is true only during the flight, not while idle, waiting or finished.
    /// </summary>
    public bool IsPlaying()
    {
        return m_step == eStep.Main;
    }

    public void Destroy()
    {
        m_step = eStep.End;
        GameObject.Destroy( m_root );
        m_root = null;
    }

}
