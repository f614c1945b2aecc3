/*
 * Provides the base for common UI objects that run as tasks, using a two-step state machine. The
 * first Update, or an earlier SelfInit, calls myInit once, and later Updates call myUpdate. The
 * visible and localPos setters store the value and then forward it to virtual hooks that
 * subclasses override. Pause and SetMsg likewise only forward to their hooks.
 */
using UnityEngine;

public abstract class UICommonObjBase : TaskBase {
    public enum eMsg
    {
        None,
    }

    private enum eStep
    {
        Init,
        Update,
    }





    private eStep m_step;
    protected UICommonManager m_commonMgr;

    protected bool m_visible;
    public bool visible
    {
        get
        {
            return m_visible;
        }
        set
        {
            m_visible = value;
            setVisible( m_visible );
        }
    }

    protected Vector3 m_localPos;
    public Vector3 localPos
    {
        get
        {
            return m_localPos;
        }
        set
        {
            m_localPos = value;
            setLocalPos( m_localPos );
        }
    }


    public UICommonObjBase()
    {
        m_commonMgr = UICommonManager.GetInstance();
        m_step = eStep.Init;
    }

    /// <summary>
    /// Lets a caller initialise at once instead of waiting for the first Update. The step moves to
    /// Update before myInit runs, so a failed init is not retried, and any later call returns
    /// false.
    /// </summary>
    public bool SelfInit()
    {
        if ( m_step != eStep.Init )
        {
            return false;
        }

        m_step = eStep.Update;
        return myInit();
    }

    public override void Update()
    {
        switch ( m_step )
        {
        // Here the result of myInit is ignored, so the step advances even if init fails.
        case eStep.Init:
            myInit();
            m_step = eStep.Update;
            break;

        case eStep.Update:
            myUpdate();
            break;
        }
    }

    public override void Pause( bool pause ) 
    {
        setPause( pause );
    }

    public void SetMsg( eMsg msg ) 
    {
        setMsg( msg );
    }

    protected virtual bool myInit() { return false; }
    protected virtual void myUpdate() {}

    protected virtual void setVisible( bool visible ) {}
    protected virtual void setPause( bool pause )     {}
    protected virtual void setLocalPos( Vector3 localPos ) {}
    protected virtual void setMsg( eMsg msg )         {}
}
