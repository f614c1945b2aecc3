// Stand-in for UnityEngine.Application, Screen, Time, Debug and Handheld (Unity 4 engine, not available here): an Android phone of 640x960 at a fixed 30 frames a second.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// USAKORE_LANGUAGE (Japanese or English; English by default).
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage l;
				string s = Environment.GetEnvironmentVariable("USAKORE_LANGUAGE");
				if (!string.IsNullOrEmpty(s) && Enum.TryParse(s.Trim(), true, out l)) return l;
				return SystemLanguage.English;
			}
		}

		// USAKORE_DATA, or `userdata` in the current folder; made when missing.
		public static string persistentDataPath
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("USAKORE_DATA");
				string p = Path.GetFullPath(string.IsNullOrEmpty(s) ? "userdata" : s);
				Directory.CreateDirectory(p);
				return p;
			}
		}

		static int s_targetFrameRate = -1;
		public static int targetFrameRate { get { return s_targetFrameRate; } set { s_targetFrameRate = value; } }

		// The URLs opened so far, in order (the browser's history, read by the Java side's stand-ins).
		internal static readonly List<string> OpenedURLs = new List<string>();

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Engine.Print("open url: " + url);
		}

		// The run ends after the current frame.
		public static void Quit() { Engine.QuitRequested = true; }

		// ---- scenes: loaded at the end of the frame
		public static bool isLoadingLevel { get { return Engine.LoadingLevel; } }
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.QueueLoad(levelName, true); }

		// ---- permissions: granted on the next frame
		static AsyncOperation s_auth;
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
		{
			s_auth = new AsyncOperation(Engine.Frame + 1);
			return s_auth;
		}
		public static bool HasUserAuthorization(UserAuthorization mode) { return s_auth != null && s_auth.isDone; }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	// Game time: 1/30 s a frame; the real-time clock follows the frames so every run is the same.
	public static class Time
	{
		internal const float Step = 1f / 30f;
		internal static double FrameTime(int frame) { return frame / 30.0; }

		public static float deltaTime { get { return Step; } }
		public static float realtimeSinceStartup { get { return (float)FrameTime(Engine.Frame); } }
	}

	public static class Debug
	{
		// USAKORE_DEBUG=1.
		public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("USAKORE_DEBUG") == "1"; } }

		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
	}

	public static class Handheld
	{
		public static void Vibrate() { Engine.Print("vibrate"); }
	}
}
