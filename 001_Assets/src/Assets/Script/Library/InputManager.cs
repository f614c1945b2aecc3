/*
 * Samples Unity input into a bit mask of EInputCode flags and derives pressed-this-frame, held and
 * released-this-frame masks by comparing it with the previous frame's mask. Each Update moves the
 * current mask into m_iOld, so a second call within one frame leaves the trigger and release masks
 * empty. Axis input, Fire buttons, debug keys, the Android back key and the direction of touch or
 * mouse movement all set bits. Positions are kept in screen pixels, and the Rate variants rescale
 * them to the UserDefine reference size.
 */
using UnityEngine;
using System;

/// <summary>
/// 入力クラス.
/// </summary>
public class InputManager
{
    //----------------------------------------------------------
    // private メンバ変数.
    //----------------------------------------------------------
    /// <summary>
    /// 押している状態フラグ.
    /// </summary>
    private	int			m_iPress;

    /// <summary>
    /// 押した瞬間フラグ.
    /// </summary>
    private	int			m_iTrigger;

    /// <summary>
    /// 押し続け状態フラグ.
    /// </summary>
    private	int			m_iRepeat;

    /// <summary>
    /// 離した瞬間フラグ.
    /// </summary>
    private	int			m_iRelease;

    /// <summary>
    /// 押し続け判定用状態保持.
    /// </summary>
    private	int			m_iOld;
    
    /// <summary>
    /// X軸の値を保持.
    /// </summary>
    private float		m_fXAxisValue	= 0;
    
    /// <summary>
    /// Y軸の値を保持.
    /// </summary>
    private float		m_fYAxisValue	= 0;
    
    /// <summary>
    /// タッチ開始位置.
    /// </summary>
    private Vector2		m_vTouchStartPosition;
    
    /// <summary>
    /// 現在のタッチ位置.
    /// </summary>
    private Vector2		m_vTouchPosition;
    
    /// <summary>
    /// タッチ開始からの移動差分位置.
    /// </summary>
    private Vector2		m_vTouchDeltaPosition;

    //----------------------------------------------------------
    // public メソッド.
    //----------------------------------------------------------
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public InputManager()
    {
		m_iPress		= 0;
		m_iTrigger		= 0;
		m_iRepeat		= 0;
		m_iRelease		= 0;
		m_iOld			= 0;
		
		m_vTouchStartPosition	= Vector2.zero;
		m_vTouchPosition		= Vector2.zero;
		m_vTouchDeltaPosition	= Vector2.zero;
    }

    /// <summary>
    /// 更新.
    /// </summary>
    public void Update()
    {
        // キー更新.
        updateKey();

        // トリガー.
        m_iTrigger = ( m_iPress & ~m_iOld );
        // リピート.
        m_iRepeat = ( m_iPress & m_iOld );
        // リリース.
        m_iRelease = ( ~m_iPress & m_iOld );

        // 古い情報を保存.
        m_iOld = m_iPress;
		
    }

    /// <summary>
    /// 押下中か取得.
    /// </summary>
    /// <returns>押下フラグ</returns>
    public int IsPress()
    {
        // 押している状態を返す.
        return m_iPress;
    }

    /// <summary>
    /// True when any bit of code is set in the press mask, so a code that combines several flags
    /// matches if any one of them is down.
    /// </summary>
    public bool IsPress( EInputCode code )
    {
        return ( ( IsPress() & (int)code ) != 0 ? true : false );
    }

    /// <summary>
    /// 押し始めか取得.
    /// </summary>
    /// <returns>押し始めフラグ</returns>
    public int IsTrigger()
    {
        // トリガー情報を返す.
        return m_iTrigger;
    }

    /// <summary>
    /// The trigger mask is press &amp; ~old: if LEFT was held last frame and LEFT and UP are held
    /// now, IsTrigger(UP) is true, IsTrigger(LEFT) is false and IsRepeat(LEFT) is true.
    /// </summary>
    public bool IsTrigger( EInputCode code )
    {
        return ( (IsTrigger() & (int)code) != 0 ? true : false );
    }

    /// <summary>
    /// 押し続けいるか取得.
    /// </summary>
    /// <returns>押し続けフラグ</returns>
    public int IsRepeat()
    {
        return m_iRepeat;
    }

