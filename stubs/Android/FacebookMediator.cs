// Stand-in for the Java class com.pelnotro.unity.FacebookMediator (the game's Facebook plug-in, not available here):
// prints each call and answers the result delegate (FacebookTask.callback) as a player who logs in, posts and likes would.
using System;
using System.Reflection;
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

		// me/likes (the FBResponseLikes format): the player likes the game's page.
		static string Likes()
		{
			string pageId = GamePageId();
			StringBuilder sb = new StringBuilder("{\"data\":[");
			if (!string.IsNullOrEmpty(pageId))
				sb.Append("{\"category\":\"App page\",\"name\":\"Usakore\",\"id\":\"").Append(pageId)
					.Append("\",\"created_time\":\"2013-01-01T00:00:00+0000\"}");
			sb.Append("]}");
			return sb.ToString();
		}

		// me/photos POST (the FBResponsePhoto format).
		static string Photo(int n)
		{
			return "{\"id\":\"" + (100000 + n) + "\",\"post_id\":\"1_" + (100000 + n) + "\"}";
		}

		// The page the player was sent to like: ListSNSWindowTask opens "http://www.facebook.com/" + plaza message
		// FACEBOOK_ID_1 and then looks for that id in me/likes. Java cannot see the browser, so it reads the same
		// message through the game's SystemManager.GetMessageManager(); null when that is not there.
		static string GamePageId()
		{
			Type system = GameType("SystemManager");
			Type bank = GameType("EResourceMessage");
			Type labels = GameType("plazaMessage+ELabels");
			if (system == null || bank == null || labels == null) return null;
			object manager = system.GetMethod("GetMessageManager", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
			if (manager == null) return null;
			object plaza = manager.GetType().GetMethod("GetData").Invoke(manager, new object[] { Enum.Parse(bank, "PLAZA") });
			if (plaza == null) return null;
			int label = Convert.ToInt32(Enum.Parse(labels, "FACEBOOK_ID_1"));
			return (string)plaza.GetType().GetMethod("GetString").Invoke(plaza, new object[] { label });
		}

		static Type GameType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null) return t;
			}
			return null;
		}
	}
}
