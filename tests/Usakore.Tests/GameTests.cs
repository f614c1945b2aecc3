using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Issue: stage select and the main game (a round, stripping, bubbles, round end, pause, result, ranking).
// Every run starts from the logo with a save whose tutorial is finished.
public class GameTests
{
	const string kPos = "UI select/07_camera/Anchor/Panel/button/scllor_panel/pos";
	const string kUsa = "UI common/02_camera/Anchor/Panel/scroll_obj";
	const string kTime = "UI maingame/07_camera/Anchor/Panel/time";
	const string kScore = "UI maingame/07_camera/Anchor/Panel/usadoru/txt_num";
	const string kResult = "UI maingame/08_camera/Anchor/Panel/result";

	// a data folder holding a save: tutorial finished, the given (stage, level, best score, best rank) unlocked
	static string save( int money, params (int t, int l, int score, int rank)[] levels )
	{
		return GameRun.PreparedSave( data => {
			data["tutorialFinish"] = 1;
			data["money"] = money;
			foreach ( var lv in levels ) {
				JsonNode d = data["aryStageData"][lv.t]["aryLevelData"][lv.l];
				d["canPlay"] = 1;
				d["score"] = lv.score;
				d["rank"] = lv.rank;
			}
		} );
	}

	/// <summary>
	/// Unlocks 1-1, 1-2 and 2-1 with 100 money. Rank 3 shows as "-" and rank 2 as B.
	/// </summary>
	static string saveStd() { return save( 100, (0, 0, 0, 3), (0, 1, 0, 3), (1, 0, 0, 3) ); }

	const string kToSelect = "wait 5\nsend TitleButtonCallback Callback_Start\nwait 5\nsend UICommonButtonCallback Callback_StageSelect\nwait 4\n";

	// from the logo into a round of stage panel t, level panel l
	static string toRound( int t, int l )
	{
		// Two taps, stage panel then level panel, with 6 s between them for the level panels to
		// come in.
		return kToSelect + "send UIStgSelectButtonCallback Callback_Button_" + t + "\nwait 6\nsend UIStgSelectButtonCallback Callback_Button_" + l + "\n";
	}

	static GameRun play( string script, string folder, bool debug = false )
	{
		// quit and then the end of input close the run, and ended() checks that it left with code
		// 0.
		return ended( GameRun.Start( script + "quit\n", folder, debug: debug ) );
	}

	// a run that ended well: exit code 0, no exception printed
	static GameRun ended( GameRun run )
	{
		Assert.Equal( 0, run.ExitCode );
		Assert.DoesNotContain( "exception:", run.Output );
		return run;
	}

	// the pause menu's Retry: the round starts again (its rabbits come 3 s after)
	const string kRetry = "key Escape\nwait 1\nsend UICommonButtonCallback Callback_Retry\n";

	// 1-1 opens with a lone rabbit facing right or, half the time (drawn at random), a pair: Usa_0 facing right, Usa_1 facing left
	// 0.5 or 1 s after, the next ones 3 s after that. Goes into 1-1 and retries it until it opens with a pair; answers the rabbits 2 s in.
	static string pair( GameRun run )
	{
		string u = run.Send( toRound( 0, 0 ) + "wait 6.5\nshow " + kUsa + "\n" );
		// At most 30 retries. Each round opens with a pair half the time, so missing on all 30 has
		// a chance of 1 in 2^30.
		for ( int i = 0; i < 30 && !u.Contains( "  Usa_1 (" ); i++ ) u = run.Send( kRetry + "wait 5\nshow " + kUsa + "\n" );
		// This is the rabbits block of the last show, and it holds the pair unless every retry
		// missed.
		return GameRun.Blocks( u, "scroll_obj" )[0];
	}

	static int timer( string block )
	{
		// There are two digit sprites: num_0 is the ones and num_1 the tens. For example,
		// temi_num_2 on num_1 and temi_num_5 on num_0 give 25.
		int ones = int.Parse( Regex.Match( block, @"num_0 .*temi_num_(\d+)" ).Groups[1].Value );
		int tens = int.Parse( Regex.Match( block, @"num_1 .*temi_num_(\d+)" ).Groups[1].Value );
		return tens * 10 + ones;
	}

