// Stand-in for the Java class jp.co.elnolor.usacolle.TwitterMediator (the game's Twitter plug-in, not available here):
// prints each call and answers Twitter.CallBack on "TwitterTask" as a player who logs in, tweets and follows would.
using System.Collections.Generic;
using UnityEngine;

namespace JavaSide
{
	[JavaClass("jp.co.elnolor.usacolle.TwitterMediator")]
	internal class TwitterMediator
	{
		// Twitter.ECallBackMsg, as numbers (Twitter.CallBack parses an int).
		const string kLoginSuccess = "0";		// LOGIN_SUCCESS
		const string kPostSuccess = "2";		// POST_SUCCESS
		const string kFollowSuccess = "4";		// FOLLOW_SUCCESS
		const string kExistFollowUser = "6";	// EXIST_FOLLOW_USER
		const string kNotExistFollowUser = "7";	// NOT_EXIST_FOLLOW_USER

		bool m_login;
		HashSet<long> m_followed = new HashSet<long>();

		public void TwitterInit(string consumerKey, string consumerSecret)
		{
			JavaLog.Print("twitter", "TwitterInit", consumerKey, consumerSecret);
		}

		public bool IsTwitterLogin()
		{
			JavaLog.Print("twitter", "IsTwitterLogin");
			return m_login;
		}

		// The player logs in; with showTweetDialog the tweet dialog follows and the player posts.
		public bool TwitterLogin(bool showTweetDialog, string title, string text, bool addScreenShot)
		{
			JavaLog.Print("twitter", "TwitterLogin", showTweetDialog, title, text, addScreenShot);
			Host.Post(delegate { m_login = true; });
			Answer(kLoginSuccess);
			if (showTweetDialog) Host.Post(delegate { Answer(kPostSuccess); });	// the frame after
			return true;
		}

		// The player posts the tweet.
		public bool TwitterShowTweetDialog(string title, string text, bool addScreenShot)
		{
			JavaLog.Print("twitter", "TwitterShowTweetDialog", title, text, addScreenShot);
			Answer(kPostSuccess);
			return true;
		}

		// The picture of the next tweet.
		public bool SetTweetImage(byte[] png)
		{
			JavaLog.Print("twitter", "SetTweetImage", png);
			return true;
		}

		public bool TwitterUserFollow(long userId)
		{
			JavaLog.Print("twitter", "TwitterUserFollow", userId);
			m_followed.Add(userId);
			Answer(kFollowSuccess);
			return true;
		}

		public bool RequestExistsTwitterUserFollow(long userId)
		{
			JavaLog.Print("twitter", "RequestExistsTwitterUserFollow", userId);
			Answer(m_followed.Contains(userId) ? kExistFollowUser : kNotExistFollowUser);
			return true;
		}

		// Next frame, Twitter.CallBack(code) on the object Twitter.Create makes.
		static void Answer(string code)
		{
			UnityPlayer.UnitySendMessage("TwitterTask", "CallBack", code);
		}
	}
}
