using UnityEngine;

////////////////////////////////////////////////////////////
//
//	リソース読み込み
//
public enum EResourceMessage
{
	SYSTEM = 0,		// システム用
	PLAZA,			// プラザ用
	GAME,			// ゲーム用
	TUTORIAL,		// チュートリアル用
	TITLE,			// タイトル用
	NAME_HUKU,			// 服の名前
	NAME_ACCE,			// アクセの名前
	MAX
}
