using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

// Issue 6: the gacha (Shop menu): browse the open gachas, draw with money x1/x5/x10, the coin gacha, completion presents.
// Its rule tests share the game's static state in this process: one collection runs them one at a time.
[Collection( "game in this process" )]
public class GachaTests
{
	/// <summary>
	/// The waits let the title, then the plaza, come up before each button is sent; the last button
	/// is Shop, which opens the gacha.
	/// </summary>
	const string kToPlaza = "wait 5\nsend TitleButtonCallback Callback_Start\nwait 5\nsend UICommonButtonCallback Callback_Shop\nwait 3\n";
	/// <summary>
	/// Each show prints a block that starts with "Panel (", and the browse test splits its output
	/// on that.
	/// </summary>
	const string kShowGatya = "show UI gacya/07_camera/Anchor/Panel\n";

	// Job 1: opens on gacha A, Next/Prev go through the open ones only (A, B, D), each with name, price, NEW and completion;
	// the back key closes it and the next opening starts on the gacha last shown.
	[Fact]
	public void BrowseTheOpenGachasAndReopenOnTheLastOne()
	{
		// The save opens gacha B (index 1) and gives one item that has already been seen. C stays
		// closed, so Next from B goes to the coin gacha D.
		GameRun run = GameRun.Start( kToPlaza + kShowGatya
			+ "send UICommonButtonCallback Callback_Next\n" + kShowGatya + "wait 3\n" + kShowGatya + "show UI common/10_camera/Anchor/Panel/gacya_win_1\n"
			+ "send UICommonButtonCallback Callback_Next\nwait 3\n" + kShowGatya
			+ "send UICommonButtonCallback Callback_Prev\n" + kShowGatya + "wait 3\n"
			+ "send UICommonButtonCallback Callback_Next\nwait 3\nkey Escape\nwait 3\nshow UI gacya\n"
			+ "send UICommonButtonCallback Callback_Shop\nwait 3\n" + kShowGatya,
			Prepared( d => { d["aryGatyaData"][1]["openFlg"] = 1; own( d, 0, 0 ); } ) );
		// Skip(1) drops what came before the first panel. view[i] is the i-th show of the panel,
		// plus whatever was printed after it up to the next one.
		string[] view = run.Output.Split( "\nPanel (" ).Skip( 1 ).ToArray();

		Assert.Contains( "label:\"Fluffy Gacha\"", view[0] );
		Assert.Contains( "label:\"10%\"", view[0] );
		Assert.DoesNotContain( "new (", view[0] );
		// This show comes straight after Next with no wait, so the panel is still in its turning
		// animation.
		Assert.Contains( "gacya (0, 0, 0) anim:gacya_prev", view[1] );
		// view[2] also holds the gacya_win_1 block shown just after it, and that block carries B's
		// price.
		Assert.Contains( "label:\"Sparkle Gacha\"", view[2] );
		Assert.Contains( "new (", view[2] );
		Assert.Contains( "label:\"200 Usadoru\"", view[2] );
		// C is closed, so Next from B lands on D.
		Assert.Contains( "label:\"Coin Gacha\"", view[3] );
		Assert.Contains( "gacya (0, 0, 0) anim:gacya_next", view[4] );
		Assert.Contains( "no active object: UI gacya", run.Output );
		// The back key closed the window while it was on D, so the Shop reopens on D rather than
		// A.
		Assert.Contains( "label:\"Coin Gacha\"", view[5] );
		Assert.DoesNotContain( "exception:", run.Output );
	}

