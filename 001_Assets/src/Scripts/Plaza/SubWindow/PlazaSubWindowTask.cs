/*
 * Abstract base for plaza sub-windows that runs a show/close state machine around a background
 * Animation supplied by getAnimBG. Show and Close only queue a step. update moves WaitShow to Show
 * to Main, and WaitClose to Close to CloseFinish, waiting on the showWait and CloseWait hooks and
 * on the background animation. Each step change sends an eMsg to the registered
 * PlazaSubWindowObjBase tasks and then to setMsg. In the Show and Close steps, lateUpdate copies
 * the animated background's local position to every task and to showCloseUpdatePos.
 */
using UnityEngine;
using System.Collections.Generic;

// サブウインドウの項目(設定、部屋変更等…)のクラス
// このクラスを継承して各サブウインドウのクラスを作る
// 各サブウインドウ内で動く専用クラスがPlazaSubWindowObjBaseのクラス
public abstract class PlazaSubWindowTask : SubWindowBaseTask
{
	protected enum eAnimBG
	{
		In,
		Out,

		Max
	}
	
	public enum eMsg
	{
		None,
		
		WaitShow,
		WillShow,
		Showed,
		
		WaitClose,
		WillClose,
		Closed,
	}
	
	/// <summary>
	/// Indexed by eAnimBG, so the order must stay In, Out.
	/// </summary>
	private static readonly string[] kBGAnimNameTbl =
	{
		"bg_in",
		"bg_out",
	};
	
	private enum eStep
	{
		None,
		
		WaitShow,
		Show,
		Main,
		WaitClose,
		Close,
		CloseFinish,
	}

	private eStep m_nowStep;
	/// <summary>
	/// Pending step, applied after the switch in update; None means no change is queued.
	/// </summary>
	private eStep m_nextStep;

	protected PlazaDirector m_director;
	protected UICommonManager m_uiCommon;
	protected UICommonButtonCallback m_comBtnCallback;
	List< PlazaSubWindowObjBase > m_taskList;
	
	
	/// <summary>
	/// While false, update returns at once: no step changes, hooks or task updates. lateUpdate
	/// still syncs positions.
	/// </summary>
	bool m_updateFlg;

	// オーバーライド用
	protected abstract UnityEngine.Animation getAnimBG();

	protected override void start()
	{
		m_taskList = new List< PlazaSubWindowObjBase >();
		
		m_director = PlazaDirector.GetInstance();
		m_uiCommon = CoreGameManager.GetInstance().GetUICommonManager();
		m_comBtnCallback = CoreGameManager.GetInstance().GetUICommonButtonCallback();
		
		m_updateChildTask = true;
		
		// myStart runs before the loop, so tasks it adds with AddSubWindowObjTask receive Init.
		myStart();
		
		foreach( PlazaSubWindowObjBase task in m_taskList )
		{
			task.Init();
		}
		
		m_updateFlg = true;
	}
	
	public bool updateFlg
	{
		get{ return m_updateFlg; }
		set{ m_updateFlg = value; }
	}
	
	protected override void update()
	{
		if( m_updateFlg == false )
		{
			return;
		}
		
		switch( m_nowStep )
		{
		case eStep.None:
			break;
			
		case eStep.WaitShow:
			// showWait returning true holds the window here; the default false moves on in the
			// same frame.
			if( showWait() == false )
			{
				m_nextStep = eStep.Show;
			}
			break;
			
		case eStep.Show:
			// With no animation, isPlayingAnimBG is false, so Show is followed by Main on the next
			// update.
			if( isPlayingAnimBG() == false )
			{
				m_nextStep = eStep.Main;
			}
			break;
			
		case eStep.Main:
			break;
			
		case eStep.WaitClose:
			if( CloseWait() == false )
			{
				m_nextStep = eStep.Close;
			}
			break;
			
		case eStep.Close:
			if( isPlayingAnimBG() == false )
			{
				m_nextStep = eStep.CloseFinish;
			}
			break;
			
		case eStep.CloseFinish:
			break;	
		}
		
		// A step set here is first evaluated by the switch on the next frame.
		if( m_nextStep != eStep.None )
		{
			changeStep( m_nextStep );
			m_nextStep = eStep.None;
		}
		
		myUpdate();
		
		foreach( PlazaSubWindowObjBase task in m_taskList )
		{
			task.Update();
		}
	}
	
	protected override void lateUpdate()
	{
		switch( m_nowStep )
		{
	    case eStep.Show:
			updatePos();
			break;
		case eStep.Close:
			updatePos();
			break;
		}
	}
	
