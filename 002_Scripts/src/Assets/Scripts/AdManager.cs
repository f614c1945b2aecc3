/*
 * Keeps a single ad object alive across scene loads and forwards show, hide and position requests
 * to the native Android ad layer through AndroidBinder. Start installs the ad and then creates it.
 * The other public methods pass straight through, and adUpdateConfig does nothing.
 */
using UnityEngine;

public class AdManager : MonoBehaviour , IAdManager {
	public enum EPosType
	{
		BOTTOM,
		TOP,
		
		LANDSCAPE_BOTTOM_L, 	// LeftSideWindow
		LANDSCAPE_BOTTOM_R, 	// RightSideWindow
		LANDSCAPE_BOTTOM_CEN,	// CenterSideWindow
		LANDSCAPE_TOP_L, 		// LeftSideWindow
		LANDSCAPE_TOP_R, 		// RightSideWindow
		LANDSCAPE_TOP_CEN,		// CenterSideWindow
	}

	private const bool m_autoAdShow = false;
	
#region Singleton
	private static AdManager s_m_instance = null;
	
	public void Awake()
	{
		// The first instance claims the static slot and survives scene loads. Any later copy
		// destroys its own GameObject, so only one object forwards ad calls.
		if( s_m_instance == null )
		{
			s_m_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
#endregion
	

// Use this for initialization
	public void Start () {
		if( Debug.isDebugBuild )
		{
			Debug.Log ("AdManager Start");
		}

		AndroidBinder.AdInstall();
		AndroidBinder.AdCreate();
		return;
	}
	
	public void OnDestroy () {
	}
	
	public void adShow () {
		AndroidBinder.AdShow();
		return;
	}

	public void adHide () {
		AndroidBinder.AdHide();
		return;
	}

	public void adUpdateConfig() {
	}
	
	public void adSetPos(EPosType type, int paddingW, int paddingH)
	{
		// Every top placement maps to code 1 and all other values map to 0. The left, right and
		// center variants therefore reach the native side only as that code plus the two paddings.
		switch( type )
		{
		case EPosType.TOP :
		case EPosType.LANDSCAPE_TOP_L :
		case EPosType.LANDSCAPE_TOP_R :
		case EPosType.LANDSCAPE_TOP_CEN :
			AndroidBinder.AdSetPos(1, paddingW, paddingH);
			break;
		default :
			AndroidBinder.AdSetPos(0, paddingW, paddingH);
			break;
		}
	}
}
