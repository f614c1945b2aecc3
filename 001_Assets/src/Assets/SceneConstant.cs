/*
 * Holds the scene name strings that other code uses to pick scenes, split into main scenes and UI
 * scenes. These are plain readonly strings, so they must match the scene names exactly, including
 * case and spaces.
 */
using UnityEngine;

public static class SceneName
{
	/// <summary>
	/// kInit has the same value as kLogo, so both refer to the same scene.
	/// </summary>
	public static readonly string kInit		= "logo";
	public static readonly string kLogo		= "logo";
	public static readonly string kTitle	= "title";
	public static readonly string kPlaza	= "plaza";
	public static readonly string kMain		= "main";
	public static readonly string kShop		= "shop";
}

public static class UISceneName
{
	public static readonly string kTitle	= "UI_title";
	/// <summary>
	/// The stored name is spelled "gacya", unlike the member name.
	/// </summary>
	public static readonly string kGatya	= "UI_gacya";

	public static readonly string kChange	= "UI_change";

	public static readonly string kMainGame	= "UI_maingame";

	//ステージ選択画面
	public static readonly string kStage_1		= "UI_stage1";
	public static readonly string kStage_2		= "UI_stage2";
	public static readonly string kStage_3		= "UI_stage3";
	public static readonly string kStage_4		= "UI_stage4";

	//広場
	public static readonly string kStgSelect	= "UI_select";

	//広場選択画面
	public static readonly string kPlaza_1	= "UI_hiroba";
	/// <summary>
	/// These plaza names contain a space before the digit, and that space is part of the name.
	/// </summary>
	public static readonly string kPlaza_2	= "UI_hiroba 1";
	public static readonly string kPlaza_3	= "UI_hiroba 2";
	public static readonly string kPlaza_4	= "UI_hiroba 3";

	public static readonly string kNowLoading	= "UI_loading";

	// 常にいるUI
	public static readonly string kCommon		= "UI_common";

	// フェード用
	public static readonly string kFade		= "UI_fade";

	//チュートリアル
	public static readonly string kTutoPlaza	= "UI_tuto_change";
	public static readonly string kTutoGame		= "UI_tuto_main";
}
