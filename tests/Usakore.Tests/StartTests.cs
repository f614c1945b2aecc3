using System.IO;
using System.Text.Json.Nodes;
using Xunit;

// Issue: the whole game builds and starts (the logo and the title: TitleTests); the save is written and read back.
public class StartTests
{
	[Fact]
	public void PauseSavesAndTheNextRunLoadsIt()
	{
		GameRun first = GameRun.Start( "wait 5\npause\nquit\n" );
		// A pause writes the save and its hash under these PlayerPrefs keys.
		Assert.True( first.Prefs().ContainsKey( "RacAppSD" ) );
		Assert.True( first.Prefs().ContainsKey( "RacAppSD_Hash" ) );

		// debug makes the run print its load result.
		GameRun second = GameRun.Start( "wait 1\nquit\n", first.DataFolder, debug: true );
		Assert.Contains( "Load Result = LOAD_SUCCESS", second.Output );
	}

	// A save that can't be read (cut short, or without its Data) is reported, and the game starts as new: sound on, 100 money.
	[Theory]
	[InlineData( "{\"BGMVolume\":255,\"Data\":{\"money\":" )]
	[InlineData( "{\"BGMVolume\":255,\"SEVolume\":255}" )]
	public void AnUnreadableSaveStartsANewGame( string save )
	{
		string folder = Directory.CreateTempSubdirectory( "usakore" ).FullName;
		// Only the save is written, with no hash key.
		File.WriteAllText( Path.Combine( folder, "PlayerPrefs.json" ), new JsonObject { ["RacAppSD"] = save }.ToJsonString() );
		GameRun run = GameRun.Start( "wait 5\npause\nquit\n", folder, debug: true );
		Assert.Contains( "Load Result = ERROR_UNKNOWN", run.Output );
		// Sound on at volume 1 and 100 money are a new game's defaults, not the unread save's
		// BGMVolume 255.
		Assert.Contains( "sound: bgm_000 1\n", run.Output );
		Assert.Equal( 100, run.Save().GetProperty( "money" ).GetInt32() );
	}
}