	// the rabbits of a `show` of kUsa: name and local position
	static List<(string name, float x, float y)> rabbits( string block )
	{
		// Two spaces of indent keep only the rabbits directly under scroll_obj.
		return Regex.Matches( block, @"^  (Usa_\d+) \((-?[\d.]+), (-?[\d.]+), ", RegexOptions.Multiline ).Select( m => ( m.Groups[1].Value, float.Parse( m.Groups[2].Value ), float.Parse( m.Groups[3].Value ) ) ).ToList();
	}

	// where to stroke a rabbit of a kUsa block so that the stroke takes it alone (a touch takes every rabbit within 130 px):
	// within 126 px of it, 134 or more from the others (4 px for a frame's move and show's rounding), as low as can be (new
	// rabbits come in at the top); null if there is no such place
	static (int x, int y)? clear( string block, string name )
	{
		var p = GameRun.Position( block, name );
		var others = rabbits( block ).Where( r => r.name != name ).ToList();
		// The search steps 10 px at a time from -120 upward, with dy in the outer loop, so the
		// first spot found is the lowest. 126 and 134 are the 130 px reach minus and plus 4 px.
		for ( int dy = -120; dy <= 120; dy += 10 )
			for ( int dx = -120; dx <= 120; dx += 10 )
				if ( dx * dx + dy * dy <= 126 * 126 && others.All( r => Math.Pow( p.x + dx - r.x, 2 ) + Math.Pow( p.y + dy - r.y, 2 ) >= 134 * 134 ) )
					return ( p.x + dx, p.y + dy );
		return null;
	}

	// a stroke on a rabbit shown at local (x, y) (or at a place clear() gave): touch its centre (+20 up), move by (dx, dy) in two
	// steps, let go
	static string stroke( (int x, int y) p, int dx, int dy )
	{
		// Converts local to screen by adding 320 to x and 500 to y, so a rabbit at (-100, 300) is
		// touched at (220, 800).
		int sx = p.x + 320, sy = p.y + 500;
		return $"touch {sx} {sy}\ndrag {sx + dx / 2} {sy + dy / 2}\ndrag {sx + dx} {sy + dy}\nrelease\n";
	}

	static string label( string block, string name )
	{
		return Regex.Match( block, Regex.Escape( name ) + " \\(.*label:\"([^\"]*)\"" ).Groups[1].Value;
	}

	[Fact]
	public void StageSelectListsUnlockedStagesThenLevelsAndBackCloses()
	{
		string folder = save( 100, (0, 0, 300, 2), (0, 1, 0, 3), (1, 0, 0, 3) );
		GameRun run = play( kToSelect + "show " + kPos + "\nsend UIStgSelectButtonCallback Callback_Button_0\nwait 6\nshow " + kPos
			+ "\nsend UICommonButtonCallback Callback_Back\nwait 6\nshow " + kPos + "\nsend UICommonButtonCallback Callback_Back\nwait 6\nshow UI select\n", folder );
		List<string> s = GameRun.Blocks( run.Output, "pos" );
		Assert.Equal( 3, s.Count );
		Assert.Contains( "\"Steamy Onsen\"", s[0] );
		Assert.Contains( "\"Forest Onsen\"", s[0] );
		Assert.DoesNotContain( "Snowy Onsen", s[0] );
		Assert.Equal( 2, Regex.Matches( s[0], " new \\(" ).Count );	// both stages have an unplayed level
		Assert.Contains( "label:\"Lv.1\"", s[1] );
		Assert.Contains( "label:\"Lv.2\"", s[1] );
		Assert.Contains( "label:\"B\"", s[1] );
		Assert.Contains( "label:\"300\"", s[1] );
		Assert.Contains( "label:\"-\"", s[1] );
		Assert.Single( Regex.Matches( s[1], " new \\(" ) );			// only Lv.2 is unplayed
		Assert.Contains( "\"Steamy Onsen\"", s[2] );
		Assert.Contains( "no active object: UI select", run.Output );
	}

	[Fact]
	public void LevelPanelStartsTheMainSceneWithThatStageAndLevel()
	{
		GameRun run = play( toRound( 1, 0 ) + "wait 3\nshow\n", saveStd(), debug: true );
		Assert.Contains( "StageSelect SelectStage Type = STG_02 Level = Lv01", run.Output );
		Assert.Contains( "MainGame SelectStage Type = STG_02 Level = Lv01", run.Output );
		Assert.Contains( "\nUI stage2 (", run.Output );
		Assert.Contains( "sound: bgm_001", run.Output );
	}

