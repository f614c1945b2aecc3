/// <summary>
/// Holds shared constants: the default fade time and the 640-by-960 screen size.
/// </summary>
public static class UserDefine
{
	//! フェードのデフォルト時間
	public static readonly float kDefaultFadeTime	= 0.5f;

	//! 画面幅
	public static readonly float kScreenWidth		= 640;

	//! 画面高さ
	public static readonly float kScreenHeight		= 960;
}
