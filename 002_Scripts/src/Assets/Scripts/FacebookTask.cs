/*
 * Wraps a Facebook object in a singleton that survives scene loads; it logs in, calls the Graph
 * API and shows dialogs, and reports each result string as an eMsg through one callback. When a
 * request arrives without a valid session, it is stored in the m_req fields and Authorize starts.
 * A "login_ok" result then sets m_reqUpdate, and the next Update replays the stored request and
 * clears it. Only one pending request is held, so a later one overwrites an earlier one. Create
 * must be used so the app ID is set before Start initializes the Facebook object.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookTask : MonoBehaviour {
	
	public enum eMsg
	{
		LoginSuccess,
		LoginCancelled,
		LoginError,
		Success,
		Cancelled,
		Error,
		Idle,
		Invalid,
	}
	
	public delegate void CallbackFacebook(eMsg msg, string result);
	
	private string m_fbAppID = string.Empty;
	private const string kMyGameObjName = "FacebookTask";
	private const string kAccessTokenKey = "fb_accesstoken";
	private const string kAccessExpiresKey = "fb_accessExpires";
	
	private Facebook m_fb;
	private CallbackFacebook m_callback = null;
	
	private string[] m_permissions = null;
	private bool m_reqUpdate;
	private eRequest m_reqType;
	private string m_reqParam;
	private Dictionary<string, string> m_reqDicParam;
	private string m_reqMethod;
	private byte[] m_reqPicture;
	private string m_reqDialogTitle;

	private enum eRequest
	{
		None,
		ReqAPI,
		ReqShowDialog,
		ReqShowPicDialog,
	}
	
#region Singleton
	private static FacebookTask s_m_Instance = null;
	
	// 初期化
	private void Awake() {
		if( s_m_Instance == null ) {
			s_m_Instance = this;
			DontDestroyOnLoad(gameObject);
			m_fb = Facebook.GetFacebook();
		}
		else {
			Destroy(gameObject);
		}
	}
#endregion
	
// Use this for initialization
	private void Start () {
		if( Debug.isDebugBuild ) {
			Debug.Log ("FacebookTask Start");
		}
				
		// Start runs after Create has assigned m_fbAppID, so Initialize receives the ID passed to
		// Create. Results are routed by name to the "callback" method on the object named
		// kMyGameObjName, which is why Create names the GameObject with that constant.
		m_fb.Initialize(m_fbAppID);
		m_fb.SetResultDelegate(kMyGameObjName, "callback");
		
		m_reqUpdate = false;
		clearRequest();
	}
	
	// 更新
	private void Update() {
		if (!m_reqUpdate) return;
		
		m_reqUpdate = false;
		switch (m_reqType) {
		case eRequest.ReqAPI:
			Request(m_reqParam, m_reqDicParam, m_reqMethod, m_reqPicture);
			break;
		case eRequest.ReqShowDialog:
			Dialog(m_reqParam, m_reqDicParam);
			break;
		case eRequest.ReqShowPicDialog:
			DialogWithPicture(m_reqDialogTitle, m_reqParam, m_reqPicture);
			break;
		}
		clearRequest();
	}
	
	/// <summary>
	/// A result string not listed here, such as a response body, counts as Success. The raw string
	/// still goes to the callback along with the mapped value.
	/// </summary>
	private void callback (string result) {
		eMsg msg;

		switch( result ) {
		case "login_ok":
			msg = eMsg.LoginSuccess;
			if (m_reqType != eRequest.None) {
				m_reqUpdate = true;
			}
			break;
		case "login_cancel":
			msg = eMsg.LoginCancelled;
			break;
		case "login_error":
			msg = eMsg.LoginError;
			break;
		case "completed":
			msg = eMsg.Success;
			break;
		case "cancelled":
			msg = eMsg.Cancelled;
			break;
		case "error":
			msg = eMsg.Error;
			break;
		default:
			msg = eMsg.Success;
			break;
		}
		
		if (m_callback != null) {
			m_callback( msg, result );
		}
	}
	
	// リクエスト情報のクリア
	private void clearRequest() {
		m_reqType = eRequest.None;
		m_reqParam = null;
		m_reqDicParam = null;
		m_reqMethod = null;
		m_reqPicture = null;
		m_reqDialogTitle = null;
	}
	
	public static FacebookTask Create (string fbAppID) {
		if( s_m_Instance != null ) {
			return s_m_Instance;
		}
		
		// 動的にGameObjectを作成する
		GameObject go = new GameObject( kMyGameObjName );
		FacebookTask fbt = go.AddComponent<FacebookTask>();
		fbt.m_fbAppID = fbAppID;
		return fbt;
	}
	
	public void SetCallback( CallbackFacebook callback ) {
		m_callback = callback;
	}
	
	public void SetAuthorizePermission( string[] permissions ) {
		m_permissions = permissions;
	}
	
	/// <summary>
	/// Returns false and starts nothing if SetAuthorizePermission has not been called. In that case
	/// a deferred request stays stored until a later login succeeds.
	/// </summary>
	public bool Authorize() {
		if( m_permissions == null ) return false;
		StartCoroutine (m_fb.Authorize (m_permissions));
		return true;
	}

	public string GetResult() {
		return m_fb.GetResult();
	}

	// ログアウト
	public void Logout() {
		m_fb.Logout();
	}
	
	public void Request( string graphPath, Dictionary<string, string> param,  string method ) {
		Request(graphPath, param,  method, null);
	}
	
	public void Request( string graphPath, Dictionary<string, string> param, string method, byte[] picture ) {
		if (IsSessionValid()) {
			// The picture length is passed along with the bytes, and a null picture gives a size
			// of 0.
			int size = 0;
			if (picture != null) {
				size = picture.Length;
			}
				StartCoroutine(m_fb.Request(graphPath, param, method, picture, size));
		} else {
			m_reqType = eRequest.ReqAPI;
			m_reqParam = graphPath;
			m_reqDicParam = param;
			m_reqPicture = picture;
			m_reqMethod = method;
			Authorize();
		}
	}
	
	public void Dialog(string action, Dictionary<string, string> param)
	{
		if (IsSessionValid()) {
				StartCoroutine(m_fb.Dialog(action, param));

		} else {
			m_reqType = eRequest.ReqShowDialog;
			m_reqParam = action;
			m_reqDicParam = param;
			Authorize();
		}
	}
	
	public void DialogWithPicture( string title, string text, byte[] picture )
	{
		if (IsSessionValid()) {
				// picture must be non-null here, because its Length is read directly.
				StartCoroutine(m_fb.DialogWithPicture(title, text, picture, picture.Length));

		} else {
			m_reqType = eRequest.ReqShowPicDialog;
			m_reqDialogTitle = title;
			m_reqParam = text;
			m_reqPicture = picture;
			Authorize();
		}
	}

	// 認証証有効性取得
	public bool IsSessionValid() {
		return m_fb.sessionValid;
	}

	// ダイアログ表示中取得
	public bool IsDialogVisible() {
		return m_fb.dialogIsVisible;
	}
	
	// 結果通知トースト表示設定.
	public void SetResultShowToastEnable(bool enable) {
		m_fb.resultShowToastEnable = enable;
	}
}
