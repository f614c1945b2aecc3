/// <summary>
/// ウィンドウUI基底クラスです.
/// </summary>
public abstract class SubWindowBaseTask : TaskBase
{
	/// <summary>
	/// Start runs exactly once, on the first Update, and then the task stays in Main for good.
	/// </summary>
	private enum eStep
	{
		Start = 0,
		Main,
	}

	/// <summary>
	/// Defaults to false, and a subclass sets it to true so that each phase also runs its
	/// ...ChildTask call after its own hook.
	/// </summary>
	protected bool m_updateChildTask = false;	// 子タスクの更新を行うか.
	private eStep m_step;

	public abstract void Show();
	public abstract void Close();

	public abstract bool IsShow();
	public abstract bool IsShowCloseFinish();

	protected SubWindowBaseTask()
	{
	}
	
	/// <summary>
	/// The first call only runs start() and switches to Main, so update() first runs one frame
	/// later. In Main the order is update(), then the child tasks, then updateFinish(), so
	/// updateFinish sees the results of both.
	/// </summary>
	public override void Update()
	{
		switch( m_step )
		{
			case eStep.Start :
				{
					start();
					m_step = eStep.Main;
				}
				break;

			case eStep.Main :
				{
					update();
					if( m_updateChildTask == true )
					{
						updateChildTask();
					}

					updateFinish();
				}
				break;
		}
	}

	public override void LateUpdate()
	{
		// LateUpdate, FixedUpdate and Pause do nothing until Update has run start(), which stops
		// hooks from running on an unstarted window.
		if( m_step != eStep.Main ) return;
		
		lateUpdate();
		if( m_updateChildTask == true )
		{
			lateUpdateChildTask();
		}
	}

	public override void FixedUpdate()
	{
		if( m_step != eStep.Main ) return;
		
		fixedUpdate();
		if( m_updateChildTask == true )
		{
			fixedUpdateChildTask();
		}
	}
	
	public override void Pause( bool setPause )
	{
		if( m_step != eStep.Main ) return;
		
		pause( setPause );
		if( m_updateChildTask == true )
		{
			pauseChildTask(setPause);
		}
	}

	/// <summary>
	/// Forwards to the virtual destroy() only. It does not reset m_step and does not stop later
	/// Update calls.
	/// </summary>
	public void Destroy()
	{
		this.destroy();
	}
//-------------------------------------------
	protected virtual void start()
	{
	}
	
	protected virtual void update()
	{
	}

	protected virtual void updateFinish()
	{
	}

	protected virtual void lateUpdate()
	{
	}
	
	protected virtual void fixedUpdate()
	{
	}
	
	protected virtual void pause( bool pause )
	{
	}

	protected virtual void destroy()
	{
	}
//-------------------------------------------
//-------------------------------------------
}