	// Job 2: x5 then x1 on gacha A take 500 + 100 money, add six draws to the item box as NEW, save,
	// show the item list then the single item window, and give the Customize menu its NEW mark;
	// the first items bring the item-count present (+100 money), which the money panel shows. Another launch draws others.
	[Fact]
	public void DrawWithMoneyTakesThePriceAndAddsTheItems()
	{
		string script = kToPlaza
			+ "send UICommonButtonCallback Callback_Gatya_5\nwait 10\nshow UI common/16_camera\nsend UICommonButtonCallback Callback_Yes\nwait 3\n"
			+ "send UICommonButtonCallback Callback_Yes\nwait 3\nsend UICommonButtonCallback Callback_Yes\nwait 3\nshow UI common/10_camera/Anchor/Panel/usadoru\n"
			+ "send UICommonButtonCallback Callback_Gatya_1\nwait 8\nshow UI common/16_camera\nsend UICommonButtonCallback Callback_Yes\nwait 3\n"
			+ "show UI common/10_camera/Anchor/Panel/button_menu\n";
		// Worked money: 650 - 500 (x5) + 100 (item-count present) = 250 on the panel, then - 100
		// (x1) = 150 in the save.
		Action<JsonNode> edit = d => { d["money"] = 650; d["aryPresentState"][(int)EPresentCondition.TotalItemNum] = 30; };
		GameRun run = GameRun.Start( script, Prepared( edit ) );
		JsonElement save = run.Save();
		Func<JsonElement, string> drawn = sv => string.Join( " ", Items( sv ).Select( i => i.GetProperty( "category" ) + "/" + i.GetProperty( "id" ) + "x" + i.GetProperty( "num" ) ) );
		// A second launch runs the same script from the same save and must draw other items, so
		// the draw does not follow from the save.
		Assert.NotEqual( drawn( save ), drawn( GameRun.Start( script, Prepared( edit ) ).Save() ) );

		Assert.Equal( 150, save.GetProperty( "money" ).GetInt32() );
		Assert.Contains( "usadoru (0, 0, 0)\n  ita (0, 0, 0)\n  txt_num (0, 0, 0) label:\"250\"", run.Output );
		// Categories 0 and 1 are clothes and accessories. This filter leaves out the category 2
		// colour that a present may add.
		List<JsonElement> got = Items( save ).Where( i => i.GetProperty( "category" ).GetInt32() < 2 ).ToList();
		Assert.Equal( 6, got.Sum( i => i.GetProperty( "num" ).GetInt32() ) );
		// State 0 is the NEW state that every drawn item comes in with.
		Assert.All( got, i => Assert.Equal( 0, i.GetProperty( "state" ).GetInt32() ) );
		Assert.Contains( "sound: se_032", run.Output );
		Assert.Contains( "label:\"Items you got\"", run.Output );
		Assert.Contains( "label:\"You got an item!\"", run.Output );
		// The NEW mark sits under menu button 3, two more spaces in.
		Assert.Contains( "    3 (0, 0, 0)\n      new (", run.Output );
		Assert.DoesNotContain( "exception:", run.Output );
	}

	// Job 3: on the coin gacha (D) Use coins spends 3 SNS coins for one item and saves; with 1 coin left it is refused;
	// Get coins opens the coin list.
	[Fact]
	public void CoinGachaSpendsCoinsAndGetCoinsOpensTheList()
	{
		// B is not opened in this save, so Next from A lands on D.
		GameRun run = GameRun.Start( kToPlaza + "send UICommonButtonCallback Callback_Next\nwait 3\n"
			+ "send UICommonButtonCallback Callback_Gatya_UseCoin\nwait 8\nsend UICommonButtonCallback Callback_Yes\nwait 3\n"
			+ "send UICommonButtonCallback Callback_Gatya_UseCoin\nwait 3\nshow UI common/10_camera/Anchor/Panel/gacya_win_2/coin\n"
			+ "send UICommonButtonCallback Callback_Gatya_AddCoin\nwait 3\nshow UI common/16_camera\n",
			Prepared( d => d["coinNum"] = 4 ) );
		JsonElement save = run.Save();

		Assert.Equal( 1, save.GetProperty( "coinNum" ).GetInt32() );
		Assert.Equal( 100, save.GetProperty( "money" ).GetInt32() );
		// Exactly one clothes or accessory item is expected, and it must come from gacha D's
		// table.
		JsonElement got = Assert.Single( Items( save ), i => i.GetProperty( "category" ).GetInt32() < 2 );
		Assert.Contains( GatyaTable( "d" ), e => e.category == got.GetProperty( "category" ).GetInt32() && e.itemID == got.GetProperty( "id" ).GetInt32() );
		Assert.Contains( "label:\"X1\"", run.Output );
		Assert.Contains( "label:\"Get more coins\"", run.Output );
		Assert.DoesNotContain( "exception:", run.Output );
	}

	// Job 4: owning all of gacha A gives its completion present (body colour 4, x10) with the present window, saved once:
	// opening the gacha again gives nothing more.
	[Fact]
	public void CompletionPresentIsGivenOnce()
	{
		string show = "show UI common/17_camera/Anchor/Panel/Present_win_1/win_1\n";
		GameRun run = GameRun.Start( kToPlaza + "wait 2\n" + show + "send UICommonButtonCallback Callback_Yes\nwait 3\n"
			+ "send UICommonButtonCallback Callback_Back\nwait 3\nsend UICommonButtonCallback Callback_Shop\nwait 5\n" + show,
			Prepared( d => {
				// Every entry of table a is owned, so A stands complete when the Shop opens.
				foreach( ParamGatyaItem e in GatyaTable( "a" ) ) own( d, e.category, e.itemID );
				d["aryPresentState"][(int)EPresentCondition.TotalItemNum] = 31;
			} ) );
		JsonElement save = run.Save();

		// Each piece after the first one marks one showing of the window, and it must appear only
		// once across both openings.
		Assert.Single( run.Output.Split( "label:\"Gacha complete!\"" ).Skip( 1 ) );
		Assert.Equal( 1, save.GetProperty( "aryPresentState" )[(int)EPresentCondition.GatyaComp].GetInt32() );
		JsonElement color = Assert.Single( Items( save ), i => i.GetProperty( "category" ).GetInt32() == 2 && i.GetProperty( "id" ).GetInt32() == 4 );
		Assert.Equal( 10, color.GetProperty( "num" ).GetInt32() );
		Assert.DoesNotContain( "exception:", run.Output );
	}

