/*
 * Collects UI button presses so other code can poll them instead of reacting inside the click
 * handlers. There are two separate channels. Each named Callback_ method overwrites m_pushButton
 * with one ePush value, so only the latest named press since the last clear is kept. The numbered
 * Callback_Button_ methods OR bits into m_bitPush, so several numbered presses can pile up.
 * Readers use GetPushFlg or IsPushFlg and must call PushFlgClear to reset both channels, and
 * CallbackSet wires a button object to the numbered handlers by name.
 */
using UnityEngine;

/// <summary>
/// UIボタンが押された時の処理コールバックです.
/// </summary>
public class UICommonButtonCallback : MonoBehaviour
{
	/// <summary>
	/// These values go into m_pushButton, and None means no named button was pressed since the last
	/// clear.
	/// </summary>
	public enum ePush
	{
		None = 0,
		Pause,				// ポーズ.
		Resume,				// 続ける(ポーズ解除).
		Retry,				// リトライ.
		Sound,				// サウンド.
		BackSelect,			// 戻る(セレクト).
		Back,				// 戻る.
		StageSelect,		// ステージセレクト.
		UsaCustom,			// ウサギカスタム. // ウサギ着せ替え画面へ遷移
		Shop,				// ショップ.
		GameHelp,			// ゲームの遊び方.
		CameraShoot,		// カメラ撮影.
		No,					// いいえ.
		Yes,				// はい.
		Gatya_1,			// ガチャ 1回.
		Gatya_5,			// ガチャ 5回.
		Gatya_10,			// ガチャ 10回.
		Next,				// 次.
		Prev,				// 前.
		Page_Next,			// ページ送り 前.
		Page_Prev,			// ページ送り 後.
		RemoveHuku,			// 服脱がしボタン.
		RemoveAcce,			// アクセサリー脱がしボタン.
		Save,				// 保存ボタン.
		Delete,				// 削除ボタン.
		Twitter,			// Twitterボタン.
		Facebook,			// Facebookボタン.
		Ranking,			// ランキングボタン.
		HP,					// ホームページボタン.
		OnlineStore,		// オンラインストアボタン.
		Staff,				// スタッフボタン.
		UseCoin,			// コイン利用ボタン.
		AddCoin,			// コイン追加ボタン.

		PostTweet,          // 大脱出チュートリアルをTwitterでシェアボタン
		PostWall,           // 大脱出チュートリアルをFacebook(壁投稿)でシェアボタン
		
		FollowOfficialMW,   // 公式Twitterをフォローボタン
		FollowOnlineStoreMW,// オンラインストア公式Twitterをフォローボタン
		FollowYuruAnimal,   // ゆるアニマルTwitter
		FollowBUGS_POPO,    // BUGS_POPO
		LikeOnlineStoreMW,  // オンラインストアをいいね！ボタン
	}

	/// <summary>
	/// Each named callback overwrites this value, so if two buttons are pressed before a poll, only
	/// the second one is seen.
	/// </summary>
	private ePush	m_pushButton;	// 押されたボタンフラグ情報.
	/// <summary>
	/// Bit n is set by Callback_Button_n. Only ids 0 to 5 have handlers here.
	/// </summary>
	private int		m_bitPush;		// 押されたボタンビットフラグ情報.
//---------------------------------
	private void Start()
	{
		// The object is kept across scene loads, so presses can still be read after a scene change
		// until something clears them.
		DontDestroyOnLoad( this.gameObject );
		this.PushFlgClear();
	}
//---------------------------------
//---------------------------------
	public void PushFlgClear()
	{
		m_pushButton = ePush.None;
		m_bitPush = 0;
	}

	/// <summary>
	/// Reads the value without clearing it.
	/// </summary>
	public ePush GetPushFlg()
	{
		return m_pushButton;
	}

	public void Callback_Pause()
	{
		m_pushButton = ePush.Pause;
	}

	public void Callback_Resume()
	{
		m_pushButton = ePush.Resume;
	}

	public void Callback_Retry()
	{
		m_pushButton = ePush.Retry;
	}

	public void Callback_Sound()
	{
		m_pushButton = ePush.Sound;
	}

	public void Callback_BackSelect()
	{
		m_pushButton = ePush.BackSelect;
	}

	public void Callback_Back()
	{
		m_pushButton = ePush.Back;
	}

	public void Callback_StageSelect()
	{
		m_pushButton = ePush.StageSelect;
	}

	/// <summary>
	/// This name differs from the value it sets: it records UsaCustom.
	/// </summary>
	public void Callback_ChangeHuku()
	{
		m_pushButton = ePush.UsaCustom;
	}

	public void Callback_Shop()
	{
		m_pushButton = ePush.Shop;
	}

	public void Callback_Help()
	{
		m_pushButton = ePush.GameHelp;
	}

	public void Callback_Camera()
	{
		m_pushButton = ePush.CameraShoot;
	}

	public void Callback_No()
	{
		m_pushButton = ePush.No;
	}

	public void Callback_Yes()
	{
		m_pushButton = ePush.Yes;
	}

