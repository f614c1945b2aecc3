/*
 * Holds the plaza's fixed SNS definitions: the networks and the post targets, plus static lookups.
 * The lookups turn a network or target into a display name, a message-label number or a currency
 * reward. Each lookup is a plain switch with no shared state. Combinations with no mapping fall
 * back to an error string, to MAX with a logged warning, to a default label, or to zero coins.
 */
using UnityEngine;

public static class SNSDefine
{
	// SNS種類.
	public enum eSNS
	{ 
		Twitter = 0,
		Facebook,

		/// <summary>
		/// Max comes right after the last network, so it equals the number of networks (2).
		/// </summary>
		Max
	};

	// 送信先.
	public enum eTarget
	{
		PostMsg			= 0,	// 投稿のみ(メッセージ).
		PostPhoto,				// 投稿(写真).
		OfficialMW,				// 公式ホームページ.
		OnlineStoreMW,			// オンラインストアアプリ.
		YuruAnimal,				// ゆるふわアニマル.
		BUGS_POPO,				// BUGS_POPO.

		Max = 31
	};

	public const int kMaxCoin = 999;
	public const string kFacebookPageBaseURL = "http://www.facebook.com/";


	/// <summary>
	/// SNS名を取得.
	/// </summary>
	public static string getSNSName( eSNS snsType )
	{
		// The display name comes from the system message table rather than a literal, so it
		// follows whatever text that table holds.
		switch( snsType )
		{ 
			case eSNS.Twitter:
			{
				return SystemManager.GetSystemMessageNo(
					(int)systemMessage.ELabels.Twitter );
			}
			case eSNS.Facebook:
			{
				return SystemManager.GetSystemMessageNo(
					(int)systemMessage.ELabels.Facebook );
			}
		}

		// Reached for Max or any value that is neither Twitter nor Facebook.
		return "ERROR!";
	}

	/// <summary>
	/// ID文字列ラベルのメッセージIDを取得.
	/// </summary>
	public static int getIdMsgLabelNo( eSNS snsType, eTarget target )
	{ 
		// MAX is the "no mapping" marker that the check at the end looks for.
		plazaMessage.ELabels no = plazaMessage.ELabels.MAX;

		switch( snsType )
		{ 
			case eSNS.Twitter:
			{ 
				switch( target )
				{ 
					case eTarget.OfficialMW:
					{
						no = plazaMessage.ELabels.TWITTER_ID_1;
						break;
					}
					case eTarget.OnlineStoreMW:
					{
						no = plazaMessage.ELabels.TWITTER_ID_2;
						break;
					}
					case eTarget.YuruAnimal:
					{
						no = plazaMessage.ELabels.TWITTER_ID_3;
						break;
					}
					case eTarget.BUGS_POPO:
					{
						no = plazaMessage.ELabels.TWITTER_ID_4;
						break;
					}
				}
				
				break;
			}
			case eSNS.Facebook:
				{
					// Facebook maps only OnlineStoreMW, so every other Facebook target keeps MAX.
					switch ( target )
					{
					case eTarget.OnlineStoreMW:
						no = plazaMessage.ELabels.FACEBOOK_ID_1;
						break;
					}
				}
				break;
		}

		// For example, Twitter with PostMsg matches no inner case, so MAX is logged and its int
		// value is still returned; the caller gets no exception.
		if( no == plazaMessage.ELabels.MAX )
		{ 
			Debug.LogWarning( "Unknown!! Type = " + snsType + "  Target = " + target );
		}
		return (int)no;
	}

	/// <summary>
	/// 名前文字列ラベルのメッセージIDを取得.
	/// </summary>
	public static int getNameMsgLabelNo( eTarget target )
	{ 
		// Targets with no case, such as PostMsg and PostPhoto, return this GATYA_NAME_1 label
		// unchanged.
		plazaMessage.ELabels no = plazaMessage.ELabels.GATYA_NAME_1;
		switch( target )
		{ 
			case eTarget.OfficialMW:
			{
				no = plazaMessage.ELabels.SNS_NAME_1;
				break;
			}
			case eTarget.OnlineStoreMW:
			{
				no = plazaMessage.ELabels.SNS_NAME_2;
				break;
			}
			case eTarget.YuruAnimal:
			{
				no = plazaMessage.ELabels.SNS_NAME_3;
				break;
			}
			case eTarget.BUGS_POPO:
			{
				no = plazaMessage.ELabels.SNS_NAME_4;
				break;
			}
		}
		
		return (int)no;
	}


	// はちたま通貨加算.
	public static int getFinishAddCoin( eTarget target )
	{ 
		// A message post gives 1, a photo post 0, and each of the four account targets 3; Max or
		// any other value falls through to 0.
		switch( target )
		{ 
			case eTarget.PostMsg:	return 1;
			case eTarget.PostPhoto:	return 0;
			case eTarget.OfficialMW:
			case eTarget.OnlineStoreMW:
			case eTarget.YuruAnimal:
			case eTarget.BUGS_POPO:
			{
				return 3;
			}
		}
		return 0;
	}
}