	private void changeStep( eStep next )
	{
		eMsg msg = eMsg.None;
		switch( next )
		{
		case eStep.WaitShow:
			msg = eMsg.WaitShow;
			break;
			
		case eStep.Show:
			msg = eMsg.WillShow;
			
			// INボタンを押した時、再度毎フレームボタン判定を呼ばれない様にする。
			setButtonTouchFlg( false );
			// Touch stays off for both the window and the director menu while the in-animation
			// plays.
			m_director.SetMenuBtnTouchFlg( false );

			playAnimBG( eAnimBG.In );
			break;
			
		case eStep.Main:
			msg = eMsg.Showed;
			// During the plaza tutorial the buttons stay disabled even after the window is shown.
			if( !m_director.IsTutorial() ) {
				// プレイスチュートリアル中はサブウインドウを開けても、サブウインドウのボタンを有効にしない。
				setButtonTouchFlg( true );
				m_director.SetMenuBtnTouchFlg( true );
			}
			
			// 背面用RendererをInvisibleに。
			m_director.SetVisibleBG(false);
			break;
			
		case eStep.WaitClose:
			msg = eMsg.WaitClose;
			break;
			
		case eStep.Close:
			msg = eMsg.WillClose;
			
			
			// OFFボタンを押した時、再度毎フレームボタン判定を呼ばれない様にする。
			setButtonTouchFlg( false );
			m_director.SetMenuBtnTouchFlg( false );
			
			// 背面用RendererをVisibleに。
			m_director.SetVisibleBG(true);

			playAnimBG( eAnimBG.Out );
			break;
			
		case eStep.CloseFinish:
			msg = eMsg.Closed;
			break;	
		}
			
		// Tasks receive the message before the subclass's setMsg; m_nowStep changes afterwards, so
		// IsShow still reports the previous step inside the handlers.
		if( msg != eMsg.None )
		{
			foreach( PlazaSubWindowObjBase task in m_taskList )
			{
				task.SetMsg( msg );
			}
			
			setMsg( msg );
		}
		
		m_nowStep = next;
	}

	protected override void destroy()
	{
		myDestroy();
	}
	
	// サブウインドウ用共通関数
	public override void Show()
	{
		m_nextStep = eStep.WaitShow;
	}
	
	public override void Close()
	{
		m_nextStep = eStep.WaitClose;
	}
	
	public override bool IsShow()
	{
		return (m_nowStep == eStep.Main);
	}
	
	public override bool IsShowCloseFinish()
	{
		// True only in Show or Close once the animation has stopped or is absent, i.e. before
		// update advances to Main or CloseFinish.
		if( m_nowStep == eStep.Show ||
			m_nowStep == eStep.Close )
		{
			return !isPlayingAnimBG();
		}
		
		return false;
	}
	
	private void updatePos()
	{
		UnityEngine.Animation bg = getAnimBG();
		// Without an animation, no positions are synced.
		if( bg == null )
		{
			return;
		}
		
		Vector3 bgPos = bg.transform.localPosition;
		
		foreach( PlazaSubWindowObjBase task in m_taskList )
		{
			task.localPos = bgPos;
		}
		
		showCloseUpdatePos( bgPos );
	}

	void playAnimBG( eAnimBG type )
	{
		UnityEngine.Animation anim = getAnimBG();
		if( anim != null )
		{
			// アニメが終わったら消える仕様の為。
			anim.playAutomatically = true;
			// The clip name comes from kBGAnimNameTbl, indexed by the eAnimBG value.
			anim.Play( kBGAnimNameTbl[(int)type] );
		}
	}
	
	private bool isPlayingAnimBG()
	{
		UnityEngine.Animation anim = getAnimBG();
		if( anim == null )
		{
			return false;
		}
		
		return anim.isPlaying;
	}
	
	protected void AddSubWindowObjTask( PlazaSubWindowObjBase t )
	{
		// Tasks added after start are still updated and messaged, but this class never calls Init
		// on them.
		m_taskList.Add( t );
	}
	
	protected void SetTouchEnableAllSubWindowObj( bool enable )
	{
		foreach( PlazaSubWindowObjBase task in m_taskList )
		{
			task.SetTouchEnable( enable );
		}
	}
	
	// override function
	protected virtual void myStart(){}
	protected virtual void myUpdate(){}
	protected virtual void myDestroy(){}
	protected virtual void showCloseUpdatePos( Vector3 parentLocalPos ){}
	protected virtual void setMsg( eMsg msg ){}
	protected virtual void setButtonTouchFlg( bool yesTouch ){}
	
	protected virtual bool showWait(){ return false; }
	protected virtual bool CloseWait(){ return false; }
}
