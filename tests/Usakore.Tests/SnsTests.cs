/*
 * Drives scripted game runs through the plaza photo, the coin list's posts, follows and likes, the
 * result tweet and the ad banner, then checks the printed output and the saved JSON. Each script
 * is built by joining the string constants below, and FinishedSave prepares the data folder that
 * Play or GameRun.Start launches from. The coin-list test starts a second run on the first run's
 * folder to check that state persists. The last test skips the game loop: it builds a
 * CoreGameManager over a bare SaveData and sets its timestamp directly.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

// Issue 8: the plaza's camera photo (save, post), the coin list's posts/follows/likes, the result tweet and ads,
// over the Java-side stand-ins answering as a user who accepts (the ranking is in GameTests).
// Its rule tests share the game's static state in this process: one collection runs them one at a time.
[Collection( "game in this process" )]
public class SnsTests
{
	/// <summary>
	/// Waits on the title, presses Start, then waits for the plaza, so every scenario prefixed with
	/// it begins in the plaza.
	/// </summary>
	const string kPlaza = "wait 5\nsend TitleButtonCallback Callback_Start\nwait 5\n";
	const string kPhoto = kPlaza + "send UICommonButtonCallback Callback_Camera\nwait 2\n";
	/// <summary>
	/// Reaches the coin list through the shop, its Next page and the add-coin button, waiting 3 s
	/// after each press so the transition ends before the next send.
	/// </summary>
	const string kCoinList = kPlaza + "send UICommonButtonCallback Callback_Shop\nwait 3\nsend UICommonButtonCallback Callback_Next\nwait 3\n"
		+ "send UICommonButtonCallback Callback_Gatya_AddCoin\nwait 3\n";
	/// <summary>
	/// Answers one confirmation dialog. Tests repeat it once for each dialog they expect.
	/// </summary>
	const string kYes = "send UICommonButtonCallback Callback_Yes\nwait 3\n";

	// A data folder holding a save whose tutorial is finished and stage 1-1 is playable, with these SaveData fields set.
	static string FinishedSave( params (string name, int value)[] fields )
	{
		// Marks stage 1's first level playable so the result test can enter stage 1-1. The
		// caller's fields are applied last, so they can override these.
		return GameRun.PreparedSave( data => {
			data["tutorialFinish"] = 1;
			data["aryStageData"][0]["aryLevelData"][0]["canPlay"] = 1;
			foreach ( var f in fields ) data[f.name] = f.value;
		} );
	}

	static GameRun Play( string script, params (string, int)[] fields )
	{
		return GameRun.Start( script, FinishedSave( fields ) );
	}

	// ---- jobs

	[Fact]
	public void CameraPhotoIsSavedAsPngInTheGalleryFolderOfTheLanguage()
	{
		// The third argument sets the language to Japanese, which is why the test looks in the JP
		// gallery folder.
		GameRun run = GameRun.Start( kPhoto + "send UICommonButtonCallback Callback_Save\nwait 1\nquit\n", FinishedSave(), "Japanese" );
		Assert.Contains( "sound: se_029", run.Output );
		string[] files = Directory.GetFiles( Path.Combine( run.DataFolder, "Pictures", AppDefine.kPicSaveFolderNameJP ) );
		byte[] png = File.ReadAllBytes( Assert.Single( files ) );
		Assert.Equal( new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, png[..8] );
		// PNG stores the IHDR width big-endian in bytes 16–19, after the 8-byte signature, the
		// 4-byte chunk length and the 4-byte chunk type. The height follows in bytes 20–23.
		Assert.Equal( 640, ( png[16] << 24 ) | ( png[17] << 16 ) | ( png[18] << 8 ) | png[19] );	// IHDR width
		Assert.Equal( 723, ( png[20] << 24 ) | ( png[21] << 16 ) | ( png[22] << 8 ) | png[23] );	// IHDR height
	}

	[Fact]
	public void PhotoPostedOnTwitterAndFacebookIsCountedAndSaysSent()
	{
		GameRun run = Play( kPhoto + "send UICommonButtonCallback Callback_Twitter\nwait 2\nshow\n" + kYes + kYes
			+ "send UICommonButtonCallback Callback_Facebook\nwait 2\nshow\n" + kYes + "pause\nquit\n" );
		Assert.Contains( "twitter: SetTweetImage <", run.Output );
		Assert.Matches( "twitter: TwitterLogin true Twitter .*#Usakore.*http://www.app-store.example/usakore.*http://www.google-play.example/usakore", run.Output );
		// Facebook's first post logs in first, then posts
		Assert.Matches( "facebook: authorize 0 \\[publish_actions, user_likes\\](.|\\n)*facebook: dialogWithPicture Facebook  <", run.Output );
		// Splitting at "\nBGM (" leaves the text before the first printed screen in piece 0.
		// Pieces 1 and 2 then hold the screens shown after the Twitter and Facebook posts.
		string[] shows = run.Output.Split( "\nBGM (" );
		Assert.Contains( "label:\"Posted!\"", shows[1] );
		Assert.Contains( "label:\"Posted!\"", shows[2] );
		JsonElement save = run.Save();
		Assert.Equal( 2, save.GetProperty( "postPhotNum" ).GetInt32() );
		Assert.Equal( 1, save.GetProperty( "coinNum" ).GetInt32() );	// the present of the first post
	}

	[Fact]
	public void CoinListTweetWallFollowAndLikeGiveTheirCoinsAndShowDoneNextTime()
	{
		// The like's pause and resume stand for leaving the app for the page and coming back,
		// which triggers the me/likes check.
		GameRun run = Play( kCoinList
			+ "send UICommonButtonCallback Callback_PostTweet\nwait 2\n" + kYes
			+ "send UICommonButtonCallback Callback_PostWall\nwait 2\n" + kYes
			+ "send UICommonButtonCallback Callback_FollowOfficialMW\nwait 2\n" + kYes + kYes
			+ "send UICommonButtonCallback Callback_LikeOnlineStoreMW\nwait 2\n" + kYes + "pause\nresume\nwait 2\n" + kYes + "quit\n" );
		Assert.Contains( "facebook: dialog feed [link, http://www.google-play.example/usakore", run.Output );
		Assert.Contains( "twitter: TwitterUserFollow 1000000001", run.Output );
		Assert.Contains( "open url: http://www.facebook.com/2000000000000001", run.Output );
		Assert.Contains( "facebook: request me/likes [] GET", run.Output );
		JsonElement save = run.Save();
		// The sum follows the order of the four actions: tweet 1, wall post 1, follow 3, like 3.
		Assert.Equal( 1 + 1 + 3 + 3, save.GetProperty( "coinNum" ).GetInt32() );
		// Each SNS state is a bit mask with one bit per eTarget that is done.
		Assert.Equal( 1 << (int)SNSDefine.eTarget.PostMsg | 1 << (int)SNSDefine.eTarget.OfficialMW, save.GetProperty( "twitterState" ).GetInt32() );
		Assert.Equal( 1 << (int)SNSDefine.eTarget.PostMsg | 1 << (int)SNSDefine.eTarget.OnlineStoreMW, save.GetProperty( "facebookState" ).GetInt32() );

		// Starts a new run on the same data folder, so the labels come only from what the first
		// run saved.
		GameRun next = GameRun.Start( kCoinList + "show\nquit\n", run.DataFolder );
		Assert.Contains( "label:\"X8\"", next.Output );
		// Dropping piece 0 of the split leaves one piece per occurrence, so Single means the label
		// appears exactly once.
		Assert.Single( next.Output.Split( "label:\"Followed\"" )[1..] );
		Assert.Single( next.Output.Split( "label:\"Liked\"" )[1..] );
	}

	[Fact]
	public void LikeCheckedBeforeThePageWasOpenedShowsTheErrorAndGivesNothing()
	{
		// Facebook is logged in by the wall post; back from the background in the frame the like's wait starts, before the page opens
		GameRun run = Play( kCoinList + "send UICommonButtonCallback Callback_PostWall\nwait 2\n" + kYes
			+ "send UICommonButtonCallback Callback_LikeOnlineStoreMW\nwait 2\nsend UICommonButtonCallback Callback_Yes\nwait 1.034\n"
			+ "pause\nresume\nwait 2\nshow\n" + kYes + "pause\nquit\n" );
		Assert.Contains( "label:\"Something went wrong.\\nPlease try again.\"", run.Output );
		JsonElement save = run.Save();
		// The single coin is the wall post's, and only the PostMsg bit is set: the early like
		// check paid nothing.
		Assert.Equal( 1, save.GetProperty( "coinNum" ).GetInt32() );
		Assert.Equal( 1 << (int)SNSDefine.eTarget.PostMsg, save.GetProperty( "facebookState" ).GetInt32() );
	}

	[Fact]
	public void ResultTwitterButtonTweetsTheResult()
	{
		GameRun run = Play( kPlaza + "send UICommonButtonCallback Callback_StageSelect\nwait 3\nsend UIStgSelectButtonCallback Callback_Button_0\nwait 3\n"
			+ "send UIStgSelectButtonCallback Callback_Button_0\nwait 50\nsend UICommonButtonCallback Callback_Twitter\nwait 2\nshow\nquit\n" );
		Assert.Matches( "twitter: TwitterLogin true Twitter .* stage 1-1 .*http://www.google-play.example/usakore", run.Output );
		Assert.Contains( "label:\"Posted!\"", run.Output );
	}

	[Fact]
	public void BannerIsInstalledAtStartAndShownOnTitleAndPlazaOnly()
	{
		GameRun run = Play( kPlaza + "send UICommonButtonCallback Callback_Back\nwait 5\nquit\n" );
		// Keeps only the ad log lines, in the order they were printed.
		string[] ads = Array.FindAll( run.Output.Split( '\n' ), l => l.StartsWith( "ad: " ) );
		// start; title; leaving the title; plaza; leaving the plaza; title again
		Assert.Equal( new[] { "ad: AdInstall", "ad: AdCreate", "ad: AdShow", "ad: AdHide", "ad: AdShow", "ad: AdHide", "ad: AdShow" }, ads );
	}

	// ---- rules

	[Fact]
	public void PostCountPresentsComeOneTierAtATimeAndOnlyWhenReached()
	{
		string photo = "send UICommonButtonCallback Callback_Camera\nwait 3\n";
		string close = kYes + "send UICommonButtonCallback Callback_Delete\nwait 3\n";
		// The count starts at 4 posts, which is already past the 1- and 3-post tiers. The three
		// photo rounds then show how many presents arrive.
		GameRun run = Play( kPlaza + photo + close + photo + close + photo + close + "pause\nquit\n", ( "postPhotNum", 4 ) );
		Assert.Equal( 2, run.Output.Split( "sound: se_028" ).Length - 1 );
		JsonElement save = run.Save();
		// Bits 0 and 1 (0b11) are tiers 1 and 2.
		Assert.Equal( 0b11, save.GetProperty( "aryPresentState" )[(int)EPresentCondition.PostSNS].GetInt32() );	// tiers 1 (1 post) and 2 (3 posts), not 3 (5 posts)
		Assert.Equal( 1, save.GetProperty( "coinNum" ).GetInt32() );
		Assert.Equal( 100 + 200, save.GetProperty( "money" ).GetInt32() );
	}

	[Fact]
	public void PostsOpenAgainADayAfterPostingButFollowsAndLikesStayDone()
	{
		SaveData data = new SaveData();
		// A CoreGameManager over a fresh SaveData lets the test write the post timestamp itself
		// instead of waiting.
		CoreGameManager core = new CoreGameManager( new TemplateSaveData { Data = data } );
		core.SetSNS_Finish( SNSDefine.eSNS.Twitter, SNSDefine.eTarget.PostMsg, true );
		core.SetSNS_Finish( SNSDefine.eSNS.Facebook, SNSDefine.eTarget.PostMsg, true );
		core.SetSNS_Finish( SNSDefine.eSNS.Twitter, SNSDefine.eTarget.YuruAnimal, true );
		core.DateTimeUnlockCheck();
		Assert.True( core.IsSNS_Finish( SNSDefine.eSNS.Twitter, SNSDefine.eTarget.PostMsg ) );	// posted just now

		// Moving the SNSPost stamp back 1.5 days makes the next check see more than a day passed.
		// The posts on both services reopen while the YuruAnimal follow stays done.
		data.aryTimeStamp[(int)DateTimeDefine.eType.SNSPost] = DateTimeDefine.Convert( DateTime.UtcNow.AddDays( -1.5 ) );
		core.DateTimeUnlockCheck();
		Assert.False( core.IsSNS_Finish( SNSDefine.eSNS.Twitter, SNSDefine.eTarget.PostMsg ) );
		Assert.False( core.IsSNS_Finish( SNSDefine.eSNS.Facebook, SNSDefine.eTarget.PostMsg ) );
		Assert.True( core.IsSNS_Finish( SNSDefine.eSNS.Twitter, SNSDefine.eTarget.YuruAnimal ) );
	}
}
