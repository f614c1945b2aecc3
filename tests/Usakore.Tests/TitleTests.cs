using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Issue 3: the title screen (logo, start, staff roll, website buttons, sound on/off, quit).
public class TitleTests
{
	const string Title = "wait 5\n";	// logo, then the title in its Main phase
	const string SoundButton = "UI common/10_camera/Anchor/Panel/button_title/sound";

	static bool HasRoot( string output, string name )
	{
		// Only a line that starts with the name and " (" counts, so a child path or a label
		// holding the name doesn't.
		return Regex.IsMatch( output, "(?m)^" + Regex.Escape( name ) + " \\(" );
	}

	// the part of the output after the first line holding `marker`
	static string After( string output, string marker )
	{
		int i = output.IndexOf( marker );
		// Fails naming the missing marker.
		Assert.True( i >= 0, marker );
		return output.Substring( i + marker.Length );
	}

	// ---- jobs

	[Fact]
	public void LogoMovesToTitleAfterItsTimeOrAtOnceOnATap()
	{
		// at 1.2 s the maker's logo, at 3.2 s the title
		GameRun wait = GameRun.Start( "wait 1.2\nshow\nwait 2\nshow\nquit\n" );
		// RightToLeft finds the last logo dump, which must still come before the first title dump.
		Match logo = Regex.Match( wait.Output, "(?m)^logo_teldanor \\(", RegexOptions.RightToLeft );
		Match title = Regex.Match( wait.Output, "(?m)^title \\(" );
		Assert.True( logo.Success && title.Success && logo.Index < title.Index );
		Assert.Contains( "label:\"Tap to start\"", wait.Output.Substring( title.Index ) );
		Assert.Contains( "sound: bgm_000", wait.Output );
		Assert.DoesNotContain( "exception:", wait.Output );

		// A tap at 0.5 s skips the logo, and 0.7 s later the title is up.
		GameRun tap = GameRun.Start( "wait 0.5\ntouch 320 480\nrelease\nwait 0.7\nshow\nquit\n" );
		Assert.True( HasRoot( tap.Output, "title" ) );
		Assert.False( HasRoot( tap.Output, "logo" ) );
	}

	[Fact]
	public void StartPlaysTheDecisionSoundFadesOutAndOpensThePlaza()
	{
		GameRun run = GameRun.Start( Title + "send TitleButtonCallback Callback_Start\nwait 3\nshow\nquit\n" );
		// Only the output after the title's banner was shown.
		string after = After( run.Output, "ad: AdShow" );
		// The decision sound at volume 1 comes right before the banner is hidden on leaving the
		// title.
		Assert.Contains( "sound: se_001 1\nad: AdHide", after );
		Assert.True( HasRoot( after, "plaza" ) );
		Assert.False( HasRoot( after, "title" ) );
		Assert.DoesNotContain( "label:\"Official site\"", after );
		Assert.DoesNotContain( "exception:", run.Output );
	}

	[Fact]
	public void StaffRollOpensOverHalfFadeScrollsByDragAndClosesByButtonOrBackKey()
	{
		const string staff = "UI title/16_camera/Anchor/Panel/staff";
		GameRun run = GameRun.Start( Title
			+ "send UICommonButtonCallback Callback_Staff\nwait 0.5\nshow\n"
			+ "touch 320 300\ndrag 320 400\ndrag 320 500\nrelease\nshow " + staff + "/scllor_panel\n"
			+ "send TitleButtonCallback Callback_Close\nwait 0.5\nshow\n"
			+ "send UICommonButtonCallback Callback_Staff\nwait 0.5\nkey Escape\nwait 0.5\nshow " + staff + "\nshow UI common\nquit\n" );
		string[] shows = run.Output.Split( "gui:" );
		// open: the window with its close label over the half fade, the title's buttons hidden
		Assert.True( HasRoot( shows[0], "UI_halfFade(2D)" ) );
		Assert.Contains( "label:\"Close\"", shows[0] );
		Assert.DoesNotContain( "label:\"Tap to start\"", shows[0] );
		// a 200 pixel drag up moves the scroll bar by 200 / 960
		Assert.Contains( "scllor_panel (0, 0, 0) scroll:0.208", shows[1] );
		// closed: fade gone, title usable
		Assert.False( HasRoot( shows[2], "UI_halfFade(2D)" ) );
		Assert.DoesNotContain( "label:\"Close\"", shows[2] );
		Assert.Contains( "label:\"Tap to start\"", shows[2] );
		// the back key closes it too (and does not quit)
		Assert.Contains( "no active object: " + staff, shows[3] );
		Assert.Contains( "label:\"Staff\"", shows[4] );
		// The exit code comes from the script's final quit.
		Assert.Equal( 0, run.ExitCode );
	}

