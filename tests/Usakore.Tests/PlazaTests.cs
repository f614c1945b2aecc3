using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Issue 4: the plaza (hub) with a save whose tutorial is finished: enter, the rabbits, scrolling, help, back to title.
// Rabbit i stands at local x = 230 i - 120 (2 rabbits), y 0; on the screen that is (x + 320 + scroll, 480).
// Its rule tests share the game's static state in this process: one collection runs them one at a time.
[Collection( "game in this process" )]
public class PlazaTests
{
	/// <summary>
	/// Five seconds cover the logo and the title's start-up; two more let the plaza come in before
	/// the next command.
	/// </summary>
	const string kEnter = "wait 5\nsend TitleButtonCallback Callback_Start\nwait 2\n";
	/// <summary>
	/// The scroll root's dump lists every rabbit under it with its local position and clip, which
	/// the walk and sleep checks read.
	/// </summary>
	const string kScroll = "show UI common/02_camera/Anchor/Panel/scroll_obj\n";

	[Fact]
	public void EnterShowsTheSavedRabbitsMoneyAndLevel()
	{
		GameRun run = Start( kEnter + "show\npause\nquit\n", d => {
			d["money"] = 4321; d["level"] = 2; d["exp"] = 25;
			d["aryMyUsakore"][0]["name"] = "Mimi";
			d["aryMyUsakore"][0]["bitFlg"] = 3;	// wears clothes 5 and accessory 2 (at 0,100)
			d["aryMyUsakore"][0]["aryEquipID"][0] = 5;
			d["aryMyUsakore"][0]["aryEquipID"][1] = 2;
		} );
		Assert.DoesNotContain( "exception:", run.Output );
		// From 230 i - 120: rabbit 0 at -120, rabbit 1 at 230 - 120 = 110, both at y 0 with z -27.
		Assert.Contains( "Usa_0 (-120, 0, -27)", run.Output );
		Assert.Contains( "Usa_1 (110, 0, -27)", run.Output );
		// The save sets myUsakoreNum to 2, so no third rabbit is made.
		Assert.DoesNotContain( "Usa_2", run.Output );
		// Only rabbit 0's bitFlg has the accessory, so exactly one acce object appears.
		Assert.Single( Regex.Matches( run.Output, @"acce \(0, 100, 0\)" ) );
		Assert.Contains( "txt_num (0, 0, 0) label:\"4321\"", run.Output );
		Assert.Contains( "level_num (0, 0, 0) label:\"2\"", run.Output );
		Assert.Contains( "bar (0, 0, 0) sprite: fill:0.5", run.Output );	// (25 - 20) / (30 - 20)
		JsonElement rabbits = run.Save().GetProperty( "aryMyUsakore" );
		Assert.Equal( "Mimi", rabbits[0].GetProperty( "name" ).GetString() );
		Assert.Equal( "Pyon", rabbits[1].GetProperty( "name" ).GetString() );	// plaza message 84
	}

	// Each rabbit waits 1 to 5 s, then walks or turns (other draws at each launch), and sleeps after ten of them; a tap wakes it.
	[Fact]
	public void RabbitsWalkSleepAndWakeWhenTapped()
	{
		GameRun run = GameRun.Open( Prepared( null ) );
		run.Send( kEnter );
		// Forty samples half a second apart span 20 s. A walk must show in at least one of them,
		// whatever this launch draws.
		Assert.Contains( Enumerable.Range( 0, 40 ).Select( i => run.Send( "wait 0.5\n" + kScroll ) ), s => s.Contains( "anim:chara_walk" ) );
		// Ten waits of at most 5 s are 50 s, so 100 s leaves room for the walks and turns before
		// the sleep.
		string asleep = run.Send( "wait 100\n" + kScroll );
		Assert.Equal( 2, Regex.Matches( asleep, "sprite:face_6" ).Count );	// the sleep face (the sleep clip restarts each 2 s, off for a frame)
		// scroll rabbit 0 to the middle of the screen, then tap it
		int x = GameRun.Position( asleep, "Usa_0" ).x;
		// Dragging the plaza left by x would bring the rabbit to screen x 320. The scroll can stop
		// at a limit, so the scroll actually reached is read back.
		int scroll = GameRun.Position( run.Send( $"touch 320 200\ndrag {320 - x / 2} 200\ndrag {320 - x} 200\nrelease\n" + kScroll ), "scroll_obj" ).x;
		// The rabbit's screen point from the class formula, using the scroll that was reached.
		Assert.Contains( "anim:chara_getup", run.Send( $"touch {x + 320 + scroll} 480\nrelease\nwait 0.5\n" + kScroll ) );
		Assert.DoesNotContain( "exception:", run.Quit().Output );
	}

