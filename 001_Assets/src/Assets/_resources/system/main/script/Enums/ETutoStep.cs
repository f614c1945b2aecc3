/*
 * Tutorial steps numbered by declaration order, from None at 0 to Finish at 21, moving through
 * plaza, gacha, customize, stage select and game steps.
 */
using UnityEngine;

////////////////////////////////////////////////////////////
//
// チュートリアルのステップ
//
public enum ETutoStep
{
	None = 0,
	Plaza_Text,
	Plaza_AnnoPush_MenuGatya,
	Gatya_Text_1,
	Gatya_Text_2,
	Gatya_AnnoPushBuy,
	Gatya_GetItemWait,
	Gatya_Text_3,
	Gatya_AnnoPush_MenuCustomize,
	Cstm_AnnoPush_GetItem,
	Cstm_AnnoPush_GetItem_Wait,
	Cstm_Text,
	Cstm_AnnoPush_MenuStgSel,
	StgSel_AnnoPush_StgTyp,
	StgSel_AnnoPush_Wait,
	StgSel_AnnoPush_StgLevel,
	Game_HowToPanel,
	StgSel_AnnoPush_Back,
	StgSel_AnnoPush_Back_Wait,
	Plaza_Text_2,
	PresentMoney,
	Finish

}