	// followed: a rabbit that comes straight down (1-1's diagonal pair, drawn at random, starts at x = -220 and 220 and moves in 8 px/s:
	// past 180 until 5 s into the round)
	[Fact]
	public void RoundBringsRabbitsDownFromTheTopAndCountsDownTheStageTime()
	{
		// The timer is read 2, 9 and 14 s into the round.
		GameRun run = play( toRound( 0, 0 ) + "wait 2\nshow " + kTime + "\nwait 7\nshow " + kUsa + "\nshow " + kTime + "\nwait 5\nshow " + kUsa + "\nshow " + kTime + "\n", saveStd() );
		List<string> t = GameRun.Blocks( run.Output, "time" );
		Assert.Equal( 30, timer( t[0] ) );		// ParamStage.time of 1-1
		Assert.Equal( timer( t[1] ) - 5, timer( t[2] ) );
		List<string> u = GameRun.Blocks( run.Output, "scroll_obj" );
		// The diagonal pair is left out by its x.
		string usa = rabbits( u[0] ).First( r => Math.Abs( r.x ) <= 180 ).name;
		var first = GameRun.Position( u[0], usa );
		var later = GameRun.Position( u[1], usa );
		Assert.InRange( first.y, 200, 400 );
		Assert.Equal( first.x, later.x );
		Assert.Equal( first.y - 100, later.y );	// -20 px/s (usa pattern)
		Assert.Contains( "Usa_2 (", u[1] );
	}

	[Fact]
	public void StrokesStripByAngleMissAgainstAndTheBubblePaysItsBonus()
	{
		GameRun run = GameRun.Open( saveStd(), debug: true );
		string u = pair( run );
		var a = GameRun.Position( u, "Usa_0" );	// faces right
		var b = GameRun.Position( u, "Usa_1" );	// faces left
		// Usa_0 gets a slanted stroke (Normal), and Usa_1 is stroked once each way (one miss, one
		// Best): 70 + 0 + 150 = 220.
		string strokes = run.Send( stroke( a, 30, 40 ) + stroke( b, 60, 0 ) + stroke( b, -60, 0 ) + "wait 3\nshow " + kScore + "\n" );
		// 220 >= B norma 200: the rank rises and a bubble comes up; its icon turns every 0.3 s: tap it while it shows the bonus
		// (a new one, seen twice in a row)
		string icons = "";
		// Polls every 0.1 s, up to 30 times. It stops once the bonus icon has followed another
		// icon and then shown twice in a row.
		for ( int i = 0; i < 30 && !icons.EndsWith( "-BB" ); i++ )
			icons += run.Send( "wait 0.1\nshow UI maingame/07_camera/Anchor/Panel/ItemBubble_0/soap_icon\n" ).Contains( "soap_bonus" ) ? "B" : "-";
		string tap = run.Send( "touch 320 480\nrelease\nwait 4\nshow " + kScore + "\n" );
		ended( run.Quit() );
		Assert.Contains( "AddScore = 70\n", strokes );		// Normal: 100 x lerp(0.5, 1.0, (54-30)/60)
		Assert.Contains( "sound: se_031", strokes );		// the stroke against the leave direction
		Assert.Contains( "AddScore = 150\n", strokes );		// Best: 100 x 1.5
		Assert.Equal( "220", label( strokes, "txt_num" ) );
		Assert.Contains( "sound: se_014", strokes );
		Assert.EndsWith( "-BB", icons );
		int score = int.Parse( label( tap, "txt_num" ) );
		Assert.InRange( score - 220, 60, 150 );			// 2 to 5 icons (1-1: bonusBubbleMin 2, Max 5) of bubbleBonusScore 30
		Assert.Equal( 0, ( score - 220 ) % 30 );
	}

