using Xunit;

// Issue: the whole game builds and starts to the title; the save is written and read back.
public class StartTests
{
	[Fact]
	public void LogoMovesToTitleWithItsTextAndMusic()
	{
		GameRun run = GameRun.Start( "wait 5\nshow\nquit\n" );
		Assert.Equal( 0, run.ExitCode );
		Assert.Contains( "label:\"Tap to start\"", run.Output );
		Assert.Contains( "sound: bgm_000", run.Output );
		Assert.DoesNotContain( "exception:", run.Output );
	}

	[Fact]
	public void PauseSavesAndTheNextRunLoadsIt()
	{
		GameRun first = GameRun.Start( "wait 5\npause\nquit\n" );
		Assert.True( first.Prefs().ContainsKey( "RacAppSD" ) );
		Assert.True( first.Prefs().ContainsKey( "RacAppSD_Hash" ) );

		GameRun second = GameRun.Start( "wait 1\nquit\n", first.DataFolder, debug: true );
		Assert.Contains( "Load Result = LOAD_SUCCESS", second.Output );
	}
}
