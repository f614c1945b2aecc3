using UnityEngine;

/// <summary>
/// カメラクラス.
/// </summary>
public class ObjCamera : MonoBehaviour
{
    /// <summary>
    /// カメラ.
    /// </summary>
    private Camera m_Camera;

    /// <summary>
    /// カメラ初期化処理.
    /// </summary>
    public void Awake()
    {
        // Every setter that uses m_Camera needs a Camera on the same object.
        m_Camera = GetComponent<Camera>();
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
    /// 回転の設定.
    /// </summary>
    /// <param name="qRotation">回転</param>
    public void SetRotation( Quaternion qRotation )
    {
        transform.rotation = qRotation;
    }

    /// <summary>
    /// 注視点の設定.
    /// </summary>
    /// <param name="vTargetPos">注視点座標</param>
    /// <param name="vUp">上ベクトル</param>
    public void SetLookAt( Vector3 vTargetPos, Vector3 vUp )
    {
        transform.LookAt( vTargetPos, vUp );
    }

    /// <summary>
    /// 視線可能角度の設定.
    /// </summary>
    /// <param name="fFov">視角</param>
    public void SetFov( float fFov )
    {
        m_Camera.fieldOfView = fFov;
    }
    
    /// <summary>
    /// オルソポジションの設定.
    /// </summary>
    /// <param name="bFlag">true:オルソポジション</param>
    public void SetOrthographic ( bool bFlag ){
        m_Camera.orthographic = bFlag;
    }

    /// <summary>
    /// オルソポジションの大きさ.
    /// </summary>
    /// <param name="fSize">大きさ</param>
    public void SetOrthographicSize ( float fSize ){
        m_Camera.orthographicSize = fSize;
    }

    /// <summary>
    /// 背景の設定.
    /// </summary>
    /// <param name="flags">背景</param>
    public void SetClearFlags( CameraClearFlags flags )
    {
        m_Camera.clearFlags = flags;
    }
    
    /// <summary>
    /// カメラの取得.
    /// </summary>
    /// <returns>カメラのクラス</returns>
    public Camera GetCamera()
    {
        return m_Camera;
    }
    
    /// <summary>
    /// 座標の取得.
    /// </summary>
    /// <returns>座標</returns>
    public Vector3 GetPosition()
    {
        return transform.position;
    }
    
    /// <summary>
    /// 回転の取得.
    /// </summary>
    /// <returns>回転</returns>
    public Quaternion GetRotation()
    {
        return transform.rotation;
    }

    /// <summary>
    /// オーディオリスナーの設定.
    /// </summary>
    public void SetAudioListener()
    {
        // Each call adds another AudioListener.
        gameObject.AddComponent<AudioListener>();
    }

    /// <summary>
    /// カメラのDontDestroyOnLoad設定.
    /// </summary>
    public void DontDestroyOnLoad()
    {
        // Unity keeps the whole root GameObject across scene loads, not only this component.
        GameObject.DontDestroyOnLoad( this );
    }

    /// <summary>
    /// 描画順序の設定.
    /// </summary>
    /// <param name="iDepth">描画順序</param>
    public void SetDepth( int iDepth )
    {
        m_Camera.depth = iDepth;
    }

    /// <summary>
    /// 描画するレイヤーの指定.
    /// </summary>
    /// <param name="layerNo">描画するレイヤー</param>
    public void SetCullingMask( int layerNo )
    {
        // Replaces the whole mask with a single layer, so layer 8 gives 256.
        m_Camera.cullingMask = 1 << layerNo;
    }

    /// <summary>
    /// 描画するレイヤーの指定.
    /// </summary>
    /// <param name="layerName">描画するレイヤー</param>
    public void SetCullingMask( string layerName )
    {
        // NameToLayer returns -1 for an unknown name, and C# masks the shift count, so the mask
        // becomes layer 31 only.
        m_Camera.cullingMask = 1 << LayerMask.NameToLayer( layerName );
    }

    /// <summary>
    /// ワールド座標をスクリーン座標に変換.
    /// </summary>
    public Vector3 World2ScreenPoint( Vector3 vPos )
    {
        Vector3 vWorldPos = m_Camera.WorldToScreenPoint ( vPos );
        // Unity's screen origin is bottom-left, and this flips y to a top-left origin. On a
        // 600-pixel-high screen, y 100 becomes 500.
        vWorldPos.y = Screen.height - vWorldPos.y;
        return vWorldPos;
    }

    /// <summary>
    /// スクリーン座標をワールド座標に変換.
    /// </summary>
    /// <returns>ワールド座標</returns>
    public Vector3 Screen2WorldPoint ( Vector3 vPos ){
        // No y flip happens here, so a point from World2ScreenPoint must be flipped back before it
        // is passed in.
        return m_Camera.ScreenToWorldPoint ( vPos );
    }

    /// <summary>
    /// スクリーン座標をビューポート座標に変換.
    /// </summary>
    /// <returns>ビューポート座標</returns>
    public Vector3 Screen2ViewportPoint ( Vector3 vPos ){
        return m_Camera.ScreenToViewportPoint ( vPos );
    }

    /// <summary>
    /// メインカメラとしてのタグ付け.
    /// </summary>
    public void SetMainCamera()
    {
        // Camera.main looks up cameras by this tag.
        tag = "MainCamera";
    }
    
    /// <summary>
    /// カメラの作成.
    /// </summary>
    /// <returns>カメラのクラス</returns>
    public static ObjCamera Create()
    {
        GameObject obj = new GameObject("Camera");
		obj.transform.rotation = Quaternion.Euler(0.0f,0.0f,0.0f);
        // Camera must be added before ObjCamera, because Awake caches it through GetComponent when
        // ObjCamera is added.
        obj.AddComponent<Camera>();
        return obj.AddComponent<ObjCamera>();
    }
    public static ObjCamera Create(Camera camera)
    {
        return camera.gameObject.AddComponent<ObjCamera>();
    }
}
