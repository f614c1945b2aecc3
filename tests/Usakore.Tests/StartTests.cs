using Xunit;

// Issue: the whole game builds and starts (the logo and the title: TitleTests); the save is written and read back.
public class StartTests
{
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
