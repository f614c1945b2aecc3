using UnityEngine;

/// <summary>
/// タッチ判定用の定義.
/// </summary>
public class TouchInput
{
	// タッチ判定用のレイヤー(EObjectLayerと重ならない値)
	public enum eTouchLayer
	{
		BG = 30,		// 背景
		Ground = 31,	// 地面
	}
}