	// The rarity is picked by the gacha's weights, then an item of that rarity from its table; no weighted rarity is empty.
	[Fact]
	public void RarityIsPickedByTheWeightsFromTheTable()
	{
		Shop.ShopWindowTask shop = ShopOn( EGatyaType.A, new SaveData() );
		PlazaParamManager param = PlazaDirector.GetParamManager();
		for( EGatyaType type = EGatyaType.A; type < EGatyaType.Max; type++ ) {
			((Shop.GatyaList)Reflect.Get( shop, "m_gatya" )).m_nowGatyaIndex = (int)type;
			// A fixed seed makes the 4000 draws come out the same on every run.
			UnityEngine.Random.seed = 7;
			ItemData[] draws = (ItemData[])Reflect.Call( shop, "createGatyaGetItemData", 4000 );
			ParamGatya gatya = param.getGatyaParam( type );
			// Rarities run from 1 to 5, and the rate for rarity r is at index r - 1. With a rate
			// of 0.25, the share must lie between 0.22 and 0.28, which is 880 to 1120 of the 4000
			// draws.
			for( int r = 1; r <= 5; r++ ) {
				double share = draws.Count( i => i.rarity == r ) / 4000.0;
				Assert.InRange( share, gatya.getGatyaRarityRate( r - 1 ) - 0.03, gatya.getGatyaRarityRate( r - 1 ) + 0.03 );
			}
			foreach( ItemData item in draws ) {
				Assert.Contains( param.getGatyaItemTbl( type ), e => e.category == (int)item.category && e.itemID == item.id );
				int rarity = item.category == EItemCategory.Huku ? param.getParamHuku( item.id ).rarity : param.getParamAcce( item.id ).rarity;
				Assert.Equal( item.rarity, rarity );
			}
		}
	}

	// Money (or coins) short of price x count: refused, nothing taken, nothing added.
	[Fact]
	public void DrawIsRefusedWhenMoneyOrCoinsAreShort()
	{
		SaveData data = new SaveData();
		data.money = 499;
		data.coinNum = 2;
		Shop.ShopWindowTask shop = ShopOn( EGatyaType.A, data );

		// A null answer is the refusal: 499 is short of the money asked, and 2 coins are short of
		// 3.
		Assert.Null( Reflect.Call( shop, "useMoneyGatya", 500, 5 ) );
		Assert.Null( Reflect.Call( shop, "useCoinGatya", 3, 1 ) );
		Assert.Equal( 499, data.money );
		Assert.Equal( 2, data.coinNum );
		Assert.Equal( 0, data.aryGetItemData[1].num );
	}

	// A present tier, once taken, is not offered again: item count goes to the next tier, a completed gacha to nothing.
	[Fact]
	public void PresentTierIsOfferedUntilTaken()
	{
		Shop.ShopWindowTask shop = ShopOn( EGatyaType.A, new SaveData() );
		PlazaDirector plaza = PlazaDirector.GetInstance();
		CoreGameManager core = (CoreGameManager)Reflect.Get( shop, "m_coreMgr" );
		int id;

		// 3 items reach the first item-count tier (id 0).
		Assert.True( plaza.IsPresent( EPresentCondition.TotalItemNum, 3, out id ) );
		Assert.Equal( 0, id );
		core.SetSaveDataPresentFinish( EPresentCondition.TotalItemNum, 0, true );
		// Once tier 0 is marked taken, 5 items reach no tier and 6 items reach the next one (id
		// 1).
		Assert.False( plaza.IsPresent( EPresentCondition.TotalItemNum, 5, out id ) );
		Assert.True( plaza.IsPresent( EPresentCondition.TotalItemNum, 6, out id ) );
		Assert.Equal( 1, id );

		// A gacha's completion present comes only at 100. Taking D's present leaves A's still on
		// offer, because each gacha has its own.
		Assert.False( plaza.IsPresent( EPresentCondition.GatyaComp, (int)EGatyaType.D, 99, out id ) );
		Assert.True( plaza.IsPresent( EPresentCondition.GatyaComp, (int)EGatyaType.D, 100, out id ) );
		core.SetSaveDataPresentFinish( EPresentCondition.GatyaComp, id, true );
		Assert.False( plaza.IsPresent( EPresentCondition.GatyaComp, (int)EGatyaType.D, 100, out id ) );
		Assert.True( plaza.IsPresent( EPresentCondition.GatyaComp, (int)EGatyaType.A, 100, out id ) );
	}

