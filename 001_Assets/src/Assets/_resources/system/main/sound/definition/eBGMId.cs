using UnityEngine;


////////////////////////////////////////////////////////////
//
// BGMの列挙子
//
public enum EBGMId
{
	BGMID_000 = 0,		// スタッフロール
	BGMID_001,			// ゲーム
	MAX,

	COMMON = BGMID_000,		// 共通
	GAME = BGMID_001,		// ゲーム中
}