	[Fact]
	public void WebsiteButtonsOpenTheOfficialSiteAndTheOnlineStore()
	{
		GameRun run = GameRun.Start( Title + "send UICommonButtonCallback Callback_HP\nsend UICommonButtonCallback Callback_OnlineStore\nquit\n" );
		// Each button plays its decision sound, then opens its URL, in this order.
		Assert.Contains( "sound: se_001 1\nopen url: " + AppDefine.kOfficialSiteURL + "\nsound: se_001 1\nopen url: " + AppDefine.kOnlineStoreURL + "\n", run.Output );
	}

	[Fact]
	public void SoundButtonSwitchesVolumesBothWaysAndTheNextRunKeepsThem()
	{
		// Three presses: off, on, off again.
		GameRun run = GameRun.Start( Title
			+ "send UICommonButtonCallback Callback_Sound\nshow " + SoundButton + "\n"
			+ "send UICommonButtonCallback Callback_Sound\nshow " + SoundButton + "\n"
			+ "send UICommonButtonCallback Callback_Sound\npause\nquit\n" );
		string[] shows = run.Output.Split( "gui:" );
		Assert.Contains( "sprite:button_sound_off", shows[0] );
		Assert.Contains( "sound: se_001 0", shows[1] );	// the decision sound of the button that turns it on again
		Assert.Contains( "sprite:button_sound_on", shows[1] );
		JsonElement save = JsonDocument.Parse( run.Prefs()["RacAppSD"] ).RootElement;
		// Both saved volumes are 0 after the last press.
		Assert.Equal( 0, save.GetProperty( "BGMVolume" ).GetInt32() );
		Assert.Equal( 0, save.GetProperty( "SEVolume" ).GetInt32() );

		GameRun next = GameRun.Start( Title + "show " + SoundButton + "\nquit\n", run.DataFolder );
		// The next run starts the title music at volume 0 and shows the off sprite.
		Assert.Contains( "sound: bgm_000 0\n", next.Output );
		Assert.Contains( "sprite:button_sound_off", next.Output );
	}

	[Fact]
	public void BackKeyOnTheTitleSavesAndQuits()
	{
		GameRun run = GameRun.Start( Title + "key Escape\nshow\n" );
		Assert.Equal( 0, run.ExitCode );
		Assert.DoesNotContain( "UI title", run.Output );	// nothing ran after the quit
		Assert.True( run.Prefs().ContainsKey( "RacAppSD" ) );
		Assert.True( run.Prefs().ContainsKey( "RacAppSD_Hash" ) );
	}

	// ---- rules

	// The hash is the SHA256 of the save's JSON; a save whose hash doesn't match is reported but still used.
	[Fact]
	public void SaveHashMatchesItsJsonAndAMismatchOnlyLogs()
	{
		GameRun first = GameRun.Start( Title + "pause\nquit\n" );
		string json = first.Prefs()["RacAppSD"];
		// SHA256 over the UTF-8 bytes of the stored JSON, written as lowercase hex.
		byte[] hash = SHA256.HashData( Encoding.UTF8.GetBytes( json ) );
		Assert.Equal( System.Convert.ToHexString( hash ).ToLowerInvariant(), first.Prefs()["RacAppSD_Hash"] );

		JsonNode save = JsonNode.Parse( json );
		// The JSON is changed and the old hash kept, so the two no longer match.
		save["BGMVolume"] = 0;
		WritePrefs( first.DataFolder, save.ToJsonString(), first.Prefs()["RacAppSD_Hash"] );
		GameRun second = GameRun.Start( "wait 5\nquit\n", first.DataFolder, debug: true );
		Assert.Contains( "Load Result = ERROR_HASH", second.Output );
		// Volume 0 from the edited save was used despite the mismatch.
		Assert.Contains( "sound: bgm_000 0\n", second.Output );
	}

	static void WritePrefs( string folder, string save, string hash )
	{
		var prefs = new JsonObject { ["RacAppSD"] = save, ["RacAppSD_Hash"] = hash };
		File.WriteAllText( Path.Combine( folder, "PlayerPrefs.json" ), prefs.ToJsonString() );
	}
}
