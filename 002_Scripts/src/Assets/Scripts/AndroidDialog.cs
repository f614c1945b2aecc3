/*
 * Shows a native Android dialog with a title and message through the current activity, and turns
 * the reply into a PUSH_YES or PUSH_NO callback. One instance survives scene loads. Create builds
 * it on demand, SetCallBack registers the receiver, Show opens the dialog and callBack delivers
 * the answer.
 */
using UnityEngine;

public delegate void CallBackAndroidDialog(AndroidDialog.ECallBackMsg msg);


public class AndroidDialog : MonoBehaviour {
	public enum ECallBackMsg
	{
		PUSH_YES,
		PUSH_NO,
	}

	private CallBackAndroidDialog m_CallBack = null;
	
	
#region Singleton
	private static AndroidDialog s_m_Instance = null;

	private void Awake() {
		if( s_m_Instance == null ) {
			s_m_Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
		}
	}
#endregion
	

// Use this for initialization
	private void Start () {
		if( Debug.isDebugBuild )
		{
			Debug.Log ("AndroidDialog Start");
		}
		return;
	}

	private void OnDestroy () {
	}

	/// <summary>
	/// AddComponent runs Awake at once, and Awake registers the new component as the instance, so a
	/// second Create returns the same object.
	/// </summary>
	public static AndroidDialog Create() {
		if( s_m_Instance != null ) {
			return s_m_Instance;
		}

		// 動的にGameObjectを作成する
		GameObject go = new GameObject ("AndroidDialogTask");
		return go.AddComponent<AndroidDialog> ();
	}

	public void Destroy() {
		Object.Destroy (s_m_Instance.gameObject);
		s_m_Instance = null;
		return;
	}

	public void Show (string title, string message) {
		if( Application.platform != RuntimePlatform.Android ) return;
		
		// 文字列をコピーする
		string tempTitle = string.Copy( title );
		string tempMessage = string.Copy( message );

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		jo.Call( "ShowDialog", tempTitle, tempMessage );
		jo.Dispose();
		jc.Dispose();
	}

	public void SetCallBack( CallBackAndroidDialog cb )
	{
		m_CallBack = cb;
		return;
	}

	/// <summary>
	/// A string other than "Y" or "N" invokes nothing. With no callback set, the message is dropped
	/// before it is logged.
	/// </summary>
	private void callBack( string msg ) {
		if( m_CallBack == null )
		{
			return;
		}

		if( Debug.isDebugBuild )
		{
			Debug.Log ("AndroidDialog Callback msg = " + msg);
		}

		switch( msg )
		{
			case "Y":
				m_CallBack.Invoke(ECallBackMsg.PUSH_YES);
				break;
			
			case "N":
				m_CallBack.Invoke(ECallBackMsg.PUSH_NO);
				break;

			default:	// 問題あり
				break;

		}
		return;
	}
}
