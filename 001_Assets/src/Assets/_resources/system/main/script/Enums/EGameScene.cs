/*
 * Game scenes, with None as 0; the three Plaza_ sub-scenes follow Plaza.
 */
using UnityEngine;


////////////////////////////////////////////////////////////
//
// ゲームのシーン管理
//
public enum EGameScene
{
	None = 0,
	Title,
	MainGame,
	Plaza,
    Plaza_Customize,        // 着せ替えシーン
    Plaza_Gatya,            // ガチャシーン
    Plaza_StgSel,           // ステージ選択シーン
}
