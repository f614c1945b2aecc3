/*
 * Builds the resource paths for the message tables, one entry per EResourceMessage value. Each
 * path starts with "Message/", then a language folder taken from SystemManager when the entry is
 * built, then the relative path. A ".txt" suffix is added only when server data loading is on and
 * the entry is not LOCAL. The static table is built once, when the class is first initialized, so
 * a later language change does not alter its paths. Get indexes the table by the cast enum value,
 * so the table order must match the order of the EResourceMessage values.
 */
using UnityEngine;

/// <summary>
/// メッセージのパス情報.
/// </summary>
public struct SResourceMessageData
{
	public EResourceMessage id;		// メッセージのID
	public string path;				// リソースパス

	public SResourceMessageData(EResourceMessage _id, string _path, EResourceDataType _dataType)
	{
		id = _id;
		path = "Message/";

		switch(SystemManager.GetLanguage())
		{
		case ELanguage.JAPANESE:	path += "Japanese/";	break;
		case ELanguage.ENGLISH:		path += "English/";	break;
		// Any language without its own folder falls back to the English messages.
		default:	path += "English/";	break;
		}
		path += _path;

		// Every entry in the table below is LOCAL, so none of them gets the ".txt" suffix.
		if(SystemManager.IsLoadServerData() == true
		&& _dataType != EResourceDataType.LOCAL)
		{
			path += ".txt";
		}
	}
};

public static class ResourceMessagePath
{
	//! メッセージ登録情報
	private static readonly SResourceMessageData[] s_m_aData =
	{
		new SResourceMessageData(EResourceMessage.SYSTEM,	"system/system_msg",	EResourceDataType.LOCAL),		// システム
		new SResourceMessageData(EResourceMessage.PLAZA,	"plaza/plaza_msg",		EResourceDataType.LOCAL),		// プラザ
		new SResourceMessageData(EResourceMessage.GAME,		"game/game_msg",		EResourceDataType.LOCAL),		// ゲーム
		new SResourceMessageData(EResourceMessage.TUTORIAL,	"tutorial/tutorial_msg",EResourceDataType.LOCAL),		// チュートリアル
		new SResourceMessageData(EResourceMessage.TITLE,	"title/title_msg",		EResourceDataType.LOCAL),		// タイトル
		new SResourceMessageData(EResourceMessage.NAME_HUKU,"clothes/clothes_msg",	EResourceDataType.LOCAL),		// 服の名前
		new SResourceMessageData(EResourceMessage.NAME_ACCE,"acce/acce_msg",		EResourceDataType.LOCAL),		// アクセサリの名前
	};

	/// <summary>
	/// 情報取得.
	/// </summary>
	/// <param name="msgId"></param>
	/// <returns></returns>
	public static SResourceMessageData Get( EResourceMessage msgId )
	{
		if( msgId >= EResourceMessage.MAX ) {
			// With a null relative path, the string concatenation adds nothing, so this sentinel's
			// path ends at the language folder, for example "Message/English/".
			return new SResourceMessageData(EResourceMessage.MAX, null, EResourceDataType.LOCAL);
		}

		return s_m_aData[ (int)msgId ];
	}

	/// <summary>
	/// メッセージタイムスタンプリストへのパスを取得する.
	/// </summary>
	/// <returns>The time stamp list path.</returns>
	public static string GetTimeStampListPath()
	{
		// Local loading uses a bare resource name with no extension; server loading uses a full
		// URL to a .txt file under the asset bundle URL.
		if(!SystemManager.IsLoadServerData())
		{
			return "MessageTimeStamp";
		}

		return SystemIO.GetAssetBundleURL() + "/Message/MessageTimeStamp.txt";
	}
}
