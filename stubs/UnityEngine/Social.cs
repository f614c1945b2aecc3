// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity 4 engine, not available here): the members the game's GameCenter names, bare;
// the game never creates its GameCenter, so nothing here is reached.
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
		public static ILocalUser localUser { get { return null; } }
		public static ILeaderboard CreateLeaderboard() { return null; }
		public static void ReportScore(long score, string board, Action<bool> callback) { }
		public static void ShowLeaderboardUI() { }
	}
}
