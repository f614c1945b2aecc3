/*
 * Drives whole game runs through GameRun scripts and checks the Customize window's printed dumps
 * and the save written at the end. Each test builds a data folder with Prepare, which edits a
 * prepared save: tutorial done, two rabbits, the given item list, then an optional edit such as
 * Wear. It then starts the game on that folder with Open followed by its own steps. Results are
 * read through GameRun.Blocks, regular expressions, and run.Save. Frames and Stars pull sprite
 * names out of a grid dump in the order they were printed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Issue: dress-up in the plaza (Customize window): browse, equip, take over, colour, exp / level bonus, remove, rename.
// Each run starts at the logo with a save whose tutorial is finished and that owns some items.
public class DressUpTests
{
	/// <summary>
	/// Script from the logo to the title, into the plaza and then into the Customize window, with
	/// waits between the steps; every test script begins with it so the later clicks and sends
	/// reach that window.
	/// </summary>
	const string Open = "wait 5\nsend TitleButtonCallback Callback_Start\nwait 5\nsend UICommonButtonCallback Callback_ChangeHuku\nwait 3\n";
	const string Grid = "UI change/07_camera/Anchor/Panel/buttom_waku_1";
	const string Info = "UI change/07_camera/Anchor/Panel/usakore_info";
	const string Name = "UI change/00_camera/Anchor/Panel/name";
	// equipping goes through the confirm window; a NEW item then runs the exp window (and the present window on a level-up)
	const string Yes = "send UICommonButtonCallback Callback_Yes\n";

	/// <summary>
	/// Clicks the button under the grid child named by icon, then waits 2 so the window it opens is
	/// up before the next step.
	/// </summary>
	static string Tap( int icon ) { return "click " + Grid + "/grid/" + icon + "/button\nwait 2\n"; }

	// ---------------------------------------------------------------- jobs

	[Fact]
	public void OpenShowsTheRabbitAndItsItemsAndKeepsTheSortOnClose()
	{
		// Rabbit 0 wears huku 6 (bitFlg 1), and huku 0 and 3 are NEW, so the expected order is
		// huku 3 (star_2), huku 0 (star_1), then the worn huku 6 (star_3).
		string data = Prepare( new[] { Huku( 0, true ), Huku( 3, true ), Huku( 6 ), Acce( 2 ), Color( 0 ) },
			d => Wear( d, 0, 0, 6 ) );
		GameRun run = GameRun.Start( Open + "show " + Name + "\nshow " + Info + "\nshow " + Grid + "\n"
			+ "send UICommonButtonCallback Callback_Next\nwait 1\nshow " + Name + "\n"
			+ "send UIChangeButtonCallback Callback_TabAcce\nwait 1\nshow UI common/10_camera/Anchor/Panel/page_2\n"
			+ "send UIChangeButtonCallback Callback_SelectionChange Rarity\nwait 1\n"
			+ "send UICommonButtonCallback Callback_Back\nwait 3\nsend UICommonButtonCallback Callback_ChangeHuku\nwait 3\nshow " + Grid + "\nquit\n", data );

		Assert.DoesNotContain( "exception:", run.Output );
		List<string> names = GameRun.Blocks( run.Output, "name" );
		Assert.Contains( "label:\"Usako\"", names[0] );
		Assert.Contains( "txt_huku (0, 0, 0) label:\"Maid dress\"", GameRun.Blocks( run.Output, "usakore_info" )[0] );
		Assert.Contains( "txt_acce (0, 0, 0) label:\"---\"", GameRun.Blocks( run.Output, "usakore_info" )[0] );
		// Get order: the NEW items first (newest first), then the rest; rarity frames and stars; the worn one masked
		List<string> grids = GameRun.Blocks( run.Output, "buttom_waku_1" );
		Assert.Equal( new[] { "star_2", "star_1", "star_3" }, Stars( grids[0] ) );
		Assert.Equal( new[] { "waku_white_1", "waku_white_1", "waku_copper_1" }, Frames( grids[0] ).Take( 3 ) );
		Assert.Equal( 2, Regex.Matches( grids[0], @"\n\s+new \(" ).Count );
		// Only the text after star_1 is searched, so the mask must belong to the third cell, huku
		// 6, the item rabbit 0 wears.
		Assert.Contains( "mask (0, 0, 0)", grids[0].Substring( grids[0].IndexOf( "star_1" ) ) );
		// With three items, seven of the grid's frames must be the empty sprite.
		Assert.Equal( 7, Frames( grids[0] ).Count( f => f == "waku_no_1" ) );
		Assert.Contains( "label:\"Pyon\"", names[1] );
		// 01/06 is the page count printed after switching to the accessory tab.
		Assert.Contains( "txt_pagenum (0, 0, 0) label:\"01/06\"", run.Output );
		// the rarity order chosen before closing is used again
		Assert.Equal( new[] { "star_3", "star_2", "star_1" }, Stars( grids[1] ) );
	}

	[Fact]
	public void EquipAsksThenDressesTheRabbit()
	{
		string data = Prepare( new[] { Huku( 6 ), Color( 0 ) } );
		// Nobody wears huku 6 and num is 1, so the confirm text counts one free copy. After Yes,
		// the save must show bit 0 set in bitFlg, 6 in aryEquipID[0], and no exp, since the item
		// was not NEW.
		GameRun run = GameRun.Start( Open + Tap( 1 ) + "show UI common\n" + Yes + "wait 3\nshow " + Info + "\npause\nquit\n", data );

		Assert.DoesNotContain( "exception:", run.Output );
		Assert.Contains( "label:\"Put this item on?\\n(Free to use: 1)\"", run.Output );
		Assert.Contains( "txt_name (0, 0, 0) label:\"Maid dress\"", run.Output );
		Assert.Contains( "sound: se_023", run.Output );
		Assert.Contains( "txt_huku (0, 0, 0) label:\"Maid dress\"", GameRun.Blocks( run.Output, "usakore_info" )[0] );
		Assert.DoesNotContain( "sound: se_025", run.Output );	// not NEW: no exp

		JsonElement save = run.Save();
		JsonElement usa = save.GetProperty( "aryMyUsakore" )[0];
		Assert.Equal( 1, usa.GetProperty( "bitFlg" ).GetInt32() );
		Assert.Equal( 6, usa.GetProperty( "aryEquipID" )[0].GetInt32() );
		Assert.Equal( 0, save.GetProperty( "exp" ).GetInt32() );
		// Equipping also records item 6 as the first entry of the first tab's history.
		Assert.Equal( 6, save.GetProperty( "aryTabHistory" )[0].GetProperty( "aryHisItemID" )[0].GetInt32() );
	}

	[Fact]
	public void AnItemWornByAnotherRabbitIsTakenOverAfterAsking()
	{
		// Rabbit 1 already wears the only copy of huku 0, so the free count is 0 and a second Yes
		// answers the take-over question. Bit 0 of bitFlg moves from rabbit 1 to rabbit 0.
		string data = Prepare( new[] { Huku( 0 ), Color( 0 ) }, d => Wear( d, 1, 0, 0 ) );
		GameRun run = GameRun.Start( Open + Tap( 1 ) + "show UI common\n" + Yes + "wait 2\nshow UI common\n" + Yes + "wait 2\nshow " + Info + "\npause\nquit\n", data );

		Assert.DoesNotContain( "exception:", run.Output );
		Assert.Contains( "(Free to use: 0)", run.Output );
		Assert.Contains( "label:\"Another bunny is wearing it.\\nMove it to this bunny?\"", run.Output );
		Assert.Contains( "txt_huku (0, 0, 0) label:\"Yukata\"", GameRun.Blocks( run.Output, "usakore_info" )[0] );

		JsonElement usa = run.Save().GetProperty( "aryMyUsakore" );
		Assert.Equal( 1, usa[0].GetProperty( "bitFlg" ).GetInt32() );
		Assert.Equal( 0, usa[1].GetProperty( "bitFlg" ).GetInt32() );
	}

	[Fact]
	public void AColourIsAppliedAtOnce()
	{
		// Colour 1 is NEW. Choosing it equips at once without the confirm window and clears its
		// state to 1, yet gives no exp, unlike a NEW huku.
		string data = Prepare( new[] { Color( 0 ), Color( 1, true ) } );
		GameRun run = GameRun.Start( Open + "send UIChangeButtonCallback Callback_TabColor\nwait 1\n" + Tap( 2 ) + "pause\nquit\n", data );

		Assert.DoesNotContain( "exception:", run.Output );
		Assert.Contains( "sound: se_023", run.Output );
		Assert.DoesNotContain( "Put this item on?", run.Output );
		JsonElement save = run.Save();
		Assert.Equal( 1, save.GetProperty( "aryMyUsakore" )[0].GetProperty( "aryEquipID" )[2].GetInt32() );
		Assert.Equal( 1, save.GetProperty( "aryGetItemData" )[1].GetProperty( "state" ).GetInt32() );	// NEW cleared
		Assert.Equal( 0, save.GetProperty( "exp" ).GetInt32() );
	}

	[Fact]
	public void ANewItemGivesExpAndTheLevelUpOpensAStageAndIsSaved()
	{
		// Stage 0's first level starts locked so the level-up bonus has something to open. The
		// first Yes confirms the equip, wait 12 lets the hearts and level-up run, and the second
		// Yes closes the window telling of the new stage.
		string data = Prepare( new[] { Huku( 0, true ), Color( 0 ) }, d => d["aryStageData"][0]["aryLevelData"][0]["canPlay"] = 0 );
		// no pause: the level bonus saves
		GameRun run = GameRun.Start( Open + Tap( 1 ) + Yes + "wait 12\nshow UI common\n" + Yes + "wait 2\nquit\n", data );

		Assert.DoesNotContain( "exception:", run.Output );
		Assert.Equal( 2, Regex.Matches( run.Output, "sound: se_025" ).Count );	// rarity 1: two hearts
		Assert.Contains( "sound: se_026", run.Output );
		Assert.Contains( "txt_midashi (0, 0, 0) label:\"Level up!\"", run.Output );
		Assert.Contains( "label:\"A new stage\\nis now open!\"", run.Output );

		JsonElement save = run.Save();
		Assert.Equal( 1, save.GetProperty( "level" ).GetInt32() );
		// The rarity 1 huku 0 brings 10 exp here, the same amount that takes 45 to 55 in the skip
		// test below.
		Assert.Equal( 10, save.GetProperty( "exp" ).GetInt32() );
		Assert.Equal( 1, save.GetProperty( "aryStageData" )[0].GetProperty( "aryLevelData" )[0].GetProperty( "canPlay" ).GetInt32() );
		Assert.Equal( 1, save.GetProperty( "aryMyUsakore" )[0].GetProperty( "bitFlg" ).GetInt32() );
		Assert.Equal( 1, save.GetProperty( "aryGetItemData" )[0].GetProperty( "state" ).GetInt32() );
	}

	// A tap while the hearts fly skips to the end: the new level, and the gauge at the exp past it.
	[Fact]
	public void ATapSkipsTheExpWindowToTheNewLevelsGauge()
	{
		// Huku 0 brings 10 exp, taking 45 to 55 and past level 5's total of 50. The touch 2.3 into
		// the hearts is what skips to the end.
		string data = Prepare( new[] { Huku( 0, true ), Color( 0 ) }, d => { d["level"] = 4; d["exp"] = 45; } );
		GameRun run = GameRun.Start( Open + Tap( 1 ) + Yes + "wait 2.3\ntouch 320 480\nrelease\nshow UI common/16_camera/Anchor/Panel/change_win_2/usa_gauge_change\nquit\n", data );

		Assert.DoesNotContain( "exception:", run.Output );
		string gauge = GameRun.Blocks( run.Output, "usa_gauge_change" )[0];
		Assert.Contains( "level_num (0, 0, 0) label:\"5\"", gauge );
		Assert.Contains( "bar (0, 0, 0) sprite: fill:0.25", gauge );	// (55 - 50) / (70 - 50)
	}

	[Fact]
	public void TappingTheRabbitTakesAnItemOff()
	{
		// The two Wear calls make bitFlg 3 (bits 0 and 1). Removing the accessory must leave 1,
		// with the dress still listed.
		string data = Prepare( new[] { Huku( 6 ), Acce( 2 ), Color( 0 ) }, d => { Wear( d, 0, 0, 6 ); Wear( d, 0, 1, 2 ); } );
		// The touch at 320 810 lands on the rabbit, which opens the choice of what to take off.
		GameRun run = GameRun.Start( Open + "touch 320 810\nrelease\nwait 2\nshow UI common\n"
			+ "send UICommonButtonCallback Callback_RemoveAcce\nwait 2\nshow " + Info + "\npause\nquit\n", data );

		Assert.DoesNotContain( "exception:", run.Output );
		Assert.Contains( "label:\"What do you want to take off?\"", run.Output );
		string info = GameRun.Blocks( run.Output, "usakore_info" )[0];
		Assert.Contains( "txt_acce (0, 0, 0) label:\"---\"", info );
		Assert.Contains( "txt_huku (0, 0, 0) label:\"Maid dress\"", info );
		Assert.Equal( 1, run.Save().GetProperty( "aryMyUsakore" )[0].GetProperty( "bitFlg" ).GetInt32() );
	}

	[Fact]
	public void RenameIsCutToTenLettersAndLastsThroughThePause()
	{
		string data = Prepare( new[] { Huku( 0 ) } );
		// Fluffykinsbunny has 15 letters, and the name keeps the first 10. The second run reuses
		// the same data folder, so it reads the name the first run stored.
		GameRun first = GameRun.Start( Open + "send UIChangeButtonCallback Callback_ChangeName\nwait 1\ntype Fluffykinsbunny\nwait 1\nshow " + Name + "\npause\nquit\n", data );
		Assert.DoesNotContain( "exception:", first.Output );
		Assert.Contains( "label:\"Fluffykins\"", GameRun.Blocks( first.Output, "name" )[0] );

		GameRun second = GameRun.Start( Open + "show " + Name + "\nquit\n", data );
		Assert.Contains( "label:\"Fluffykins\"", GameRun.Blocks( second.Output, "name" )[0] );
	}

	// ---------------------------------------------------------------- rules

	// Japanese names keep 5 characters; characters outside extract.txt become ■.
	[Fact]
	public void JapaneseNameIsCutToFiveAndUnknownCharactersAreMarked()
	{
		string data = Prepare( new[] { Huku( 0 ) } );
		// Traced: うさ漢字αさんです is cut to its first five characters, うさ漢字α. Then 漢, 字 and α are not in
		// extract.txt, which gives うさ■■■.
		GameRun run = GameRun.Start( Open + "send UIChangeButtonCallback Callback_ChangeName\nwait 1\ntype うさ漢字αさんです\nwait 1\nshow " + Name + "\nquit\n", data, "Japanese" );
		Assert.Contains( "label:\"うさ■■■\"", GameRun.Blocks( run.Output, "name" )[0] );
	}

	// useExp is the total exp of a level; one equip raises at most one level. Level 6's bonus is a new rabbit, who joins
	// the plaza when the window closes (its effects were switched off before they started).
	[Fact]
	public void ExpRaisesOneLevelAtMostAndTheNewRabbitJoinsThePlaza()
	{
		// Level 5 with 50 exp, and NEW huku 10 (rarity 5) brings 80, reaching 130. The window
		// still shows level 5 at wait 2. The save then holds level 6, exp 130 and three rabbits,
		// and Usa_2 appears in the plaza's scroll object.
		string data = Prepare( new[] { Huku( 10, true ), Color( 0 ) }, d => { d["level"] = 5; d["exp"] = 50; } );
		GameRun run = GameRun.Start( Open + Tap( 1 ) + Yes + "wait 2\nshow UI common/16_camera\nwait 12\n" + Yes + "wait 2\n"
			+ "send UICommonButtonCallback Callback_Back\nwait 3\nshow UI common/02_camera/Anchor/Panel/scroll_obj\npause\nquit\n", data );

		Assert.DoesNotContain( "exception:", run.Output );
		Assert.Equal( 10, Regex.Matches( run.Output, "sound: se_025" ).Count );	// rarity 5: ten hearts
		Assert.Contains( "level_num (0, 0, 0) label:\"5\"", run.Output );
		Assert.Contains( "  Usa_2 (", run.Output );
		JsonElement save = run.Save();
		Assert.Equal( (6, 130, 3), (save.GetProperty( "level" ).GetInt32(), save.GetProperty( "exp" ).GetInt32(), save.GetProperty( "myUsakoreNum" ).GetInt32()) );	// 130 would reach level 9
	}

	// ---------------------------------------------------------------- helpers

	static int[] Huku( int id, bool isNew = false, int num = 1 ) { return new[] { 0, id, num, isNew ? 0 : 1 }; }
	/// <summary>
	/// All three builders give {category, id, num, state}, where category 0 is huku, 1 accessory
	/// and 2 colour, and state 0 marks a NEW item, 1 an old one. Acce always makes one old copy.
	/// </summary>
	static int[] Acce( int id ) { return new[] { 1, id, 1, 1 }; }
	static int[] Color( int id, bool isNew = false ) { return new[] { 2, id, 1, isNew ? 0 : 1 }; }

	static void Wear( JsonNode data, int usa, int category, int id )
	{
		JsonNode rabbit = data["aryMyUsakore"][usa];
		// Sets the category's bit without clearing the others. For example, Wear(d, 0, 1, 2) on a
		// rabbit with bitFlg 1 gives bitFlg 3 and aryEquipID[1] = 2.
		rabbit["bitFlg"] = (int)rabbit["bitFlg"] | ( 1 << category );
		rabbit["aryEquipID"][category] = id;
	}

	// A data folder holding a save with the tutorial done, two rabbits and these items (category, id, num, state).
	static string Prepare( int[][] items, Action<JsonNode> edit = null )
	{
		return GameRun.PreparedSave( data => {
			data["tutorialFinish"] = 1;
			data["myUsakoreNum"] = 2;
			// Replaces entries 0 to items.Length - 1 of aryGetItemData by index. Setting a
			// JsonArray element by index needs that slot to exist already, and entries past the
			// list keep what the prepared save holds.
			for( int i = 0; i < items.Length; i++ ) {
				data["aryGetItemData"][i] = new JsonObject { ["category"] = items[i][0], ["id"] = items[i][1], ["num"] = items[i][2], ["state"] = items[i][3] };
			}
			// edit runs after the defaults above, so it can override tutorialFinish or
			// myUsakoreNum as well as add worn items.
			if( edit != null ) edit( data );
		} );
	}

	/// <summary>
	/// Each match is a line naming waku, a bracketed part and sprite:name. The captured group is
	/// the sprite name, kept in dump order.
	/// </summary>
	static List<string> Frames( string grid ) { return Regex.Matches( grid, @"waku \(.*\) sprite:(\S+)" ).Select( m => m.Groups[1].Value ).ToList(); }
	/// <summary>
	/// Names such as star_3 that are followed by a bracket, in dump order, so the array gives the
	/// rarity of each shown item from first cell to last.
	/// </summary>
	static string[] Stars( string grid ) { return Regex.Matches( grid, @"(star_\d) \(" ).Select( m => m.Groups[1].Value ).ToArray(); }
}