	[Fact]
	public void DragMovesARabbitWithinLimitsAndATapShowsItsNameForTwoSeconds()
	{
		const string kUsa = "show UI common/02_camera/Anchor/Panel/scroll_obj/Usa_1\n";
		const string kName = "show UI common/10_camera/Anchor/Panel/usaName_1\n";
		// Rabbit 1 is at screen (110 + 320, 480) = (430, 480). The +50, -50 drag puts it at local
		// (160, -50). The drag to (300, 100) asks for (-20, -380), and the bottom limit holds it
		// at -170. The tap at (300, 310) hits it there: 480 - 170 = 310.
		GameRun run = Start( kEnter + "touch 430 480\ndrag 480 430\n" + kUsa + "drag 300 100\n" + kUsa
			+ "release\ntouch 300 310\nrelease\n" + kName + kUsa + "wait 2.5\n" + kName + "quit\n" );
		Assert.Contains( "Usa_1 (160, -50, -30)", run.Output );
		Assert.Contains( "Usa_1 (-20, -170, -36)", run.Output );	// the bottom limit
		Assert.Contains( "anim:chara_tutuku", run.Output );
		// The name label shows once: after 2.5 s it is gone.
		Assert.Single( Regex.Matches( run.Output, "label:\"Pyon\"" ) );
		// The last dump is the name object with no label.
		Assert.EndsWith( "usaName_1 (0, 0, 0)", run.Output.TrimEnd() );
	}

	[Fact]
	public void FlickTurnsARabbitAndTheScrollIsKeptAcrossVisits()
	{
		// Screen (200, 480) is rabbit 0 (-120 + 320), and the quick 50 px release flicks it. A 100
		// px drag then scrolls the plaza. The back button leaves, and kEnter comes back to check
		// the scroll.
		GameRun run = Start( kEnter + "touch 200 480\ndrag 210 485\nrelease 260 485\n" + kScroll
			+ "touch 320 200\ndrag 370 200\ndrag 420 200\nrelease\n" + kScroll + "show UI hiroba/00_camera/Anchor/Panel/parent\n"
			+ "send UICommonButtonCallback Callback_Back\nwait 3\n" + kEnter + kScroll + "quit\n" );
		// shows[0] is what came before the first scroll dump.
		string[] shows = run.Output.Split( "scroll_obj (" );
		Assert.StartsWith( "0, 0, 0)", shows[1] );	// the flick turned the rabbit (its scale, which show doesn't print): no scroll, no pick
		Assert.DoesNotContain( "chara_tutuku", shows[1] );
		// The drag from 320 to 420 gives scroll 100.
		Assert.StartsWith( "100, 0, 0)", shows[2] );
		// The hiroba parent follows the same scroll.
		Assert.Contains( "parent (100, 0, 0)", run.Output );
		// The scroll is kept after going to the title and back.
		Assert.StartsWith( "100, 0, 0)", shows[3] );
	}

