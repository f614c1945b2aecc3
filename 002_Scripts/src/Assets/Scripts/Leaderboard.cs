/*
 * Provides a lazily created leaderboard singleton. The base class holds no-op defaults, and the
 * Android subclass calls leaderboard methods on the current activity. GetInstance creates the
 * Android subclass in both debug and release builds. Init must be called before any other
 * override, because only Init fetches the activity; Release disposes it and drops the instance.
 * SetResultDelegate and sendMessage pass results to a GameObject method by name.
 */
using UnityEngine;

public class Leaderboard {
	
	
#region Singleton
	private static Leaderboard s_m_instance = null;
	
	public static Leaderboard GetInstance() {
		if( s_m_instance != null )
		{
			return s_m_instance;
		}	// if
		switch(Debug.isDebugBuild)
		{
			// Debug
		case true:
			s_m_instance = new Leaderboard_Android();
			break;
			
			// Release
		default:
			s_m_instance = new Leaderboard_Android();
			break;
		}	// switch
		
		
		return s_m_instance;
	}	// GetInstance()
	
	public static void Release() {
		if( s_m_instance != null ) {
			s_m_instance.Destroy();
			s_m_instance = null;
		}	// if
		
		return;
	}	// Release()
#endregion
	
	public enum eMsg
	{
		LoginSuccess,
		LoginCancelled,
		LoginError,
		Success,
		Cancelled,
		Error,
	}
	
	// 処理結果通知先ゲームオブジェクト
	private GameObject m_callbackObject = null;
	// 処理結果通知先メソッド名
	private string m_callbackMethod = string.Empty;

	public virtual void Init() {
	}

	public virtual void Destroy() {
	}

	public virtual void Login() {
	}

	public virtual bool IsLogin() {
		return false;
	}

	public virtual void Show( string leaderboardID ) {
	}

	public virtual void Show() {
	}

	public virtual void SendScore( string leaderboardID, long score ) {
	}

	public void SetResultDelegate(GameObject callbackObject, string callbackMethod) {
		m_callbackObject = callbackObject;
		m_callbackMethod = callbackMethod;
	}
	
	/// <summary>
	/// Sends the enum's integer value as a string, for example LoginError as "2". Nothing is sent
	/// until both the target and the method name are set, and a missing receiver raises no error.
	/// </summary>
	protected void sendMessage( eMsg msg ) {
		if (m_callbackObject != null && m_callbackMethod != string.Empty) {
			m_callbackObject.SendMessage(m_callbackMethod, ((int)msg).ToString(), SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class Leaderboard_Android : Leaderboard {
	
	private AndroidJavaObject m_activity;

	public Leaderboard_Android() {
	}

	public override void Init()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		m_activity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		return;
	}

	public override void Destroy() {
		m_activity.Dispose();
		m_activity = null;
		return;
	}

	public override void Login()
	{
		m_activity.Call( "PankiaLogin" );
		return;
	}

	public override bool IsLogin() {
		return m_activity.Call<bool>( "IsPankiaLogin" );
	}

	/// <summary>
	/// The ID is ignored and the general leaderboard view is shown.
	/// </summary>
	public override void Show( string leaderboardID )
	{
		Show();
		return;
	}
	
	public override void Show()
	{
		m_activity.Call( "PankiaLbShow" );
		return;
	}

	public override void SendScore( string leaderboardID, long score )
	{
		// int.Parse throws if the ID is not a decimal integer string.
		int id = int.Parse(leaderboardID);
		m_activity.Call( "PankiaLbSendScore", score, id );
		return;
	}


}
