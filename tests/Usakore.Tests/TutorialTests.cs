using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Issue 9: the first-run tutorial, from the first plaza visit (tutorialFinish 0) to its present and the saved finish.
// The guide hand is UI common's 16_camera/Anchor/Panel/yubi; the tutorial's texts and windows are on 16/17_camera.
// Its rule test shares the game's static state in this process: one collection runs them one at a time.
[Collection( "game in this process" )]
public class TutorialTests
{
	/// <summary>
	/// Five seconds reach the title and five more the plaza's first tutorial window.
	/// </summary>
	const string kEnter = "wait 5\nsend TitleButtonCallback Callback_Start\nwait 5\n";
	const string kYes = "send UICommonButtonCallback Callback_Yes\n";
	/// <summary>
	/// The guide hand's dump gives its local position, which the ordered checks below match.
	/// </summary>
	const string kHand = "show UI common/16_camera/Anchor/Panel/yubi\n";
	const string kWin = "show UI common/17_camera/Anchor/Panel\n";

	// The whole tutorial as a new player plays it (the back key does nothing on the way): plaza texts, gacha (x1 gives clothes 0), dress-up
	// (exp, level 1 opens stage 1-1), stage 1-1 with its how-to panel, result, back to the plaza, the last text and
	// the 100 Usadoru present; it saves the finish, and the next start has no tutorial.
	[Fact]
	public void TheTutorialRunsFromThePlazaToItsPresentAndIsSavedFinished()
	{
		// The back key is pressed where a window or the hand waits, and the script goes on as if
		// nothing happened.
		GameRun run = GameRun.Start( kEnter + kWin + "key Escape\nwait 1\n" + kYes + "wait 1\n" + kYes + "wait 1\n" + kYes + "wait 2\n" + kHand
			+ "send UICommonButtonCallback Callback_Shop\nwait 5\n" + kWin + kYes + "wait 3\n" + kWin + kYes + "wait 3\n" + kHand
			+ "key Escape\nwait 1\nsend UICommonButtonCallback Callback_Gatya_1\nwait 8\n"
			+ "show UI common/16_camera/Anchor/Panel\n" + kYes + "wait 3\n" + kWin + kYes + "wait 1\n" + kYes + "wait 2\n" + kHand
			+ "send UICommonButtonCallback Callback_ChangeHuku\nwait 5\n" + kHand
			+ "click UI change/07_camera/Anchor/Panel/buttom_waku_1/grid/1/button\nwait 2\n" + kYes + "wait 12\n" + kWin
			+ kYes + "wait 3\n" + kWin + kYes + "wait 1\nshow UI_tuto_change\n" + kYes + "wait 1\n" + kYes + "wait 1\n" + kWin + kYes + "wait 3\n" + kHand
			+ "send UICommonButtonCallback Callback_StageSelect\nwait 5\n" + kHand
			+ "send UIStgSelectButtonCallback Callback_Button_0\nwait 6\nsend UIStgSelectButtonCallback Callback_Button_0\nwait 5\n"
			+ "show UI_tuto_main/16_camera/Anchor/Panel/tuto_pic\nsend UICommonButtonCallback Callback_Button_0\nwait 40\n" + kWin
			+ kYes + "wait 3\n" + kHand + "send UICommonButtonCallback Callback_BackSelect\nwait 8\n" + kHand
			+ "key Escape\nwait 1\nsend UICommonButtonCallback Callback_Back\nwait 10\n" + kWin + kYes + "wait 3\n" + kWin + kYes + "wait 3\n"
			+ "show UI common/10_camera/Anchor/Panel/usadoru\nquit\n" );
		string o = run.Output;
		Assert.DoesNotContain( "exception:", o );
		// Each text must be found after the one before it, so this also checks the order of the
		// steps.
		InOrder( o, "label:\"Welcome to Usakore!\\nThis is the bunnies' plaza.\"", "yubi (58, -280, 0)",		// Gatya button
			"label:\"This is the gacha shop.", "label:\"A spin costs Usadoru.", "yubi (-178, -168, 0)",			// the x1 button
			"sound: se_027", "txt_name (0, 0, 0) label:\"Yukata\"", "label:\"Yay!\\nYou got new clothes.\"",
			"yubi (-50, -280, 0)", "yubi (-254, 21, 0)",																// Customize, then the item
			"sound: se_025", "sound: se_026", "label:\"A new stage\\nis now open!\"",
			"label:\"In Dress Up you can put", "tuto (0, -98, 0)", "label:\"Earn Usadoru by taking off", "yubi (-155, -280, 0)",
			"yubi (0, 158, 0)", "txt_midashi (0, 0, 0) label:\"How to play\"", "label:\"You earned Usadoru!",
			"yubi (-75, -380, 0)", "yubi (-260, -280, 0)",																// result's StgSel, the close button
			"label:\"That's all for now!", "label:\"Tutorial clear!\"", "txt_num (0, 0, 0) label:\"110\"" );

		// 100 - 100 (one x1 draw) + 10 (the round) + 100 (the present), saved by the tutorial's end
		JsonElement save = run.Save();
		Assert.Equal( 1, save.GetProperty( "tutorialFinish" ).GetInt32() );
		Assert.Equal( 110, save.GetProperty( "money" ).GetInt32() );
		// The dress-up's exp reaches 10 and level 1, which opens stage 1-1.
		Assert.Equal( (1, 10), (save.GetProperty( "level" ).GetInt32(), save.GetProperty( "exp" ).GetInt32()) );
		var items = save.GetProperty( "aryGetItemData" ).EnumerateArray().Where( i => i.GetProperty( "num" ).GetInt32() > 0 )
			.Select( i => (i.GetProperty( "category" ).GetInt32(), i.GetProperty( "id" ).GetInt32(), i.GetProperty( "num" ).GetInt32()) );
		// Item box order as saved: the default colour (category 2) stays first, then the clothes
		// from the draw.
		Assert.Equal( new[] { (2, 0, 1), (0, 0, 1) }, items );		// the default colour and clothes 0
		// Rabbit 0 keeps the clothes put on in dress-up: bitFlg 1.
		Assert.Equal( 1, save.GetProperty( "aryMyUsakore" )[0].GetProperty( "bitFlg" ).GetInt32() );
		JsonElement lv = save.GetProperty( "aryStageData" )[0].GetProperty( "aryLevelData" )[0];
		// Stage 1-1 is open with the round's score of 101.
		Assert.Equal( (1, 101), (lv.GetProperty( "canPlay" ).GetInt32(), lv.GetProperty( "score" ).GetInt32()) );

		// The next start goes through the same screens with no tutorial window and no hand.
		GameRun again = GameRun.Start( kEnter + kWin + kHand + "send UICommonButtonCallback Callback_Shop\nwait 5\n" + kWin + "quit\n", run.DataFolder );
		Assert.DoesNotContain( "exception:", again.Output );
		Assert.DoesNotContain( "han_win", again.Output );
		Assert.Contains( "no active object: UI common/16_camera/Anchor/Panel/yubi", again.Output );
		// The gacha opens with its own title, not a tutorial text.
		Assert.Contains( "label:\"Fluffy Gacha\"", GameRun.Start( kEnter + "send UICommonButtonCallback Callback_Shop\nwait 3\nshow UI gacya\nquit\n", run.DataFolder ).Output );
	}

