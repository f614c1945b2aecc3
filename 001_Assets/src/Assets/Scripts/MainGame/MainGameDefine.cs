using UnityEngine;

namespace MainGame
{
	/// <summary>
	/// メインゲームの定数定義.
	/// </summary>
	public static class MainGameDefine
	{
		/// <summary>
		/// Sentinel only; a valid effect-camera ID must never equal -1.
		/// </summary>
		public const int kEffectID_Delete = -1;		// エフェクトカメラ未作成(削除済み)のID
	}
}