	[Fact]
	public void HelpOpensTheWebViewAndYesOrBackCloseIt()
	{
		const string kButton = "show UI common/16_camera/Anchor/Panel\n";
		GameRun run = Start( kEnter + "send UICommonButtonCallback Callback_Help\nwait 1\n" + kButton
			+ "send UICommonButtonCallback Callback_Yes\nwait 2\n" + kButton + kScroll
			+ "send UICommonButtonCallback Callback_Help\nwait 1\nkey Escape\nwait 2\nshow plaza\nquit\n" );
		// Both help openings load the page.
		Assert.Equal( 2, Regex.Matches( run.Output, "webview: http://www.official-site.example/help/" ).Count );
		// Yes and the back key each hide it.
		Assert.Equal( 2, Regex.Matches( run.Output, "webview: hidden" ).Count );
		// The button dump is taken once while the page is open and once after it closes; only the
		// first holds the button.
		Assert.Single( Regex.Matches( run.Output, "web_button_1" ) );
		Assert.Contains( "label:\"Close\"", run.Output );
		// After closing, the plaza still runs: rabbit 0 may be at any x, since it may have walked.
		Assert.Matches( @"Usa_0 \(-?\d+, 0, -27\)", run.Output );
		Assert.Contains( "plaza (0, 0, 0)", run.Output );	// the back key closed only the page
	}

	[Fact]
	public void BackButtonOrBackKeyReturnsToTheTitle()
	{
		GameRun run = Start( kEnter + "send UICommonButtonCallback Callback_Back\nwait 3\nshow title\n"
			+ kEnter + "key Escape\nwait 3\nshow title\nshow plaza\nquit\n" );
		// Anchored at line starts, so only root dumps count: one per return.
		Assert.Equal( 2, Regex.Matches( run.Output, @"^title \(0, 0, 0\)", RegexOptions.Multiline ).Count );
		// The back key left the plaza as well.
		Assert.Contains( "no active object: plaza", run.Output );
	}

	[Fact]
	public void LevelGaugeShowsMaxAtTheTableEnd()
	{
		// Level 21 with 610 exp is the table's last row.
		GameRun run = Start( kEnter + "show UI common/10_camera/Anchor/Panel\nquit\n", d => { d["money"] = 120; d["level"] = 21; d["exp"] = 610; } );
		Assert.Contains( "level_num (0, 0, 0) label:\"MAX\"", run.Output );
		Assert.Contains( "bar (0, 0, 0) sprite: fill:1", run.Output );
		Assert.Contains( "txt_num (0, 0, 0) label:\"120\"", run.Output );
	}

	// ---- rules, on the game's classes in this process (the engine is not running; the director is made and called directly)

	[Fact]
	public void AddExpLevelsUpAtTheTablesExpAndStopsAtMax()
	{
		PlazaDirector pd = Director();
		CoreGameManager cgm = SystemManager.GetCoreGameManager();
		cgm.SetLevel( 0 ); cgm.SetExp( 5 );
		ExpUpWindowTask.Data d = pd.AddExp( 5 );	// level 1 needs 10
		// The gauge before is (5 - 0) / (10 - 0) = 0.5, and after the level-up it is full at 1.
		Assert.Equal( (1, 0.5f, 1f), (d.addLevel, d.nowGaugeRate, d.afterGaugeRate) );
		Assert.Equal( (1, 10), (cgm.GetLevel(), cgm.GetExp()) );
		d = pd.AddExp( 5 );	// level 2 needs 20
		// At level 1 with 10 exp toward 20: before is (10 - 10) / (20 - 10) = 0, and after, 15 exp
		// gives 0.5.
		Assert.Equal( (0, 0f, 0.5f), (d.addLevel, d.nowGaugeRate, d.afterGaugeRate) );
		cgm.SetLevel( 21 ); cgm.SetExp( 610 );
		// At the table end the exp is not added and no level is gained.
		d = pd.AddExp( 80 );
		Assert.Equal( (0, 21, 1f), (d.addLevel, d.maxLevel, d.afterGaugeRate) );
		Assert.Equal( 610, cgm.GetExp() );
	}