    public bool IsRepeat( EInputCode code )
    {
        return ( ( IsRepeat() & (int)code ) != 0 ? true : false );
    }

    /// <summary>
    /// リリースか取得.
    /// </summary>
    /// <returns>リリースフラグ</returns>
    public int IsRelease()
    {
        return m_iRelease;
    }

    /// <summary>
    /// Release is ~press &amp; old, so it is true only on the first frame after a set flag stops
    /// being set.
    /// </summary>
    public bool IsRelease( EInputCode code )
    {
        return ( ( IsRelease() & (int)code ) != 0 ? true : false );
    }
	
	/// <summary>
	/// X軸の値を返す.
	/// </summary>
	/// <returns>
	/// X軸の値
	/// </returns>
	public float GetXAxisValue(){
		return m_fXAxisValue;
	}
	
	/// <summary>
	/// Y軸の値を返す.
	/// </summary>
	/// <returns>
	/// Y軸の値
	/// </returns>
	public float GetYAxisValue(){
		return m_fYAxisValue;
	}
	
    /// <summary>
    /// タッチ開始位置を取得.
    /// </summary>
    /// <returns>タッチ開始位置</returns>
    public Vector2 GetTouchStartPosition(){
        return m_vTouchStartPosition;
    }
    
    /// <summary>
    /// 現在のタッチ位置を取得.
    /// </summary>
    /// <returns>現在のタッチ位置</returns>
    public Vector2 GetTouchPosition(){
        return m_vTouchPosition;
    }
    
    /// <summary>
    /// 現在の移動差分位置を取得.
    /// </summary>
    /// <returns>現在の移動差分位置</returns>
    public Vector2 GetTouchDeltaPosition(){
        return m_vTouchDeltaPosition;
    }
	
    /// <summary>
    /// 解像度基準で変換したタッチ開始位置を取得.
    /// </summary>
    /// <returns>タッチ開始位置</returns>
    public Vector2 GetTouchStartPositionRate(){
		// Divides pixels by the current screen size and multiplies by the reference size; a touch
		// at x 540 on a 1080-pixel-wide screen maps to half of UserDefine.kScreenWidth.
		Vector2 vRateOfScreenPos = new Vector2( m_vTouchStartPosition.x / Screen.width, m_vTouchStartPosition.y / Screen.height );
		vRateOfScreenPos.x	*= UserDefine.kScreenWidth;
		vRateOfScreenPos.y	*= UserDefine.kScreenHeight;
        return vRateOfScreenPos;
    }
    
    /// <summary>
    /// 解像度基準で変換した現在のタッチ位置を取得.
    /// </summary>
    /// <returns>現在のタッチ位置</returns>
    public Vector2 GetTouchPositionRate(){
		Vector2 vRateOfScreenPos = new Vector2( m_vTouchPosition.x / Screen.width, m_vTouchPosition.y / Screen.height );
		vRateOfScreenPos.x	*= UserDefine.kScreenWidth;
		vRateOfScreenPos.y	*= UserDefine.kScreenHeight;
        return vRateOfScreenPos;
    }
    
    /// <summary>
    /// 解像度基準で変換した現在の移動差分位置を取得.
    /// </summary>
    /// <returns>現在の移動差分位置</returns>
    public Vector2 GetTouchDeltaPositionRate(){
		// The delta is rescaled the same way, so it gives the movement since the last Update in
		// reference units.
		Vector2 vRateOfScreenPos = new Vector2( m_vTouchDeltaPosition.x / Screen.width, m_vTouchDeltaPosition.y / Screen.height );
		vRateOfScreenPos.x	*= UserDefine.kScreenWidth;
		vRateOfScreenPos.y	*= UserDefine.kScreenHeight;
        return vRateOfScreenPos;
    }
    