	// 1-2 may send a three-layer rabbit (Usa_12; its pattern is drawn at random) from 13 s on. One come with 22 s or more left has
	// the time to lose its layers before the first clothed rabbit reaches the onsen (14 s left): the round is retried until one does.
	[Fact]
	public void LayeredRabbitLosesOneLayerAStroke()
	{
		GameRun run = GameRun.Open( saveStd(), debug: true );
		string look = "show " + kTime + "\nshow " + kUsa + "\n";
		string u = run.Send( toRound( 0, 1 ) + "wait 16\n" + look );
		// The local function reads u as it stands at each call, so it always sees the latest
		// reply.
		int left() => timer( GameRun.Blocks( u, "time" )[0] );		// seconds left
		for ( int i = 0; i < 1000 && !( u.Contains( "  Usa_12 (" ) && left() >= 22 ); i++ )
			u = run.Send( ( left() < 22 ? kRetry + "wait 14\n" : "wait 0.5\n" ) + look );
		bool came = u.Contains( "  Usa_12 (" );
		string layers = "";
		for ( int n = 0; n < 3 && came; n++ ) {
			var p = clear( u, "Usa_12" );
			// Up to 8 more looks, 0.5 s apart, for a spot where the stroke takes it alone. Failing
			// that, it strokes at the rabbit's own position.
			for ( int i = 0; i < 8 && p == null; i++ ) p = clear( u = run.Send( "wait 0.5\n" + look ), "Usa_12" );
			// 03_camera shows the layers left, and each reply after a stroke is collected in
			// layers for the checks below.
			u = run.Send( stroke( p ?? GameRun.Position( u, "Usa_12" ), 60, 0 ) + "wait 1\nshow UI maingame/03_camera/Anchor/Panel\n" + look );
			layers += u;
		}
		ended( run.Quit() );
		Assert.True( came, "no three-layer rabbit" );
		// s[n] is the panel after stroke n + 1: first layer 3 is gone, then layer 2, then the last
		// one.
		List<string> s = GameRun.Blocks( layers, "Panel" );
		Assert.Contains( "atugiHuku_12_2 (", s[0] );
		Assert.DoesNotContain( "atugiHuku_12_3 (", s[0] );
		Assert.Contains( "atugiHuku_12_1 (", s[1] );
		Assert.DoesNotContain( "atugiHuku_12_2 (", s[1] );
		Assert.DoesNotContain( "atugiHuku_12", s[2] );
		// usaAtugiScore 60 a layer, atugiLastPoint 400 for the last
		Assert.Equal( new[] { "60", "60", "400" }, Regex.Matches( run.Output, @"AddScore = (\d+)" ).Select( m => m.Groups[1].Value ).ToArray() );
	}

	[Fact]
	public void TimeUpFinishesAndAClothedRabbitInTheOnsenIsGameOver()
	{
		// 40 s outlasts 1-1's 30 s time.
		GameRun time = play( toRound( 0, 0 ) + "wait 40\nshow " + kResult + "\n", saveStd() );
		Assert.Contains( "sound: se_011", time.Output );
		Assert.Equal( "100", label( time.Output, "txt_bonus_nomiss" ) );

		// With no strokes in 1-2, a clothed rabbit reaches the onsen, so the round is game over
		// and the no-miss bonus is 0.
		GameRun over = play( toRound( 0, 1 ) + "wait 45\nshow " + kResult + "\n", saveStd() );
		Assert.Contains( "sound: se_012", over.Output );
		Assert.DoesNotContain( "sound: se_011", over.Output );
		Assert.Equal( "0", label( over.Output, "txt_bonus_nomiss" ) );
		Assert.Equal( "1-2", label( over.Output, "stagelevel" ) );
	}

	[Fact]
	public void PauseStopsTheRoundAndResumeRetrySoundAndBackSelectWork()
	{
		string look = "show " + kTime + "\nshow " + kUsa + "/Usa_0\n";
		GameRun run = play( toRound( 0, 0 ) + "wait 8\nsend MainGameButtonCallback Callback_Pause\nwait 1\n" + look + "wait 3\n" + look
			+ "send UICommonButtonCallback Callback_Sound\nwait 1\nshow UI common/16_camera/Anchor/Panel/button\nsend UICommonButtonCallback Callback_Sound\nwait 1\n"
			+ "send UICommonButtonCallback Callback_Resume\nwait 2\n" + look
			+ "key Escape\nwait 1\nsend UICommonButtonCallback Callback_Retry\nwait 2\n" + look
			+ "wait 3\nkey Escape\nwait 1\nsend UICommonButtonCallback Callback_BackSelect\nwait 8\nshow " + kPos + "\n", saveStd() );
		List<string> t = GameRun.Blocks( run.Output, "time" );
		List<string> u = GameRun.Blocks( run.Output, "Usa_0" );
		Assert.Equal( timer( t[0] ), timer( t[1] ) );			// paused: the timer and the rabbits stand
		Assert.Equal( GameRun.Position( u[0], "Usa_0" ), GameRun.Position( u[1], "Usa_0" ) );
		Assert.Contains( "sprite:button_sound_off", run.Output );
		Assert.Contains( "sound: se_001 0", run.Output );
		Assert.True( timer( t[2] ) < timer( t[1] ) );			// resumed
		Assert.True( GameRun.Position( u[2], "Usa_0" ).y < GameRun.Position( u[1], "Usa_0" ).y );
		Assert.InRange( timer( t[3] ), 29, 30 );				// retried from the start
		Assert.Contains( "\"Steamy Onsen\"", GameRun.Blocks( run.Output, "pos" )[0] );	// back to the plaza with stage select open
		// Only output after the last bgm_001 counts, so the plaza's bgm_000 must start after the
		// round's music.
		Assert.Contains( "sound: bgm_000", run.Output.Substring( run.Output.LastIndexOf( "sound: bgm_001" ) ) );	// and its music
	}

