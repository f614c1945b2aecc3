/*
 * Effect kinds numbered from Change at 0; MAX is 17, the number of effects.
 */
using UnityEngine;

////////////////////////////////////////////////////////////
//
// 使用しているエフェクト一覧
//
public enum EEffectType
{
	Change = 0,
	Change_1,
	Dansyo,
	Dash,
	Flash,
	Heart,
	Kira,
	LevelUp,
	Nugashi,
	Nugashi_Best,
	Sleep,
	Snow,
	ItemGet,
	Star,
	Star_2,
	Up,
	Yuge,
	MAX,
}
