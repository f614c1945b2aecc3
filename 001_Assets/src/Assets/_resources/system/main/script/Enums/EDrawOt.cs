/*
 * Object ordering layers counting up from BACK; the EFFECT_ENEMY entries are declared after MAX.
 */
using UnityEngine;

////////////////////////////////////////////////////////////
//
// オブジェクト順序の定義
//
public enum EDrawOt
{
	BACK = 0,
	NORMAL,
	FRONT,
	SYSTEM,
	FADE,
	LOAD,
	SUBWINDOW,
	DEBUG,
	MAX,
	EFFECT_ENEMY_BOSS,
	EFFECT_ENEMY,
	EFFECT_ENEMY_BACK,
}
