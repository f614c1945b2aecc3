using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using System.Text.RegularExpressions;
using Xunit;

// Issue 10: the developers' scene (Test) and debug tools (save delete, FPS text).
public class DevTests
{
	// ---- jobs

	[Fact]
	public void TestSceneTogglesWebViewAndSavesTheMaskedCameraFrameForTheNextStart()
	{
		// Two ClickButton presses show the web view and then hide it. The camera is then started
		// before the save button is pressed.
		GameRun run = GameRun.Start( "wait 2\nsend test ClickButton\nsend test ClickButton\n"
			+ "send test ClickButtonCam\nwait 1\nsend test ClickButtonSave\nwait 1\nquit\n", debug: true, scene: "test" );
		Assert.Contains( "WebView Show\nwebview: \n", run.Output );	// m_url is the Inspector's: empty in code
		Assert.Contains( "WebView Hide\nwebview: hidden\n", run.Output );
		Assert.Contains( "LabelTex Width = 1\n LabelTex Height = 1\nFind Cam Devices\n", run.Output );
		Assert.Contains( "WebCamTex Width = 1", run.Output );	// the camera plays
		Assert.Contains( "Save Finish", run.Output );
		Assert.DoesNotContain( "exception:", run.Output );

		// the frame (black here) where the mask is black, clear elsewhere
		Texture2D saved = Png( Path.Combine( run.DataFolder, "SaveHuku.png" ) );
		// The mask is read from the copy next to the test binaries. The loop below pairs its
		// pixels with the saved file's by index, so both must have the same size.
		Texture2D mask = Png( Path.Combine( System.AppContext.BaseDirectory, "Resources", "Test", "huku_mask.png" ) );
		Assert.Equal( 256, saved.width );
		Color[] s = saved.GetPixels(), m = mask.GetPixels();
		int body = 0;
		for ( int i = 0; i < s.Length; i++ )
		{
			bool inMask = m[i] == Color.black;
			if ( inMask ) body++;
			Assert.Equal( inMask ? Color.black : Color.clear, s[i] );
		}
		// This guards against a mask with no black pixels, which would let an all-clear saved
		// image pass the loop.
		Assert.True( body > 0 );

		// The second run reuses the first run's data folder, so it finds SaveHuku.png there.
		GameRun next = GameRun.Start( "wait 2\nquit\n", run.DataFolder, scene: "test" );
		Assert.Contains( "Load Success !", next.Output );
	}

	[Fact]
	public void SaveDalButtonStartsAFreshSaveOnlyInADebugBuild()
	{
		// the button's rect is (0, 480, 100, 100) in GUI space (y down): a touch at (50, 960 - 530)
		const string press = "wait 5\ntouch 50 430\nrelease\npause\nquit\n";

		GameRun debug = GameRun.Start( press, RichSave(), debug: true );
		Assert.Contains( "Save Delete !! \nSave Delete !! \n", debug.Output );
		// Money falls back to the fresh save's 100.
		Assert.Equal( 100, debug.Save().GetProperty( "money" ).GetInt32() );

		GameRun release = GameRun.Start( press, RichSave() );
		Assert.Contains( "Save Delete !! \nCan't Save Delete !! \n", release.Output );
		// The release build keeps the prepared 12345.
		Assert.Equal( 12345, release.Save().GetProperty( "money" ).GetInt32() );
	}

	[Fact]
	public void DebugBuildDrawsTheFpsTextEveryFrameAcrossScenes()
	{
		GameRun debug = GameRun.Start( "wait 5\nshow\nsend TitleButtonCallback Callback_Start\nwait 3\nshow\nquit\n", debug: true );
		// Each show prints the drawn GUI once, so exactly two FPS lines appear; the value may be
		// 30 or 31.
		Assert.Equal( 2, Regex.Matches( debug.Output, "(?m)^gui: FPS: 3[01]$" ).Count );	// the title, then the plaza

		GameRun release = GameRun.Start( "wait 5\nshow\nquit\n" );
		Assert.DoesNotContain( "FPS", release.Output );
	}

	// ---- helpers

	static Texture2D Png( string path )
	{
		// The 2 x 2 start size is replaced by the PNG's own on load; the width check on the saved
		// file depends on that.
		Texture2D t = new Texture2D( 2, 2 );
		Assert.True( t.LoadImage( File.ReadAllBytes( path ) ) );
		return t;
	}

	// a data folder holding a save with 12345 money (hash dropped: a mismatch only logs)
	static string RichSave()
	{
		return GameRun.PreparedSave( data => data["money"] = 12345 );
	}
}
