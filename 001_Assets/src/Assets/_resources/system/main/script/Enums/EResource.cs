using UnityEngine;

//////////////////////////
//
//	EResource
//
public enum EResource
{
	CHARA_BODY = 1<<8,		// 本体（うさ耳含）
	CHARA_EFFECT = 1<<9,	// キャラクのエフェクト
	CHARA_CLOTHES = 1<<8 | 1<<9,	// 服装
	CHARA_ACCE = 1<<10,		// アクセサリー
	EFFECT = 1<<12,		// エフェクト
	ITEM = 1<<13,		// アイテム
	STAGE = 1<<12 | 1<<13,		// ステージ
	BGM = 1<<16,
	SE = 1<<17,
	VOICE = 1<<16 | 1<<17,
	CAMERA = 1<<20,
	PARAM = 1<<21,
	OTHER = 1<<20 | 1<<21,	// その他
	MSG = 1<<24,		// メッセージデータ
}
