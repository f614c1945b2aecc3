/*
 * Holds compile-time limits and settings shared across the app: the project name, score, combo,
 * money and name-length caps, item and costume counts, photo folder names per language,
 * per-category save counts and two site URLs. Because every member is const, each value is copied
 * into the code that uses it when that code is compiled.
 */
using UnityEngine;


////////////////////////////////////////////////////////////
//
// アプリ定義
// ※遷移先とベンダ用の切り替えなど　定数系を定義しておく。
//
public static class AppDefine
{
	public const string kAppName = "MT61 Usakore";			// プロジェクト名
    public const int	kMaxScoreDigit = 5;		// 最大スコアは記録２４作って話で、これ以上は表記されない。正常動作ごGA保証できない。
    /// <summary>
    /// Five nines, the largest number with kMaxScoreDigit digits; it is a literal, so changing the
    /// digit count needs a matching edit here.
    /// </summary>
    public const int	kMaxScore = 99999;		// kMaxScoreDigit桁の最大値
    
    public const int    kMaxComboDigit = 3;     // コンボの最大桁数	(kMaxScoreDigit より大きい値を入れてはいかん。)
    public const int    kMaxComboRateApplyNum = 6;
    
    /// <summary>
    /// As a fixed-point scale, 1.0 maps to 10000, which keeps four decimal places.
    /// </summary>
    public const int	kFloatIntRate = 10000;		// 浮動小数点を直積する際に必要になる値

	public const int 	kMaxRarity = 5;			// レアリティの最大値。	// 構造体の配列の要素数が、静的初期化が出来なくて、面倒くさいのでここで定数化。
	public const int	kMaxMyUsakore = 5;		// じぶんのうさこ数
	public const int	kMaxHuku = 100;			// 服の最大値(＜－定数化して、Enumの要素数を増やして、いろいろ調整して利用する話に)
	public const int	kMaxAcce = 57;			// アクセの最大値
	public const int	kMaxColor = 10;			// 色の最大値(本体含む)
	/// <summary>
	/// 157 matches kMaxHuku + kMaxAcce (100 + 57), and kMaxItem's 167 is that plus kMaxColor's 10;
	/// none of these sums is computed.
	/// </summary>
	public const int	kMaxCostume = 157;		// 着せ替えの最大値(服＋アクセ＋色)
	public const int	kMaxItem = 167;			// うさだる＋着せ替え
	/// <summary>
	/// The largest seven-digit value.
	/// </summary>
	public const int	kMaxMoney = 9999999;		// お金の最大値(７桁)

	public const int	kMaxNameLen_JP = 5;			// おなまえ最大文字数 JP
	public const int	kMaxNameLen_US = 10;		// おなまえ最大文字数 US

	public const string kPicSaveFolderNameJP = "MW_Usakore";  // フォトフレームの保存場所のフォルダ名
	public const string kPicSaveFolderNameUS = "MW_MoshiKawa";// フォトフレームの保存場所のフォルダ名
    
    public const int    kMaxSaveStg = 12;       // ステージのセーブ数
    public const int    kMaxSaveStgLevel = 12;   // ステージごとのレベルのセーブ数
    public const int    kMaxSaveMyUsakore = 10;  // 自分のうさこごとのセーブ数
    public const int    kMaxSaveCategory = 6;   // カテゴリごとのセーブ数
    public const int    kMaxSaveGetItem = 400;  // 取得したアイテムのセーブ数
    public const int    kMaxSaveTab = 6;        // 着せ替えタブのセーブ数
    public const int    kMaxSaveItemHistory = 10;   // ゲット履歴
    public const int    kMaxSaveGatya = 8;      // ガチャ
    public const int    kMaxSaveTimeStamp = 4;  // タイムスタンプ
    public const int    kMaxSavePresentBitState = 6; // どのくらいガチャしたか北の情報
    
    public const string kOfficialSiteURL = "http://www.official-site.example/";   // 公式サイト
    public const string kOnlineStoreURL = "http://www.online-store.example/";   // オンラインストア

}
