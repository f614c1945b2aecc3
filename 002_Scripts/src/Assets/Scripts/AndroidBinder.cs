/*
 * Forwards picture saving and ad commands from C# to methods of the current Android activity,
 * which the static constructor fetches once through UnityPlayer.currentActivity. Each method
 * checks the runtime platform first, so on other platforms every call does nothing.
 */
using UnityEngine;
 
public static class AndroidBinder {
	private static AndroidJavaObject m_activity;
	
	/// <summary>
	/// Runs once before the class is first used. Off Android it leaves m_activity null, and the
	/// platform check in each method keeps that null from being dereferenced.
	/// </summary>
	static AndroidBinder()
	{
		if( Application.platform == RuntimePlatform.Android ) {
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			m_activity = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		}
	}
	
	public static void SaveToPictureAndMediaRegister( string folderPath, byte[] picture ) {
		if( Application.platform == RuntimePlatform.Android ) {
			m_activity.Call( "SaveToPictureAndMediaRegister", folderPath, picture );
		}
		return;
	}
	
	public static void AdInstall() {
		if( Application.platform == RuntimePlatform.Android ) {
			m_activity.Call( "AdInstall" );
		}
		return;
	}
	public static void AdCreate() {
		if( Application.platform == RuntimePlatform.Android ) {
			m_activity.Call( "AdCreate" );
		}
		return;
	}
	
	public static void AdShow() {
		if( Application.platform == RuntimePlatform.Android ) {
			m_activity.Call( "AdShow" );
		}
		return;
	}
	
	public static void AdHide() {
		if( Application.platform == RuntimePlatform.Android ) {
			m_activity.Call( "AdHide" );
		}
		return;
	}
	
	public static void AdSetPos(int type, int paddingW, int paddingH) {
		if( Application.platform == RuntimePlatform.Android ) {
			m_activity.Call( "AdSetPos", type, paddingW, paddingH);
		}
		return;
	}
}