	[Fact]
	public void ResultAddsBonusesPaysMoneyAndKeepsTheBest()
	{
		GameRun run = GameRun.Open( saveStd() );
		string u = pair( run );
		// Usa_0 is stroked +60 and Usa_1 -60, a Best each: 150 + 150 = 300. Waiting 35 s runs the
		// round out.
		run.Send( stroke( GameRun.Position( u, "Usa_0" ), 60, 0 ) + stroke( GameRun.Position( u, "Usa_1" ), -60, 0 ) + "wait 35\nshow " + kResult + "\nsend UICommonButtonCallback Callback_Retry\nwait 2\nshow " + kTime + "\n" );
		ended( run.Quit() );
		string r = GameRun.Blocks( run.Output, "result" )[0];
		Assert.Equal( "300", label( r, "txt_bonus_score" ) );		// two Best strokes
		Assert.Equal( "100", label( r, "txt_bonus_rank" ) );		// rank B
		Assert.Equal( "100", label( r, "txt_bonus_nomiss" ) );
		// 300 + 100 + 100 = 500.
		Assert.Equal( "500", label( r, "txt_bonus_totalscore" ) );
		Assert.Equal( "50", label( r, "kakutoku_usa_1" ) );		// 500 x stgRate 0.1
		// 100 saved plus 50 won makes 150.
		Assert.Equal( "150", label( r, "total_usa_1" ) );
		Assert.Contains( "sprite:result_B", r );
		Assert.Equal( 150, run.Save().GetProperty( "money" ).GetInt32() );
		var lv = run.Save().GetProperty( "aryStageData" )[0].GetProperty( "aryLevelData" )[0];
		Assert.Equal( 500, lv.GetProperty( "score" ).GetInt32() );
		Assert.Equal( 2, lv.GetProperty( "rank" ).GetInt32() );
		Assert.InRange( timer( GameRun.Blocks( run.Output, "time" )[0] ), 29, 30 );	// Retry

		// a weaker round keeps the saved best; StgSel goes back to stage select
		GameRun weak = play( toRound( 0, 0 ) + "wait 40\nsend UICommonButtonCallback Callback_BackSelect\nwait 8\nshow " + kPos + "\n",
			save( 100, (0, 0, 1000, 0), (0, 1, 0, 3) ) );
		var kept = weak.Save().GetProperty( "aryStageData" )[0].GetProperty( "aryLevelData" )[0];
		Assert.Equal( 1000, kept.GetProperty( "score" ).GetInt32() );
		Assert.Equal( 0, kept.GetProperty( "rank" ).GetInt32() );
		Assert.Equal( 110, weak.Save().GetProperty( "money" ).GetInt32() );	// (0 + 0 + 100) x 0.1
		Assert.Contains( "\"Steamy Onsen\"", GameRun.Blocks( weak.Output, "pos" )[0] );
	}

	[Fact]
	public void RankingLogsInThenSendsTheScoreSumsAndShowsTheBoard()
	{
		string folder = save( 100, (0, 0, 50, 3), (0, 1, 200, 2), (1, 0, 70, 3) );
		// Ranking is pressed twice in stage select and once on the result.
		GameRun run = play( kToSelect + "send UIStgSelectButtonCallback Callback_Ranking\nwait 1\nsend UIStgSelectButtonCallback Callback_Ranking\nwait 1\n"
			+ "send UIStgSelectButtonCallback Callback_Button_0\nwait 6\nsend UIStgSelectButtonCallback Callback_Button_0\nwait 40\nsend UICommonButtonCallback Callback_Ranking\nwait 1\n", folder );
		string o = run.Output;
		int login = o.IndexOf( "pankia: PankiaLogin" );
		// Sums per board: stage 1 is 50 + 200 = 250, stage 2 is 70, and all stages together are 50
		// + 200 + 70 = 320.
		int first = o.IndexOf( "pankia: PankiaLbSendScore 250 2" );
		Assert.True( login >= 0 && first > login );
		Assert.Contains( "pankia: PankiaLbSendScore 70 3", o );
		Assert.Contains( "pankia: PankiaLbSendScore 320 6", o );
		Assert.True( o.IndexOf( "pankia: PankiaLbShow" ) > first );
		// from the result: 1-1 now holds 100 (no-miss bonus), sent at once as the player is logged in
		Assert.True( o.IndexOf( "pankia: PankiaLbSendScore 300 2" ) > first );
		// 370 = 300 + 70.
		Assert.Contains( "pankia: PankiaLbSendScore 370 6", o );
		// One board comes from stage select and one from the result.
		Assert.Equal( 2, Regex.Matches( o, "pankia: PankiaLbShow" ).Count );
	}