	[Fact]
	public void OpenLevelBonusGivesOnlyTheFirstBonusOfARow()
	{
		PlazaDirector pd = Director();
		CoreGameManager cgm = SystemManager.GetCoreGameManager();
		int coin = cgm.GetSNSCoin();
		// A row gives one bonus: the first one set, in the order coins, gacha, stage, item. 0
		// coins and -1 IDs count as unset. Here the coins win over gacha 2.
		pd.OpenLevelBonus( new ParamLevelTbl { addCoin = 3, addGatyaID = 2, openStg = -1, openStgLv = -1, addItemID = -1 } );
		Assert.Equal( coin + 3, cgm.GetSNSCoin() );
		Assert.False( cgm.IsGatyaOpen( EGatyaType.C ) );
		// With no coins, gacha 2 opens and stage 4 level 4 waits.
		pd.OpenLevelBonus( new ParamLevelTbl { addGatyaID = 2, openStg = 4, openStgLv = 4, addItemID = -1 } );
		Assert.True( cgm.IsGatyaOpen( EGatyaType.C ) );
		Assert.False( cgm.GetSaveDataLevelPlay( EStageType.STG_04, EStageLevel.Lv04 ) );
		// With no gacha, the stage opens and item 7 does not.
		pd.OpenLevelBonus( new ParamLevelTbl { addGatyaID = -1, openStg = 4, openStgLv = 4, addCategory = 1, addItemID = 7 } );
		Assert.True( cgm.GetSaveDataLevelPlay( EStageType.STG_04, EStageLevel.Lv04 ) );
		Assert.Null( cgm.GetItemBoxItemFromItemID( EItemCategory.Acce, 7 ) );
		// Only the item is left; category 1 is looked up as Acce.
		pd.OpenLevelBonus( new ParamLevelTbl { addGatyaID = -1, openStg = -1, openStgLv = -1, addCategory = 1, addItemID = 7 } );
		Assert.NotNull( cgm.GetItemBoxItemFromItemID( EItemCategory.Acce, 7 ) );
	}

	// Effect camera IDs are what the effects hand back to release them: they stay with their camera when another is released.
	[Fact]
	public void EffectCameraIdsStayWithTheirCameraWhenAnotherIsReleased()
	{
		EffectManager em = new EffectManager();
		int plaza = em.CreateEffectCamera( EObjectLayer.Effect_12 ), window = em.CreateEffectCamera( EObjectLayer.UpperEffect_21 );
		// True: the plaza camera's only user released it, and the window camera keeps its ID.
		Assert.True( em.ReleaseEffectCamera( plaza ) );
		Assert.Equal( window, em.CreateEffectCamera( EObjectLayer.UpperEffect_21 ) );	// the same camera, one more user
		// False while the second user still holds it; true once the last one lets go.
		Assert.False( em.ReleaseEffectCamera( window ) );
		Assert.True( em.ReleaseEffectCamera( window ) );
	}

	// ---- helpers

	// A run from the title with a save whose tutorial is finished (2 rabbits), changed by `edit`.
	static GameRun Start( string script, Action<JsonNode> edit = null )
	{
		return GameRun.Start( script, Prepared( edit ) );
	}

	static string Prepared( Action<JsonNode> edit )
	{
		// The finished flag and the rabbit count are set before `edit`, so a test can still
		// override them.
		return GameRun.PreparedSave( data => {
			data["tutorialFinish"] = 1;
			data["myUsakoreNum"] = 2;
			edit?.Invoke( data );
		} );
	}

	static readonly object s_lock = new object();
	static PlazaDirector s_director;

	// The plaza director with its params and menu buttons, over placeholders (saves go to a temporary folder).
	static PlazaDirector Director()
	{
		// Built once per process and shared by the rule tests, which set level and exp themselves
		// before using it.
		lock( s_lock ) {
			if( s_director == null ) {
				// Set before anything loads or saves, so the rule tests' saves go to a new
				// temporary folder.
				Environment.SetEnvironmentVariable( "USAKORE_DATA", Directory.CreateTempSubdirectory( "usakore" ).FullName );
				SystemManager.GetCoreGameManager().GetUICommonManager().Init();
				s_director = new GameObject( "plaza" ).AddComponent<PlazaDirector>();
				PlazaDirector.GetParamManager().Load();
				PlazaDirector.GetParamManager().Init();
				PlazaObjMenuButton menu = new PlazaObjMenuButton();
				menu.Init();
				// The engine isn't running, so the director's own start-up never fills this field;
				// it is set here.
				Reflect.Set( s_director, "m_menuBtn", menu );
			}
			return s_director;
		}
	}
}