	//------------------------------------------------------------ helpers
	// a save whose tutorial is finished (new-game values otherwise), changed by edit, in a new data folder
	static string Prepared( Action<JsonNode> edit )
	{
		// tutorialFinish is set before edit runs, so an edit can still change it.
		return GameRun.PreparedSave( d => { d["tutorialFinish"] = 1; edit( d ); } );
	}

	static void own( JsonNode d, int category, int id )
	{
		// Takes the first empty slot (num 0 or less). If no slot is empty, First throws.
		JsonNode slot = d["aryGetItemData"].AsArray().First( i => (int)i["num"] <= 0 );
		slot["category"] = category;
		slot["id"] = id;
		slot["num"] = 1;
		// The item is owned and already seen, unlike a drawn item, which comes in as NEW.
		slot["state"] = (int)GetItemData.eState.NewEnd;
	}

	static IEnumerable<JsonElement> Items( JsonElement save )
	{
		// A slot with num 0 or less counts as empty.
		return save.GetProperty( "aryGetItemData" ).EnumerateArray().Where( i => i.GetProperty( "num" ).GetInt32() > 0 );
	}

	internal static T[] Param<T>( string name )
	{
		return LitJson.JsonMapper.ToObject<T[]>( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "Resources", "Param", name + ".json" ) ) );
	}

	internal static ParamGatyaItem[] GatyaTable( string letter )
	{
		return Param<ParamGatyaItem>( "gatya_item_" + letter );
	}

	// the shop's draw over the game's data, without the scene: param manager from the data files, a plaza holding it,
	// the save's CoreGameManager, a gacha list of all four gachas standing on `type`
	static Shop.ShopWindowTask ShopOn( EGatyaType type, SaveData data )
	{
		PlazaParamManager param = new PlazaParamManager();
		Reflect.Set( param, "m_aryHukuParam", Param<ParamHuku>( "huku" ) );
		Reflect.Set( param, "m_aryAcceParam", Param<ParamAcce>( "acce" ) );
		Reflect.Set( param, "m_aryParamGatya", Param<ParamGatya>( "gatya" ) );
		var tables = (Dictionary<int, ParamGatyaItem[]>)Reflect.Get( param, "m_gatyaItemDic" );
		foreach( ParamGatya gatya in Param<ParamGatya>( "gatya" ) ) {
			// Table ids 0 to 3 pick the files gatya_item_a to gatya_item_d. An id of 4 or more
			// would run past "abcd" and throw.
			tables[gatya.gatyaTblID] = GatyaTable( "abcd"[gatya.gatyaTblID].ToString() );
		}
		// There is one present table per condition, in this order: item count, gacha completion,
		// SNS post.
		Reflect.Set( param, "m_presentParamTbl", new[] { Param<PresentParam>( "present_item_num" ), Param<PresentParam>( "present_gatya_comp" ), Param<PresentParam>( "present_post_sns" ) } );

		TemplateSaveData save = new TemplateSaveData();
		save.Data = data;
		CoreGameManager core = new CoreGameManager( save );
		// No constructor runs, so the director holds only the fields set here. Setting the static
		// instance makes GetInstance and GetParamManager answer with it, and that static is the
		// state the collection keeps from running in parallel.
		PlazaDirector plaza = (PlazaDirector)RuntimeHelpers.GetUninitializedObject( typeof( PlazaDirector ) );
		Reflect.Set( plaza, "m_paramMgr", param );
		Reflect.Set( plaza, "m_CoreGameManager", core );
		Reflect.SetStatic( typeof( PlazaDirector ), "s_m_instance", plaza );

		Shop.GatyaList list = new Shop.GatyaList();
		Reflect.Set( list, "m_openGatyaTbl", new[] { EGatyaType.A, EGatyaType.B, EGatyaType.C, EGatyaType.D } );
		list.m_nowGatyaIndex = (int)type;
		Shop.ShopWindowTask shop = new Shop.ShopWindowTask();
		Reflect.Set( shop, "m_coreMgr", core );
		Reflect.Set( shop, "m_gatya", list );
		return shop;
	}
}
