using UnityEngine;

////////////////////////////////////////////////////////////
//
//	季節
//
public enum ESeason
{
	Spring,		// 春
	Summer,		// 夏
	Autumn,		// 秋
	Winter,		// 冬
	
	Max,
	None,		// 未設定
}