	// The first plaza visit of an unfinished tutorial starts over: money 100, exp and level 0, only the item box's
	// first entry (the default colour) kept, rabbit 0 undressed.
	[Fact]
	public void TheFirstVisitResetsMoneyLevelItemsAndRabbitZerosClothes()
	{
		GameRun run = GameRun.Start( kEnter + "pause\nquit\n", GameRun.PreparedSave( d => {
			d["money"] = 5000; d["level"] = 3; d["exp"] = 70; d["myUsakoreNum"] = 2;
			// Entries 1 and 2 hold other items, which the reset empties.
			d["aryGetItemData"][1] = new JsonObject { ["category"] = 0, ["id"] = 6, ["num"] = 2, ["state"] = 1 };
			d["aryGetItemData"][2] = new JsonObject { ["category"] = 1, ["id"] = 2, ["num"] = 1, ["state"] = 1 };
			// Both rabbits are dressed, but only rabbit 0 is undressed.
			foreach( int u in new[] { 0, 1 } ) {
				d["aryMyUsakore"][u]["bitFlg"] = 3;
				d["aryMyUsakore"][u]["aryEquipID"][0] = 6;
				d["aryMyUsakore"][u]["aryEquipID"][1] = 2;
			}
		} ) );
		JsonElement save = run.Save();
		Assert.DoesNotContain( "exception:", run.Output );
		Assert.Equal( (100, 0, 0), (save.GetProperty( "money" ).GetInt32(), save.GetProperty( "level" ).GetInt32(), save.GetProperty( "exp" ).GetInt32()) );
		// The first visit resets the save but does not mark the tutorial finished.
		Assert.Equal( 0, save.GetProperty( "tutorialFinish" ).GetInt32() );
		JsonElement box = save.GetProperty( "aryGetItemData" );
		Assert.Equal( (2, 0, true), (box[0].GetProperty( "category" ).GetInt32(), box[0].GetProperty( "id" ).GetInt32(), box[0].GetProperty( "num" ).GetInt32() > 0) );
		Assert.All( box.EnumerateArray().Skip( 1 ), i => Assert.Equal( 0, i.GetProperty( "num" ).GetInt32() ) );
		Assert.Equal( 0, save.GetProperty( "aryMyUsakore" )[0].GetProperty( "bitFlg" ).GetInt32() );
		Assert.Equal( 3, save.GetProperty( "aryMyUsakore" )[1].GetProperty( "bitFlg" ).GetInt32() );
	}