    /// <summary>
    /// キー情報更新.
    /// </summary>
    private void updateKey()
    {
		// プレス情報クリア.
		m_iPress		= 0;

        //アクセラレータを使う
        m_fXAxisValue = Input.GetAxis( "Horizontal" );
        m_fYAxisValue = Input.GetAxis( "Vertical" );

		//アクセラレータ入力
        if( System.Math.Abs( m_fXAxisValue ) > 0 )
        {
            // Any non-zero axis value sets one direction bit by its sign; there is no threshold,
            // so even a tiny axis value counts as pressed.
            m_iPress |= ( m_fXAxisValue < 0 ) ? (int)EInputCode.LEFT : (int)EInputCode.RIGHT;
        }
        if( System.Math.Abs( m_fYAxisValue ) > 0 )
        {
            m_iPress |= ( m_fYAxisValue < 0 ) ? (int)EInputCode.DOWN : (int)EInputCode.UP;
        }

        if( System.Math.Abs( Input.GetAxis( "Fire1" ) ) > 0 )
        {
            m_iPress |= (int)EInputCode.DECISION;
        }

        // The DEBUG bit is produced only in development builds, from Fire2 or on the frame the D
        // key goes down.
        if( Debug.isDebugBuild )
        {
            if( System.Math.Abs( Input.GetAxis( "Fire2" ) ) > 0 )
            {
                m_iPress |= (int)EInputCode.DEBUG;
            }
            if ( Input.GetKeyDown( KeyCode.D ) )
            {
                m_iPress |= (int)EInputCode.DEBUG;
            }
        }
		// On Android the Escape key maps to ANDROID_BACK for as long as it is held.
		if( ( Application.platform == RuntimePlatform.Android ) && ( Input.GetKey( KeyCode.Escape ) ) )
		{
            m_iPress |= (int)EInputCode.ANDROID_BACK;
		}

        // タッチの有無.
        if ( Input.touchCount > 0 )
        {
            // タッチ情報.
            Touch t			= Input.GetTouch( 0 );
            // Only the first touch is read; any further fingers are ignored.
            Vector2 vPos	= t.position;
            
            // Android対策.
            if( t.phase == TouchPhase.Began ) {
                // On the Began frame the start and current positions are reset together, so the
                // delta computed below is zero rather than a jump from where the previous touch
                // ended.
                m_vTouchStartPosition	= vPos;
                m_vTouchPosition		= vPos;
            }
            // The delta is measured from the position stored last frame, not from the touch start,
            // and its signs set the direction bits: a move of (-3, 0) sets only LEFT.
            m_vTouchDeltaPosition	= vPos - m_vTouchPosition;
            m_vTouchPosition		= vPos;
						
			// タッチ.
            if( System.Math.Abs( m_vTouchDeltaPosition.x ) > 0 )
            {
                m_iPress |= ( m_vTouchDeltaPosition.x < 0 ) ? (int)EInputCode.LEFT : (int)EInputCode.RIGHT;
            }
            if( System.Math.Abs( m_vTouchDeltaPosition.y ) > 0 )
            {
                m_iPress |= ( m_vTouchDeltaPosition.y < 0 ) ? (int)EInputCode.DOWN : (int)EInputCode.UP;
            }
        } else if( Application.isEditor ) //タッチ以外も入力可能にする処理.
        {
            // In the editor with no touch, the left mouse button stands in for a touch: pressing
            // resets the positions, and holding sets direction bits from the movement since the
            // last frame.
            Vector2 vPos = Input.mousePosition;

            if( Input.GetMouseButtonDown(0) ) {
                m_vTouchStartPosition	= vPos;
                m_vTouchPosition		= vPos;
            } else if ( Input.GetMouseButtonUp(0) ) {
				// nop.
			} else if ( Input.GetMouseButton(0) ) {
				Vector2 vDeltaPosition = (Vector2)Input.mousePosition - m_vTouchPosition;
	            if( Math.Abs( vDeltaPosition.x ) > 0 )
	            {
	                m_iPress |= ( vDeltaPosition.x < 0 ) ? (int)EInputCode.LEFT : (int)EInputCode.RIGHT;
	            }
	            if( Math.Abs( vDeltaPosition.y ) > 0 )
	            {
	                m_iPress |= ( vDeltaPosition.y < 0 ) ? (int)EInputCode.DOWN : (int)EInputCode.UP;
	            }
			}
			
            // Position and delta update on every editor frame, even with the button up, so the
            // delta follows the mouse while the start position stays where the last press began.
            m_vTouchDeltaPosition	= vPos - m_vTouchPosition;
            m_vTouchPosition		= vPos;

        } else {
			// Elsewhere, with no touch, the last positions are kept and only the delta is cleared.
			m_vTouchDeltaPosition	= Vector2.zero;
        }
    }
}
