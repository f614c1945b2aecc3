/*
 * Shows and hides a shared loading indicator from a UI scene that Create loads additively, using a
 * request counter. Update first finds and hides the indicator root and keeps it across scene
 * loads. It then switches between waiting and drawing whenever the counter becomes positive or
 * returns to zero. DrawReq and DrawReqEnd only change the counter, so visibility follows on the
 * next Update.
 */
using UnityEngine;

/// <summary>
/// NowLoadingクラス.
/// </summary>
public class NowLoading
{
    /// <summary>
    /// NowLoadingの使用フェーズ.
    /// </summary>
    enum Step
    {
        INIT = 0,		//!< 初回更新.
        WAIT,			//!< 更新待機状態.
        DRAW,			//!< 表示中.
        MAX
        
    };

    //----------------------------------------------------------
    // private メンバ変数.
    //----------------------------------------------------------
    /// <summary>
    /// 使用フェーズの種類.
    /// </summary>
    Step m_Step;
    
    /// <summary>
    /// 表示管理参照カウンタ.
    /// </summary>
    int	m_refCount;

    /// <summary>
    /// NowLoading生成先のRootObjectを格納.
    /// </summary>
    GameObject m_UI_loading;
    
    //----------------------------------------------------------
    // public メソッド.
    //----------------------------------------------------------
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public NowLoading()
    {
        // 更新停止状態にして生成.
        m_Step = Step.INIT;
        
        // 参照カウンタ初期化.
        m_refCount = 0;

    }

	/// <summary>
	/// 生成.
	/// </summary>
	public void	Create(){
		// UI_loadingオブジェクトがまだ存在していないなら生成.
		if( GameObject.Find( UISceneName.kNowLoading ) == null ){
			// UI_loading
			Application.LoadLevelAdditive( UISceneName.kNowLoading );
		}
	}
	
    /// <summary>
    /// NowLoading更新.
    /// </summary>
    public void Update()
    {
        // 用途に応じて更新を切り替え.
        switch ( m_Step )
        {

        // 初回更新.
        case Step.INIT:
            // Until the root is found, the step stays INIT and the search repeats on every Update.
            m_UI_loading = GameObject.Find( "UI loading" );
            if ( m_UI_loading != null ) {
                m_UI_loading.SetActiveRecursively( false );

                // 表示待機状態にセット.
                m_Step = Step.WAIT;

                // 画面遷移でオブジェクトを流用するので、消さないようにする.
                GameObject.DontDestroyOnLoad ( m_UI_loading );
            }
            break;

        case Step.WAIT:
            // 表示リクエストが発生したら表示状態にする.
            if( m_refCount > 0 )
            {
                // NowLoading表示.
                if ( m_UI_loading != null ) {
                    m_UI_loading.SetActiveRecursively( true );
                }

                // 処理中表示状態にセット.
                m_Step = Step.DRAW;
            }
            break;

        // The indicator is hidden only when the count is back to zero. DrawReqEnd never takes the
        // count below zero, so extra end calls do not cancel out later requests.
        case Step.DRAW:
            // 全表示リクエストが解除されたら表示を消す.
            if( m_refCount <= 0 )
            {
                // NowLoading非表示.
                if ( m_UI_loading != null ) {
                    m_UI_loading.SetActiveRecursively( false );
                }

                // 表示待機状態にする.
                m_Step = Step.WAIT;
            }
            break;
            
        default:
            break;
        }
    }
    
    public void LateUpdate()
    {
	}
	
    /// <summary>
    /// 表示リクエスト.
    /// </summary>
    public void DrawReq()
    {
        // Requests nest: after two DrawReq calls and one DrawReqEnd the count is 1, and the
        // indicator stays shown.
        m_refCount++;
    }
    
    /// <summary>
    /// 表示リクエスト終了.
    /// </summary>
    public void DrawReqEnd()
    {
        // 表示が一つ無くなる.
        if( m_refCount > 0 )
            m_refCount--;
    }

    /// <summary>
    /// 表示リクエスト中か取得.
    /// </summary>
    /// <returns>true:表示リクエスト中</returns>
    public bool IsDrawNow()
    {
        // Relies on enum order: of the steps that Update assigns, only DRAW is above WAIT. This
        // therefore reports whether the indicator is currently shown, not whether requests are
        // pending.
        if ( m_Step > Step.WAIT )
        {
            return true;
        }
        return false;
    }
}