	// Each guiding step unlocks only its own menu button (the others stay as the window opening left them: off);
	// the close step turns all others off first.
	[Fact]
	public void EachGuideStepUnlocksOnlyItsMenuButton()
	{
		CoreGameManager core = SystemManager.GetCoreGameManager();
		core.GetUICommonManager().Init();
		PlazaObjMenuButton menu = new PlazaObjMenuButton();
		menu.Init();
		// No constructor or initialisers run. Only the fields set next hold values; the rest are
		// default.
		PlazaDirector pd = (PlazaDirector)RuntimeHelpers.GetUninitializedObject( typeof( PlazaDirector ) );
		Reflect.Set( pd, "m_menuBtn", menu );
		Reflect.Set( pd, "m_CoreGameManager", core );
		// Two placeholder guide objects.
		Reflect.Set( pd, "m_aryGuide", new[] { new GameObject( "hand" ), new GameObject( "arrow" ) } );
		GameObject[] parts = (GameObject[])Reflect.Get( menu, "m_aryParts" );
		// The indices of the parts whose collider is on, as eParts.
		Func<PlazaObjMenuButton.eParts[]> open = () => Enumerable.Range( 0, parts.Length ).Where( i => parts[i].collider.enabled ).Select( i => (PlazaObjMenuButton.eParts)i ).ToArray();

		var steps = new (ETutoStep step, PlazaObjMenuButton.eParts part)[] {
			(ETutoStep.Plaza_AnnoPush_MenuGatya, PlazaObjMenuButton.eParts.Gatya),
			(ETutoStep.Gatya_AnnoPush_MenuCustomize, PlazaObjMenuButton.eParts.Cutomize),
			(ETutoStep.Cstm_AnnoPush_MenuStgSel, PlazaObjMenuButton.eParts.StageSelect),
		};
		foreach( var s in steps ) {
			// All buttons are turned off first, as opening a window leaves them.
			pd.SetMenuBtnTouchFlg( false );
			Reflect.Call( pd, "changeTutoStep", s.step );
			Assert.Equal( new[] { s.part }, open() );
			Assert.Equal( s.step, core.GetTutoStep() );
		}
		// All buttons on, so the close step has to turn the others off itself.
		pd.SetMenuBtnTouchFlg( true );
		Reflect.Call( pd, "changeTutoStep", ETutoStep.StgSel_AnnoPush_Back );
		Assert.Equal( new[] { PlazaObjMenuButton.eParts.Back }, open() );
		// Back to no tutorial, since the collection's other tests share this state.
		core.SetTutoStep( ETutoStep.None );
	}

	//------------------------------------------------------------ helpers
	// each text found after the one before it
	static void InOrder( string output, params string[] texts )
	{
		int at = 0;
		foreach( string t in texts ) {
			int i = output.IndexOf( t, at, StringComparison.Ordinal );
			Assert.True( i >= 0, "not found after the previous step: " + t );
			// Searching on from the end of the match keeps the texts in order and stops one match
			// serving two texts.
			at = i + t.Length;
		}
	}
}
