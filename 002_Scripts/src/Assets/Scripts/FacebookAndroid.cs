/*
 * Wraps Facebook login, Graph API requests and dialogs behind a base Facebook class whose members
 * do nothing. FacebookAndroid overrides them to forward each call to a Java mediator object
 * through AndroidJavaObject. GetFacebook lazily creates the one shared instance. Initialize has to
 * run before the other FacebookAndroid members, since they all call the mediator it creates.
 * Authorize, Dialog and DialogWithPicture start a native call and then yield until the mediator
 * reports completion or a result, which GetResult returns. The FBResponse classes only hold public
 * fields and have no behaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FBResponsePhoto : object {
	public string id;
	public string post_id;
}

public class FBResponseLikes : object {
	public FBResponseLike[] data;
	public FBResponsePaging paging;
}

public class FBResponseLike : object {
	public string category;
	public string name;
	public string id;
	public string created_time;
}

public class FBResponsePaging:object {
	public string next;
}

/// <summary>
/// Base members return neutral values: false, zero, an empty string or null. The coroutines end at
/// once, so callers holding a plain Facebook get no native activity.
/// </summary>
public class Facebook
{
	// facebookインスタンス
	private static Facebook _instance = null;

	// インスタンス取得
	public static Facebook GetFacebook()
	{
		// The instance is always the Android subclass. It stays shared until DeleteFacebook
		// disposes and clears it, and after that the next call builds a fresh one.
		if (_instance == null)
		{
			_instance = new FacebookAndroid();
		}
		return _instance;
	}

	// インスタンス消去
	public static void DeleteFacebook()
	{
		if (_instance != null)
		{
			_instance.Dispose();
			_instance = null;
		}
	}

	// 初期化
	public virtual void Initialize(string appId)
	{
	}

	// 破棄
	public virtual void Dispose()
	{
	}

	// 結果通知デリゲートセット
	public virtual void SetResultDelegate(string callbackObject, string callbackMethod)
	{
	}

	// 認証
	public virtual IEnumerator Authorize(string[] permissions)
	{
		yield break;
	}

	// 結果取得
	public virtual string GetResult()
	{
		return null;
	}

	// ログアウト
	public virtual void Logout()
	{
	}

	// Graph API リクエスト
	public virtual IEnumerator Request(string graphPath, Dictionary<string, string> param, string method, byte[] picture, int pictureSize)
	{
		yield break;
	}

	// ダイアログ API
	public virtual IEnumerator Dialog(string action, Dictionary<string, string> param)
	{
		yield break;
	}

	// ダイアログ API
	public virtual IEnumerator DialogWithPicture(string title, string text, byte[] picture, int pictureSize)
	{
		yield break;
	}

	// 認証トークン有効性取得
	public virtual bool sessionValid
	{
		get
		{
			return false;
		}
	}

	// ダイアログ表示中取得
	public virtual bool dialogIsVisible
	{
		get
		{
			return false;
		}
	}

	// アクセストークン取得
	public virtual string accessToken
	{
		get
		{
			return string.Empty;
		}

		set
		{
		}
	}

	// アクセストークン有効期限取得
	public virtual long accessExpires
	{
		get
		{
			return 0;
		}

		set
		{
		}
	}

	// 結果通知トースト表示設定
	public virtual bool resultShowToastEnable
	{
		set
		{
		}
	}
}

public class FacebookAndroid : Facebook
{
	// Facebookクラス移譲オブジェクト
	AndroidJavaObject _objFacebook;

	// 初期化
	public override void Initialize(string appId)
	{
		// A repeated Initialize keeps the existing mediator and ignores the new appId.
		if (_objFacebook == null)
		{
			_objFacebook = new AndroidJavaObject("com.pelnotro.unity.FacebookMediator");
			_objFacebook.Call("initialize", appId);
		}
	}

	// 破棄
	public override void Dispose()
	{
		_objFacebook.Dispose();
	}

	// 結果通知デリゲートセット
	public override void SetResultDelegate(string callbackObject, string callbackMethod)
	{
		_objFacebook.Call("setResultDelegate", callbackObject, callbackMethod);
	}

	// 認証
	public override IEnumerator Authorize(string[] permissions)
	{
		// Passes 0 as the session behaviour and then yields until the mediator's isCompleted turns
		// true. A login that never completes keeps the coroutine waiting.
		_objFacebook.Call("authorize", 0/*kOpenSessionBehaviorAuto*/, permissions);
		while (!completed)
		{
			yield return null;
		}
	}

	// 結果取得
	public override string GetResult()
	{
		return _objFacebook.Call<string>("getResult");
	}

	// ログアウト
	public override void Logout()
	{
		_objFacebook.Call("logout");
	}

	// Graph API リクエスト
	public override IEnumerator Request(string graphPath, Dictionary<string, string> param, string method, byte[] picture, int dummy)
	{
		// The parameters are flattened into alternating key and value strings so that they cross
		// to Java as one string array.
		string[] strParams = StringArrayFromDictionary(param);
		// A null picture selects the three-argument call. The size argument is never used. The
		// request is fired and the coroutine ends without waiting for a result.
		if (picture == null)
		{
			// グラフAPI
			_objFacebook.Call("request", graphPath, strParams, method);
		}
		else
		{
			// グラフAPI + 写真
			_objFacebook.Call("request", graphPath, strParams, method, picture);
		}
		yield break;
	}

	// ダイアログ API
	public override IEnumerator Dialog(string action, Dictionary<string, string> param)
	{
		string[] strParams = StringArrayFromDictionary(param);

		_objFacebook.Call("dialog", action, strParams);

		// Yields once per pass until GetResult returns a non-empty string. If a result is already
		// non-empty when the loop starts, the coroutine ends without waiting.
		while( string.IsNullOrEmpty(GetResult()) )
		{
			yield return null;
		}
	}

	// ダイアログ API
	public override IEnumerator DialogWithPicture(string title, string text, byte[] picture, int dummy)
	{
		_objFacebook.Call("dialogWithPicture", title, text, picture);

		// Same wait as Dialog: the coroutine finishes once the mediator reports any non-empty
		// result.
		while( string.IsNullOrEmpty(GetResult()) )
		{
			yield return null;
		}
	}

	// 認証トークン有効性取得
	public override bool sessionValid
	{
		get
		{
			return _objFacebook.Call<bool>("isSessionValid");
		}
	}

	// ダイアログ表示中取得
	public override bool dialogIsVisible
	{
		get
		{
			return _objFacebook.Call<bool>("dialogIsVisible");
		}
	}

	// アクセストークン取得
	public override string accessToken
	{
		get
		{
			return _objFacebook.Call<string>("getAccessToken");
		}

		set
		{
			_objFacebook.Call("setAccessToken", value);
		}
	}

	// アクセストークン有効期限取得
	public override long accessExpires
	{
		get
		{
			return _objFacebook.Call<long>("getAccessExpires");
		}

		set
		{
			_objFacebook.Call("setAccessExpires", value);
		}
	}

	// 認証完了取得
	public bool completed
	{
		get
		{
			return _objFacebook.Call<bool>("isCompleted");
		}
	}

	// 結果通知トースト表示設定
	public override bool resultShowToastEnable
	{
		set
		{
			_objFacebook.Call("SetResultShowToastEnable", value);
		}
	}

	/// <summary>
	/// For example, {"message": "hi", "link": "x"} becomes message, hi, link, x, in the
	/// dictionary's enumeration order. A null dictionary gives an empty array, not null.
	/// </summary>
	public static string[] StringArrayFromDictionary(Dictionary<string, string> dict)
	{
		if (dict == null)
		{
			return new string[0];
		}

		string[] strs = new string[dict.Count * 2];
		int index = 0;
		foreach (KeyValuePair<string, string> kvp in dict)
		{
			strs[index++] = kvp.Key;
			strs[index++] = kvp.Value;
		}
		return strs;
	}	
}
