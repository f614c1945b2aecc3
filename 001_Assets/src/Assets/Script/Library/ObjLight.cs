using UnityEngine;

/// <summary>
/// ライトクラス.
/// </summary>
public class ObjLight : MonoBehaviour
{
    /// <summary>
    /// ライト.
    /// </summary>
    private Light m_Light;

    /// <summary>
    /// ライト初期化処理.
    /// </summary>
    public void Awake()
    {
		// component登録.
        m_Light = gameObject.AddComponent<Light>();
    }

    /// <summary>
    /// 座標の設定.
    /// </summary>
    /// <param name="vPosition">座標</param>
    public void SetPosition( Vector3 vPosition )
    {
        transform.position = vPosition;
    }

    /// <summary>
    /// 向きの設定.
    /// </summary>
    /// <param name="vPosition">向き</param>
    public void SetDirection( Vector3 vPosition )
    {
        // This applies the rotation from the current forward vector to the given vector, so
        // forward ends up pointing along vPosition.
        transform.rotation = Quaternion.FromToRotation( transform.forward, vPosition ) * transform.rotation;
    }
    
    /// <summary>
    /// ライトタイプの設定.
    /// </summary>
    /// <param name="type">ライトタイプ</param>
    public void SetLightType( LightType type )
    {
        // light is the component's own accessor for the Light on this GameObject, which is the one
        // added in Awake.
        light.type = type;
    }

    /// <summary>
    /// スポットライトの有効範囲の設定.
    /// </summary>
    /// <param name="fAngle">有効範囲</param>
    public void SetSpotAngle( float fAngle )
    {
        light.spotAngle = fAngle;
    }

	/// <summary>
	/// 光の影響範囲を指定.
	/// </summary>
	/// <param name="fRange">光が届く距離</param>
	public void SetRange( float fRange ){
        m_Light.range = fRange;
	}

    /// <summary>
    /// ライトの作成.
    /// </summary>
    /// <returns>ライトクラス</returns>
    public static ObjLight Create()
    {
        GameObject obj = new GameObject("Light");
        // AddComponent runs Awake on an active object, so the Light exists by the time Create
        // returns.
        return obj.AddComponent<ObjLight>();
    }
}
