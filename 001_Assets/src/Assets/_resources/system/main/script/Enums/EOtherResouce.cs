using UnityEngine;

////////////////////////////////////////////////////////////
//
//	外部リソースデータ
//
public enum EOtherResouce
{
	// プレゼントパネルを表示するテクスチャ
	PresentPanel = 0,
}
