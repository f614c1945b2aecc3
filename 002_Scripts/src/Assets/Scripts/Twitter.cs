/*
 * Drives an Android tweet dialog, a follow and a follow check through a Java mediator object, and
 * reports outcomes to one callback as ECallBackMsg values. Images are added lazily: requests queue
 * delegates in m_ListTweetAddData, and those delegates push m_KeepPicture to the mediator only
 * when showTweetDialog runs. A screenshot request moves m_State to REQUEST_SCREENSHOT_ADD. A
 * dialog request made before the capture finishes is deferred by switching to REQUEST_SHOW_DIALOG,
 * so the capture coroutine opens the dialog itself. Follow and follow-check calls made while
 * logged out are stored, and Update replays them after a LOGIN_SUCCESS callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public delegate void callBackTwitter(Twitter.ECallBackMsg msg);

public interface ITwitter {
	void SetCallBack( callBackTwitter cb );
	bool IsAlreadySetAccount();
	bool SetTweetText( string text );
	bool RequestAddTweetImage( byte[] data );
	bool RequestAddTweetScreenShot( string fileName );
	bool Tweet( string text );
	bool TwitterUserFollow( long followUserID );
	bool RequestExistsTwitterUserFollow( long checkUserID );
	bool RequestShowDialog( string title, bool addScreenShot );
	void Clean();
}

public class Twitter : MonoBehaviour , ITwitter {
	public enum ECallBackMsg
	{
		LOGIN_SUCCESS,
		LOGIN_FAILED,
		POST_SUCCESS,
		POST_CANCELLED,
		FOLLOW_SUCCESS,
		FOLLOW_FAILURE,
		EXIST_FOLLOW_USER,
		NOT_EXIST_FOLLOW_USER,
		ERROR,
		MAX,
		NotLogin,
		NotMounted,
		DialogUnauthenticated,
	}

	private enum EState
	{
		NORMAL,
		REQUEST_SCREENSHOT_ADD,
		REQUEST_SHOW_DIALOG,
	}

	private enum eRequest
	{
		NONE,
		FOLLOW,
		EXIST_FOLLOW,
	}

	private delegate bool addTweetData();

	private class MethodNode {
		public addTweetData delegateMethod;

		public MethodNode( addTweetData delegateMethod ) {
			this.delegateMethod = delegateMethod;
		}
	}

	private AndroidJavaObject m_twitter;
	private callBackTwitter m_CallBack;
	private EState m_State;
	private List<MethodNode> m_ListTweetAddData;
	private byte[] m_KeepPicture;
	private bool m_addScreenShot;
	private string m_imgFileName;
	private string m_reqParam;
	private long m_reqParamID;
	private eRequest m_reqType;
	private bool m_reqUpdate;
	private string m_consumerKey = string.Empty;
	private string m_consumerSecret = string.Empty;
	private string m_KeepDialogTitle = string.Empty;
	private string m_KeepTweetText = string.Empty;

#region Singleton
	private static Twitter s_m_Instance = null;

	public void Awake() {
		m_State = EState.NORMAL;
		m_ListTweetAddData = new List<MethodNode>();
		m_addScreenShot = false;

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
	public void Start () {
		if( Debug.isDebugBuild ) {
			Debug.Log ("Twitter Start");
		}

		// Create sets the consumer key and secret right after AddComponent, before Start runs, so
		// the mediator is initialized with them. Off Android m_twitter stays null and every
		// mediator wrapper returns false.
		if( Application.platform == RuntimePlatform.Android ) {
			m_twitter = new AndroidJavaObject("jp.co.elnolor.usacolle.TwitterMediator");
			m_twitter.Call( "TwitterInit", m_consumerKey, m_consumerSecret );
		}

		m_reqUpdate = false;
		clearRequest();
	}

	// 更新
	public void Update() {
		if (!m_reqUpdate) return;

		m_reqUpdate = false;
		// A stored request is replayed one frame after the login callback and is then cleared.
		// m_reqParamID is left as it is and is only read when m_reqType names a request.
		switch (m_reqType) {
		case eRequest.FOLLOW:
			TwitterUserFollow(m_reqParamID);
			break;
		case eRequest.EXIST_FOLLOW:
			RequestExistsTwitterUserFollow(m_reqParamID);
			break;
		}
		clearRequest();
	}

	public void OnDestroy () {
	}

	public void SetCallBack( callBackTwitter cb ) {
		m_CallBack = cb;
	}

	public bool IsAlreadySetAccount() {
		return IsAndroidTwitterLogin();
	}

	// リクエスト情報のクリア
	private void clearRequest() {
		m_reqParam = string.Empty;
		m_reqType = eRequest.NONE;
	}

	public bool SetTweetText( string text ) {
		m_KeepTweetText = text;
		return true;
	}

	public bool RequestAddTweetImage( byte[] data ) {
		if( data == null ) return false;

		// Only one picture is kept. Each queued node sends whatever m_KeepPicture holds when the
		// dialog is built, so a later image or screenshot replaces an earlier one for every node.
		m_KeepPicture = data;
		m_ListTweetAddData.Add( new MethodNode( addTweetImage ) );
		return true;
	}

	public bool RequestAddTweetScreenShot( string fileName ) {
		m_imgFileName = fileName;
		m_State = EState.REQUEST_SCREENSHOT_ADD;
		StartCoroutine( createScreenShotTexture2D() );
		return true;
	}

	public bool RequestShowDialog( string title, bool addScreenShot ) {
		m_addScreenShot = addScreenShot;
		m_KeepDialogTitle = title;

		if( m_State == EState.REQUEST_SCREENSHOT_ADD ) {
			m_State = EState.REQUEST_SHOW_DIALOG;
			return true;
		}
		return showTweetDialog();
	}

	public bool Tweet( string text ) {
		m_KeepTweetText = text;
		Debug.LogWarning("Android No Support!");
		return false;
	}

	public bool TwitterUserFollow( long followUserID ) {
		// While logged out, the follow is stored and a login starts without the tweet dialog. In
		// that case true means only that the request was queued.
		if( !IsAlreadySetAccount() ) {
			m_reqType = eRequest.FOLLOW;
			m_reqParamID = followUserID;
			androidTwitterLogin( false, string.Empty, string.Empty, false );
			return true;
		}

		if( Application.platform == RuntimePlatform.Android ) {
			return m_twitter.Call<bool>( "TwitterUserFollow", followUserID );
		}
		return false;
	}

	public bool RequestExistsTwitterUserFollow( long checkUserID ) {
		if( !IsAlreadySetAccount() ) {
			m_reqType = eRequest.EXIST_FOLLOW;
			m_reqParamID = checkUserID;
			androidTwitterLogin( false, string.Empty, string.Empty, false );
			return true;
		}

		if( Application.platform == RuntimePlatform.Android ) {
			return m_twitter.Call<bool>( "RequestExistsTwitterUserFollow", checkUserID );
		}
		return false;
	}

	public void Clean() {
		m_KeepPicture = null;
		m_KeepTweetText = null;
		m_KeepDialogTitle = null;
	}

	public static ITwitter Create( string consumerKey, string consumerSecret ) {
		if( s_m_Instance != null ) {
			return s_m_Instance;
		}

		// 動的にGameObjectを作成する
		GameObject go = new GameObject( "TwitterTask" );
		Twitter tw = go.AddComponent<Twitter>();
		tw.m_consumerKey = consumerKey;
		tw.m_consumerSecret = consumerSecret;
		return tw;
	}

	private bool addTweetImage() {
		if( Application.platform == RuntimePlatform.Android ) {
			return m_twitter.Call<bool>( "SetTweetImage", m_KeepPicture );
		}
		return false;
	}

	private IEnumerator<WaitForSeconds> waitShowTweetDialog( float waitSecond ) {
		yield return new WaitForSeconds( waitSecond );

		if( m_State == EState.REQUEST_SHOW_DIALOG ) {
			showTweetDialog();
		}
	}

	private IEnumerator<WaitForEndOfFrame> createScreenShotTexture2D() {
		// Waiting for the end of the frame lets ReadPixels capture the fully rendered screen. Here
		// it is read as an RGB24 texture of Screen.width by Screen.height and encoded to PNG.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex2D = new Texture2D( width, height, TextureFormat.RGB24, false );
		tex2D.ReadPixels( new Rect( 0f, 0f, width, height ), 0, 0 );
		tex2D.Apply();

		m_KeepPicture = tex2D.EncodeToPNG();
		Destroy( tex2D );
		m_ListTweetAddData.Add( new MethodNode( addTweetImage ) );
		if( m_KeepPicture != null && Debug.isDebugBuild ) {
			Debug.Log ("Texture EncodeToPNG !");
		}

		// If RequestShowDialog ran during the capture, the dialog opens now with the new image.
		// Otherwise the state returns to NORMAL, so later dialog requests open at once.
		if( m_State == EState.REQUEST_SHOW_DIALOG ) {
			showTweetDialog();
		}
		else {
			m_State = EState.NORMAL;
		}
	}

	private bool showTweetDialog() {
		m_State = EState.NORMAL;

		// Queued image pushes run before the dialog call, so the mediator already holds the image.
		// The queue is then cleared so the pushes are not sent again.
		foreach( MethodNode node in m_ListTweetAddData ) {
			node.delegateMethod();
		}
		m_ListTweetAddData.Clear();

		if( IsAndroidTwitterLogin() ) {
			androidTwitterShowTweetDialog( m_KeepDialogTitle, m_KeepTweetText, m_addScreenShot );
		}
		else {
			// When not logged in, the dialog title, text and screenshot flag go to the login call
			// with showTweetDialog set to true, and no dialog is opened directly.
			androidTwitterLogin( true, m_KeepDialogTitle, m_KeepTweetText, m_addScreenShot );
		}
		return true;
	}

	private void CallBack( string msg ) {
		// The message must be the decimal index of an ECallBackMsg value, for example "2" for
		// POST_SUCCESS. int.Parse throws on anything else.
		ECallBackMsg cbMsg = (ECallBackMsg)int.Parse( msg );
		if( m_CallBack != null ) {
			m_CallBack( cbMsg );
		}

		if( cbMsg == ECallBackMsg.LOGIN_SUCCESS && m_reqType != eRequest.NONE ) {
			m_reqUpdate = true;
		}
	}

	private bool androidTwitterLogin( bool showTweetDialog, string title, string tweetText, bool addScreenShot ) {
		if( Application.platform == RuntimePlatform.Android ) {
			return m_twitter.Call<bool>( "TwitterLogin", showTweetDialog, title, tweetText, addScreenShot );
		}
		return false;
	}

	private bool androidTwitterShowTweetDialog( string title, string tweetText, bool addScreenShot ) {
		if( Application.platform == RuntimePlatform.Android ) {
			return m_twitter.Call<bool>( "TwitterShowTweetDialog", title, tweetText, addScreenShot );
		}
		return false;
	}

	private bool IsAndroidTwitterLogin() {
		if( Application.platform == RuntimePlatform.Android ) {
			return m_twitter.Call<bool>( "IsTwitterLogin" );
		}
		return false;
	}
}
