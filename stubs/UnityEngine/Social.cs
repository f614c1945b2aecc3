// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity 4 engine, not available here): no game service; the user never signs in and every request answers false on the next frame.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public string userName { get { return ""; } }
			public string id { get { return ""; } }
			public bool authenticated { get { return false; } }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback) { Answer(callback); }
		}

		sealed class Leaderboard : ILeaderboard
		{
			public string id { get; set; }
			public IScore[] scores { get { return new IScore[0]; } }
			public void LoadScores(Action<bool> callback) { Answer(callback); }
		}

		static readonly LocalUser s_user = new LocalUser();

		static void Answer(Action<bool> callback)
		{
			if (callback != null) Host.Post(() => callback(false));
		}

		public static ILocalUser localUser { get { return s_user; } }
		public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Answer(callback); }
		public static void ShowLeaderboardUI() { Engine.Print("social: leaderboard"); }
	}
}