	[Fact]
	public void EveryStageLevelHasItsParamFilesAndALevelThatOpensIt()
	{
		// The asset list is loaded here so that path lookups work without the game running.
		ResourcePath.SetResourcePath( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "Resources", "AssetList.txt" ) ) );
		ParamLevelTbl[] rows = GachaTests.Param<ParamLevelTbl>( "level" );
		// Four stages of four levels each.
		for ( EStageType t = EStageType.STG_01; (int)t < 4; t++ ) {
			for ( EStageLevel l = EStageLevel.Lv01; (int)l < 4; l++ ) {
				// a row's first bonus (PlazaDirector.OpenLevelBonus): coins, a gacha, a rabbit, then a stage
				Assert.Contains( rows, r => r.addCoin <= 0 && r.addGatyaID < 0 && r.addMyUsa <= 0 && r.openStg == (int)t + 1 && r.openStgLv == (int)l + 1 );
				string n = ( (int)t + 1 ) + "_" + ( (int)l + 1 );
				Assert.Equal( "Param/stage/stage_" + n, ResourcePath.GetPathString( EResource.PARAM, ParamUtility.getResourceID_Stage( t, l ) ) );
				Assert.Equal( "Param/stage/usa_pattern_" + n, ResourcePath.GetPathString( EResource.PARAM, ParamUtility.getResourceID_UsaPattern( t, l ) ) );
				Assert.Equal( "Param/stage/entry_pattern_" + n, ResourcePath.GetPathString( EResource.PARAM, ParamUtility.getResourceID_EntryPattern( t, l ) ) );
			}
			Assert.Equal( "Param/stage/usa_cos_" + ( (int)t + 1 ), ResourcePath.GetPathString( EResource.PARAM, ParamUtility.getResourceID_StgUsaCos( t ) ) );
		}
		Assert.Equal( "Param/stage_common", ResourcePath.GetPathString( EResource.PARAM, 15u ) );
		Assert.Equal( "Param/usa/usa_30", ResourcePath.GetPathString( EResource.PARAM, ParamUtility.getResourceID_UsaParam( 30 ) ) );

		// every row is reached by play in any order: exp comes once from each distinct huku/acce that a gacha draws
		// (CustomizeWindowTask, its rarity's getExp) and one equip raises at most one level (PlazaDirector.AddExp)
		ParamHuku[] huku = GachaTests.Param<ParamHuku>( "huku" );
		ParamAcce[] acce = GachaTests.Param<ParamAcce>( "acce" );
		ParamRarity[] rarity = GachaTests.Param<ParamRarity>( "rarity" );
		// Each distinct clothes or accessory item across all four tables gives its rarity's exp
		// once. Category 0 is clothes, and rarities are 1-based.
		List<int> exps = "abcd".SelectMany( t => GachaTests.GatyaTable( t.ToString() ) ).Select( i => (i.category, i.itemID) ).Distinct()
			.Select( i => rarity[( i.category == 0 ? huku[i.itemID].rarity : acce[i.itemID].rarity ) - 1].getExp ).OrderBy( e => e ).ToList();
		// Each level needs at least one more item.
		Assert.True( rows.Length <= exps.Count, rows.Length + " levels, " + exps.Count + " items" );
		for ( int k = 1; k <= rows.Length; k++ ) {
			// The list is sorted ascending, so Take(k) gives the k items that yield least. Row k's
			// useExp must fit within that, so it is reachable even in the worst order of play.
			Assert.True( rows[k - 1].useExp <= exps.Take( k ).Sum(), "level " + k );
		}
	}
}
