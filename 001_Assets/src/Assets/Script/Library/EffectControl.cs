/*
 * Tracks whether any particle system under this GameObject is still playing and, once none is,
 * marks the effect stopped and optionally destroys the GameObject. Play and Stop start or stop
 * every Shuriken system in the hierarchy and set m_bStop. Update polls each frame only while
 * m_bStop is false, so the check resumes after Play.
 */
using UnityEngine;

/// <summary>
/// エフェクトコントロールクラス.
/// </summary>
public class EffectControl : MonoBehaviour
{
    /// <summary>
    /// 自動削除フラグ.
    /// </summary>
    public bool	m_bAutoDestroy;

    /// <summary>
    /// 再生停止状態フラグ.
    /// </summary>
    public bool	m_bStop;

    //----------------------------------------------------------
    // public メソッド.
    //----------------------------------------------------------
	/// <summary>
	/// 更新処理
	/// </summary>
    public void Update()
    {
		// 再生停止中は処理しない.
		if ( m_bStop == true ) {
			// Once stopped, no polling happens until Play clears the flag, so a stopped effect is
			// never destroyed by Update.
			return;
		}
		
		int	iPlayNum = 0;
		
		Transform[]	aEmitter = GetComponentsInChildren<Transform>();
		
		foreach ( Transform element in aEmitter ) {
			// A Shuriken system counts only while isPlaying, but an object with a legacy
			// particleEmitter counts as playing whenever it has one, whatever its state.
			if ( element.particleSystem != null ) {
				if ( element.particleSystem.isPlaying == true ) {
					// 再生中.
					iPlayNum ++;
					break;
				}
			} else if ( element.particleEmitter != null ) {
				// 再生中.
				iPlayNum ++;
				break;
			}
		}
		
		// 再生中のエミッターが無ければ再生停止状態にする.
		if ( iPlayNum == 0 ) {
			m_bStop = true;
			
			if ( m_bAutoDestroy == true ) {
				// 自動削除フラグがONなら自身を削除.
				GameObject.Destroy( gameObject );
			}
		}
		
    }

    /// <summary>
    /// 自動削除フラグの設定.
    /// </summary>
	/// <param name="bFlag">自動削除フラグ</param>
    public void SetAutoDestroy( bool bFlag )
    {
        m_bAutoDestroy = bFlag;
    }

    /// <summary>
    /// 再生状態か取得.
    /// </summary>
    /// <returns>true:再生中</returns>
    public bool IsPlay()
    {
        return ( m_bStop ? false : true );
    }

    /// <summary>
    /// 再生.
    /// </summary>
    public void Play()
    {
		Transform[]	aEmitter = GetComponentsInChildren<Transform>();
		
		foreach ( Transform element in aEmitter ) {
			if ( element.particleSystem != null ) {
				// Shuriken.
				element.particleSystem.Play();
			}
		}
		
        m_bStop	= false;
    }

    /// <summary>
    /// 停止.
    /// </summary>
    public void Stop()
    {
		Transform[]	aEmitter = GetComponentsInChildren<Transform>();
		
		foreach ( Transform element in aEmitter ) {
			if ( element.particleSystem != null ) {
				// Shuriken.
				element.particleSystem.Stop();
			}
		}

        m_bStop	= true;
    }
}
