using UnityEngine;

/// <summary>
/// ゲーム用着せ替えウサ子
/// </summary>
public class ShopUsakore : UsakoreBase
{
}
