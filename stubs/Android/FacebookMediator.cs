// Stand-in for the Java class com.pelnotro.unity.FacebookMediator (the game's Facebook plug-in, not available here):
// prints each call and answers the result delegate (FacebookTask.callback) as a player who logs in, posts and likes would.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace JavaSide
{
	[JavaClass("com.pelnotro.unity.FacebookMediator")]
	internal class FacebookMediator
	{
		string m_resultObject;
		string m_resultMethod;
		string m_result = "";		// getResult(): the last answer ("login_ok", "completed" or a Graph reply's JSON)
		bool m_completed;			// isCompleted(): the last authorize has answered
		bool m_sessionValid;
		bool m_dialogVisible;
		string m_accessToken = "";
		long m_accessExpires;
		int m_photoCount;

		public void initialize(string appId)
		{
			JavaLog.Print("facebook", "initialize", appId);
		}

		public void setResultDelegate(string gameObject, string method)
		{
			JavaLog.Print("facebook", "setResultDelegate", gameObject, method);
			m_resultObject = gameObject;
			m_resultMethod = method;
		}

		// The player logs in: the session is valid and "login_ok" is answered.
		public void authorize(int behavior, string[] permissions)
		{
			JavaLog.Print("facebook", "authorize", behavior, permissions);
			m_completed = false;
			m_result = "";
			Answer("login_ok", delegate
			{
				m_sessionValid = true;
				m_accessToken = "stand-in-access-token";
				m_completed = true;
			});
		}

		public string getResult()
		{
			JavaLog.Print("facebook", "getResult");
			return m_result;
		}

		public void logout()
		{
			JavaLog.Print("facebook", "logout");
			m_sessionValid = false;
			m_accessToken = "";
		}

		// Graph API: getResult() holds the reply, "completed" is answered.
		public void request(string graphPath, string[] parameters, string method)
		{
			JavaLog.Print("facebook", "request", graphPath, parameters, method);
			Reply(graphPath);
		}

		public void request(string graphPath, string[] parameters, string method, byte[] picture)
		{
			JavaLog.Print("facebook", "request", graphPath, parameters, method, picture);
			Reply(graphPath);
		}

		// The player posts what the dialog shows.
		public void dialog(string action, string[] parameters)
		{
			JavaLog.Print("facebook", "dialog", action, parameters);
			ShowDialog();
		}

		public void dialogWithPicture(string title, string text, byte[] picture)
		{
			JavaLog.Print("facebook", "dialogWithPicture", title, text, picture);
			ShowDialog();
		}

		public bool isSessionValid()
		{
			JavaLog.Print("facebook", "isSessionValid");
			return m_sessionValid;
		}

		public bool dialogIsVisible()
		{
			JavaLog.Print("facebook", "dialogIsVisible");
			return m_dialogVisible;
		}

		public string getAccessToken()
		{
			JavaLog.Print("facebook", "getAccessToken");
			return m_accessToken;
		}

		public void setAccessToken(string token)
		{
			JavaLog.Print("facebook", "setAccessToken", token);
			m_accessToken = token;
		}

		public long getAccessExpires()
		{
			JavaLog.Print("facebook", "getAccessExpires");
			return m_accessExpires;
		}

		public void setAccessExpires(long expires)
		{
			JavaLog.Print("facebook", "setAccessExpires", expires);
			m_accessExpires = expires;
		}

		public bool isCompleted()
		{
			JavaLog.Print("facebook", "isCompleted");
			return m_completed;
		}

		public void SetResultShowToastEnable(bool enable)
		{
			JavaLog.Print("facebook", "SetResultShowToastEnable", enable);
		}

		void ShowDialog()
		{
			m_result = "";
			m_dialogVisible = true;
			Answer("completed", delegate { m_dialogVisible = false; });
		}

		void Reply(string graphPath)
		{
			m_result = "";
			string json;
			if (graphPath == "me/likes") json = Likes();
			else if (graphPath == "me/photos") { m_photoCount++; json = Photo(m_photoCount); }
			else json = "{}";
			Answer("completed", delegate { m_result = json; });
		}

		// Next frame: the state change, then the message to the result delegate; getResult() then gives the message
		// (or the Graph reply the state change set).
		void Answer(string message, Action change)
		{
			Host.Post(delegate
			{
				m_result = message;
				change();
			});
			UnityPlayer.UnitySendMessage(m_resultObject, m_resultMethod, message);
		}

		// me/likes (the FBResponseLikes format): the player likes each page they were sent to in the browser
		// (the facebook.com URLs the game opened).
		static string Likes()
		{
			StringBuilder sb = new StringBuilder("{\"data\":[");
			HashSet<string> liked = new HashSet<string>();
			foreach (string url in Application.OpenedURLs)
			{
				string pageId = FacebookPage(url);
				if (pageId == null || !liked.Add(pageId)) continue;
				if (liked.Count > 1) sb.Append(',');
				sb.Append("{\"id\":\"").Append(pageId).Append("\"}");
			}
			sb.Append("]}");
			return sb.ToString();
		}

		// me/photos POST (the FBResponsePhoto format).
		static string Photo(int n)
		{
			return "{\"id\":\"" + (100000 + n) + "\",\"post_id\":\"1_" + (100000 + n) + "\"}";
		}

		// "http://www.facebook.com/<page>" -> "<page>"; null for any other URL.
		static string FacebookPage(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.Host.EndsWith("facebook.com")) return null;
			string page = uri.AbsolutePath.Trim('/');
			return page.Length > 0 ? page : null;
		}
	}
}
