using UnityEngine;

////////////////////////////////////////////////////////////
//
//	プレゼント条件
//
public enum EPresentCondition
{
	TotalItemNum = 0,	// 総アイテムコンプ
	GatyaComp,		// ガチャコンプ
	PostSNS,		// (各SNS)投稿
	Max
}
