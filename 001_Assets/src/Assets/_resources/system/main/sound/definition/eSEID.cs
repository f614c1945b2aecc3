using UnityEngine;


////////////////////////////////////////////////////////////
//
// SEの列挙子
//
public enum ESEId
{
	SEID_001 = 0,
	SEID_002,
	SEID_003,
	SEID_004,
	SEID_005,
	SEID_006,
	SEID_007,
	SEID_008,
	SEID_009,
	SEID_010,
	SEID_011,
	SEID_012,
	SEID_013,
	SEID_014,
	SEID_015,
	SEID_016,
	SEID_017,
	SEID_018,
	SEID_019,
	SEID_020,
	SEID_021,
	SEID_022,
	SEID_023,
	SEID_024,
	SEID_025,
	SEID_026,
	SEID_027,
	SEID_028,
	SEID_029,
	SEID_030,
	SEID_031,
	SEID_032,
	SEID_033,
	MAX,

	DECISION 			= SEID_001,		// 決定
	CENCEL 				= SEID_002,		// いいえ
	USA_ENTRY_NORMAL 	= SEID_003,		// うさぎ投入
	USA_ENTRY_ATUGI		= SEID_004,		// うさぎ投入（厚着）
	USA_CATCH 			= SEID_005,		// うさぎゲット
	HUKU_LEAVE_NORMAL	= SEID_006,		// 服が飛ぶ
	HUKU_LEAVE_CRITICAL	= SEID_007,		// 服が飛ばない かぶさる
	ATUGI_FINISH		= SEID_008,		// 厚着終了
	ONSE_FALL			= SEID_009,		// うさぎおんせんにおちる
	GROUND_ENTRY		= SEID_010,		// うさぎぐらうんどにとうちゃく
	TIME_UP				= SEID_011,		// ゲームセット
	GAME_OVER			= SEID_012,		// ゲームオーバー
	GAME_START			= SEID_013,		// ゲームスタート
	RANK_UP				= SEID_014,		// ランクあげ  // コンボゲージ満タン
	GAUGE_UP			= SEID_015,		// 飛距離ゲージあげ
	ITEM_ENTRY			= SEID_016,		// アイテム登場
	ITEM_TOUCH			= SEID_017,		// アイテムふれる
	ITEM_GET			= SEID_018,		// アイテム取得
	ITEM_SCORE			= SEID_019,		// アイテム　ポイント　とる
	ITEM_BIRD			= SEID_020,		// 鳥との接触

	ITEM_EX				= SEID_030,		// 特殊アイテム取得  // ＥＸゲージをためる緑色のドラム缶取得時		セリフオリジナルは「やった！」
	HUKU_LEAVE_MISS		= SEID_031,		// ころころ  服が足元に置いてる感じになった
	ITEM_BIRD_ENTRY		= SEID_033,		// 鳥　登場
	PUSH_PAUSE	= SEID_001,		// ポーズ

	USADORU_GET = SEID_021,		// うさだる獲得
	USADORU_TOTAL	= SEID_022,		// うさだる合計
	USA_PICK	= SEID_005,		// うさぎお迎え
	HUKU_CHANGE	= SEID_023,		// 着せ替え（衣装）
	USA_TALK	= SEID_024,		// うさぎおしゃべり
	EXP_UP		= SEID_025,		// うさぎ経験値上昇
	LV_UP		= SEID_026,		// 経験値獲得
	CAPSULE_OPEN= SEID_027,		// カプセル開封		 // 水の中から出てすぐのアイテムゲット
	BONUS_GET	= SEID_028,		// おたから発見		 // 飛距離ゲージMAXのときにとったアイテム
	CAMERA_SHOOT= SEID_029,		// カメラ				// 水の中から出てすぐのアイテムゲット
	CAPSULE_OPEN_WAIT	= SEID_032,		// 飛距離ゲージ優先で保留								// ＥＸゲージをためる緑色のドラム缶取得時		セリフオリジナルは「やった！」
}