	public void Callback_Gatya_1()
	{
		m_pushButton = ePush.Gatya_1;
	}

	public void Callback_Gatya_5()
	{
		m_pushButton = ePush.Gatya_5;
	}

	public void Callback_Gatya_10()
	{
		m_pushButton = ePush.Gatya_10;
	}

	public void Callback_Next()
	{
		m_pushButton = ePush.Next;
	}

	public void Callback_Prev()
	{
		m_pushButton = ePush.Prev;
	}

	public void Callback_PageNext()
	{
		m_pushButton = ePush.Page_Next;
	}

	public void Callback_PagePrev()
	{
		m_pushButton = ePush.Page_Prev;
	}

	public void Callback_RemoveHuku()
	{
		m_pushButton = ePush.RemoveHuku;
	}

	public void Callback_RemoveAcce()
	{
		m_pushButton = ePush.RemoveAcce;
	}

	public void Callback_Save()
	{
		m_pushButton = ePush.Save;
	}

	public void Callback_Delete()
	{
		m_pushButton = ePush.Delete;
	}

	public void Callback_Twitter()
	{
		m_pushButton = ePush.Twitter;
	}

	public void Callback_Facebook()
	{
		m_pushButton = ePush.Facebook;
	}

	public void Callback_Ranking()
	{
		m_pushButton = ePush.Ranking;
	}

	public void Callback_HP()
	{
		m_pushButton = ePush.HP;
	}

	public void Callback_OnlineStore()
	{
		m_pushButton = ePush.OnlineStore;
	}

	public void Callback_Staff()
	{
		m_pushButton = ePush.Staff;
	}

	/// <summary>
	/// Records the plain UseCoin value. AddCoin below works the same way.
	/// </summary>
	public void Callback_Gatya_UseCoin()
	{
		m_pushButton = ePush.UseCoin;
	}

	public void Callback_Gatya_AddCoin()
	{
		m_pushButton = ePush.AddCoin;
	}

	// 大脱出チュートリアルをTwitterでシェアボタン
	public void Callback_PostTweet()
	{
		m_pushButton = ePush.PostTweet;
	}
	// 大脱出チュートリアルをFacebook(壁投稿)でシェアボタン
	public void Callback_PostWall()
	{
		m_pushButton = ePush.PostWall;
	}
	


	// 公式Twitterをフォローボタン
	public void Callback_FollowOfficialMW()
	{
		m_pushButton = ePush.FollowOfficialMW;
	}
	
	// オンラインストア公式Twitterをフォローボタン
	public void Callback_FollowOnlineStoreMW()
	{
		m_pushButton = ePush.FollowOnlineStoreMW;
	}
	
	// ゆるアニマルTwitter
	public void Callback_FollowYuruAnimal()
	{
		m_pushButton = ePush.FollowYuruAnimal;
	}
	
	// BUGS_POPO
	public void Callback_FollowBUGS_POPO()
	{
		m_pushButton = ePush.FollowBUGS_POPO;
	}

	// オンラインストアをいいね！ボタン
	public void Callback_LikeOnlineStoreMW()
	{
		m_pushButton = ePush.LikeOnlineStoreMW;
	}

//---------------------------------
	public void CallbackSet( GameObject obj, int id )
	{
		// A null object is ignored and nothing is wired.
		if( obj == null )
		{
			return;
		}

		// An existing UIButtonMessage is reused, so calling this again on the same object just
		// retargets it rather than adding a second one.
		UIButtonMessage buttonMessage = obj.GetComponent<UIButtonMessage>();
		if( buttonMessage == null )
		{
			buttonMessage = obj.AddComponent<UIButtonMessage>();
		}

		buttonMessage.target = this.gameObject;
		// The message name is built from id, so id 3 gives "Callback_Button_3", which sets bit 3.
		// Only ids 0 to 5 match a method in this class.
		buttonMessage.functionName = "Callback_Button_" + id;
		buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;
	}

	public bool IsPushFlg( int id )
	{
		// For example, after presses on buttons 1 and 3, m_bitPush is 0b1010 = 10. IsPushFlg(3)
		// tests 10 & 8 = 8, which is true, and IsPushFlg(2) tests 10 & 4 = 0, which is false.
		// Because C# masks an int shift count to 5 bits, id 32 tests the same bit as id 0.
		return ( ( m_bitPush & ( 1 << id ) ) != 0 );
	}

	public void Callback_Button_0()
	{
		// The OR keeps bits set by earlier presses, and pressing the same button twice gives the
		// same result as pressing it once.
		m_bitPush |= 1 << 0;
	}

	public void Callback_Button_1()
	{
		m_bitPush |= 1 << 1;
	}

	public void Callback_Button_2()
	{
		m_bitPush |= 1 << 2;
	}

	public void Callback_Button_3()
	{
		m_bitPush |= 1 << 3;
	}

	public void Callback_Button_4()
	{
		m_bitPush |= 1 << 4;
	}

	public void Callback_Button_5()
	{
		m_bitPush |= 1 << 5;
	}
//---------------------------------
//---------------------------------
}
