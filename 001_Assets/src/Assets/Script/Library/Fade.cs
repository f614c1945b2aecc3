/*
 * Drives full-screen fade overlays, one per EFadeType, whose objects come from a UI scene that
 * Create loads additively. Update first runs an INIT step that finds each overlay root by name,
 * resets its parameters, fetches its fade widget, hides it and keeps it across scene loads. After
 * that, each Update advances every active fade timer and writes the widget alpha. FadeIn and
 * FadeOut only set a per-type timer and target, and they are ignored until INIT has finished,
 * which IsFadeStart reports.
 */
using UnityEngine;

/// <summary>
/// フェードクラス.
/// </summary>
public class Fade
{
    /// <summary>
    /// フェードパラメータ.
    /// </summary>
    struct FadeParam
    {
        /// <summary>
        /// フェードインフラグ.
        /// </summary>
        public bool		fadeIn;
        
        /// <summary>
        /// フェードアウトフラグ.
        /// </summary>
        public bool		fadeOut;
        
        /// <summary>
        /// フェードタイマー現在.
        /// </summary>
        public float	timerNow;
        
        /// <summary>
        /// フェードタイマー目標.
        /// </summary>
        public float	timerTgt;
        
        /// <summary>
        /// 色情報.
        /// </summary>
        public float	alphaMax;
        
        /// <summary>
        /// 色情報R.
        /// </summary>
        public float	r;
        
        /// <summary>
        /// 色情報G.
        /// </summary>
        public float	g;
        
        /// <summary>
        /// 色情報B.
        /// </summary>
        public float	b;
    };
    
    /// <summary>
    /// フェードの使用状態.
    /// </summary>
    enum Step
    {
        INIT = 0,		//!< 初回更新.
        MOVE,			//!< フェードルーチン起動.
        MAX
    };

    //----------------------------------------------------------
    // private メンバ変数.
    //----------------------------------------------------------
    /// <summary>
    /// フェードの使用状態.
    /// </summary>
    private	Step		m_Step;
    
    /// <summary>
    /// UIフェードを配置したルートオブジェクト.
    /// フェードの種類分存在する.
    /// </summary>
    private GameObject[]	m_UI_fade_Root;

    /// <summary>
    /// UIフェード.
    /// フェードの種類分存在する.
    /// </summary>
    private UIWidget[]		m_UI_fade;

    /// <summary>
    /// フェードのパラメータ.
    /// フェードの種類分存在する.
    /// </summary>
    private FadeParam[]		m_fadeParam;
    
    /// <summary>
    /// メインフェードの前面に表示させたい項目. 例：タッチガイド等.
    /// </summary>
    private GameObject	m_activeFade;

    //----------------------------------------------------------
    // public メソッド.
    //----------------------------------------------------------
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public Fade()
    {
		m_UI_fade_Root	= new GameObject[(int)EFadeType.MAX];
		m_UI_fade		= new UIWidget[(int)EFadeType.MAX];
		m_fadeParam		= new FadeParam[(int)EFadeType.MAX];
		
        // INIT is left only by Update once the overlay objects are found, so fade requests made
        // before that are dropped.
        m_Step	= Step.INIT;
    }

	/// <summary>
	/// 生成.
	/// </summary>
	public void	Create(){
		// フェードオブジェクトがまだ存在していないなら生成.
		if( GameObject.Find( UISceneName.kFade ) == null ){
			// UI_fade
			Application.LoadLevelAdditive( UISceneName.kFade );
		}
	}
	
    /// <summary>
    /// フェード更新.
    /// </summary>
    public void Update()
    {
        switch ( m_Step )
        {
		// 初回更新.
        case Step.INIT:
            {
                m_UI_fade_Root[(int)EFadeType.MASTER]	= GameObject.Find( "UI_masterFade(2D)" );
                m_UI_fade_Root[(int)EFadeType.HARF]		= GameObject.Find( "UI_halfFade(2D)" );
                m_activeFade							= GameObject.Find( "UI_activeFade(2D)" );
				
				for ( int i = 0; i < (int)EFadeType.MAX; i ++ ) {
					
					// A missing root stops the loop while m_Step stays INIT, so the whole search
					// repeats on the next Update until the scene has loaded.
					if ( m_UI_fade_Root[i] == null ) {
						break;
					}
					
					ParamInit( (EFadeType)i );
					
					GameObject objTemp = Common.Utility.FindChildAll( m_UI_fade_Root[i], "fade" );
					if ( objTemp != null ) {
						m_UI_fade[i]	= objTemp.GetComponent<UIWidget>();
					}
					
					// 専用カメラを無効にして隠す.
					m_UI_fade_Root[i].SetActiveRecursively( false );

					// 画面遷移でオブジェクトを流用するので、消さないようにする.
					GameObject.DontDestroyOnLoad ( m_UI_fade_Root[i] );
					
					// The step switches to MOVE only when the loop reaches the HARF entry, which
					// requires every root before it to have been found.
					if ( i == (int)EFadeType.HARF ) {
						m_Step	= Step.MOVE;
						//	フェードマスク.
						if ( m_activeFade != null ) {
							GameObject.DontDestroyOnLoad ( m_activeFade );
						}
					}
				}
            }
            break;

        // フェードルーチン起動.
        case Step.MOVE:
            {
				for ( int i = 0; i < (int)EFadeType.MAX; i ++ ) {
					
					bool bMove	= false;
					float	fDensity = 0f;
					
					// フェード更新.
					if ( m_fadeParam[i].fadeIn || m_fadeParam[i].fadeOut ) {
						// 途中経過.
						m_fadeParam[i].timerNow += Time.deltaTime;
						// The timer accumulates frame time. When it reaches the target, a fade-in
						// ends by hiding its root, while a fade-out keeps bMove set so this last
						// frame writes the full alpha and the overlay stays drawn.
						if ( m_fadeParam[i].timerNow >= m_fadeParam[i].timerTgt ) {
							// 終了.
							if ( m_fadeParam[i].fadeIn ) {
								m_fadeParam[i].fadeIn = false;
								// 専用カメラ無効.
								m_UI_fade_Root[i].SetActiveRecursively( false );
							}
							else {
								m_fadeParam[i].fadeOut = false;
								// 途中合流.
								bMove = true;
							}
						}
						else {
							// 途中.
							bMove = true;
						}
					}
					if ( bMove ) {
						// A target of about zero would divide by zero, so the fade jumps straight
						// to its end density; for example, FadeOut with time 0 shows full alpha on
						// the first Update.
						if ( m_fadeParam[i].timerTgt <= 0.00001f ) {
							// エラー回避
							fDensity = 1.0f;
						}
						else {
							// Density is elapsed time over target, clamped to 1: with a target of
							// 0.5 and 0.25 elapsed it is 0.5.
							fDensity = ( m_fadeParam[i].timerNow / m_fadeParam[i].timerTgt );
							if ( fDensity > 1.0f ) {
								fDensity  = 1.0f;
							}
						}
						
						// A fade-in runs alpha from alphaMax down to zero, and a fade-out runs it
						// from zero up to alphaMax; at density 0.5 with alphaMax 0.5 both give
						// 0.25. The colour comes from the last FadeOut or from ParamInit.
						if ( m_fadeParam[i].fadeIn ) {
							m_UI_fade[i].color = new Color ( m_fadeParam[i].r, m_fadeParam[i].g, m_fadeParam[i].b, (1.0f-fDensity)*m_fadeParam[i].alphaMax );
						}
						else {
							m_UI_fade[i].color = new Color ( m_fadeParam[i].r, m_fadeParam[i].g, m_fadeParam[i].b, fDensity*m_fadeParam[i].alphaMax );
						}
					}
					
				}
            }
            break;
            
        default:
            break;
        }

    }
    
    /// <summary>
    /// 各種パラメータの初期化
    /// </summary>
    /// <param name="type">フェードの種類</param>
    private void ParamInit( EFadeType type )
    {
        // Resets one type to idle with a black colour; HARF gets half alpha by default and every
        // other type gets full alpha.
        m_fadeParam[(int)type].fadeIn = false;
        m_fadeParam[(int)type].fadeOut = false;
        m_fadeParam[(int)type].timerNow = 0.0f;
        m_fadeParam[(int)type].timerTgt = 0.0f;
        
        if ( type == EFadeType.HARF ) {
            m_fadeParam[(int)type].alphaMax = 0.5f;
        }
        else {
            m_fadeParam[(int)type].alphaMax = 1.0f;
        }
        m_fadeParam[(int)type].r = 0.0f;
        m_fadeParam[(int)type].g = 0.0f;
        m_fadeParam[(int)type].b = 0.0f;
        
    }

    /// <summary>
    /// フェード中かチェック.
    /// </summary>
    /// <param name="type">フェードの種類</param>
    /// <returns>true:フェード中</returns>
    public bool IsFade( EFadeType type )
    {
        if( m_fadeParam[(int)type].fadeIn || m_fadeParam[(int)type].fadeOut )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// フェードイン開始.
    /// </summary>
    /// <param name="type">フェードの種類</param>
    /// <param name="time">時間</param>
    public void FadeIn( EFadeType type, float time )
    {
        // Requests made before INIT has finished return without effect; callers can check
        // IsFadeStart first.
        if( m_Step != Step.MOVE )
        {
            return;
        }

        // Only the timer and flags change here, so the fade-in reuses the colour and alphaMax left
        // by the previous FadeOut on this type.
        m_fadeParam[(int)type].fadeIn	= true;
        m_fadeParam[(int)type].fadeOut	= false;
        m_fadeParam[(int)type].timerNow	= 0.0f;
        m_fadeParam[(int)type].timerTgt	= time;

        // 専用カメラ有効.
        m_UI_fade_Root[(int)type].SetActiveRecursively( true );
    }

    /// <summary>
    /// フェードアウト開始.
    /// </summary>
    /// <param name="type">フェードの種類</param>
    /// <param name="time">時間</param>
    /// <param name="color">色</param>
    public void FadeOut( EFadeType type, float time, Color color )
    {
        if( m_Step != Step.MOVE )
        {
            return;
        }

        m_fadeParam[(int)type].fadeIn	= false;
        m_fadeParam[(int)type].fadeOut	= true;
        m_fadeParam[(int)type].timerNow	= 0.0f;
        m_fadeParam[(int)type].timerTgt	= time;
        // The colour's alpha becomes the peak alpha of both this fade-out and any later fade-in on
        // the same type.
        m_fadeParam[(int)type].alphaMax	= color.a;
        m_fadeParam[(int)type].r		= color.r;
        m_fadeParam[(int)type].g		= color.g;
        m_fadeParam[(int)type].b		= color.b;
		
		// 専用カメラ有効.
        m_UI_fade_Root[(int)type].SetActiveRecursively( true );
		m_UI_fade[(int)type].color = new Color( color.r, color.g, color.b, color.a );
		
    }

    /// <summary>
    /// フェードアウト開始.
    /// </summary>
    /// <param name="type">フェードの種類</param>
    /// <param name="time">時間</param>
    /// <param name="alphaMax">透明度</param>
    public void FadeOut( EFadeType type, float time, float alphaMax )
    {
        // Both cases build black with the given alpha, so the type only selects which overlay
        // fades.
        switch ( type )
        {
        case EFadeType.MASTER:
        default:
            FadeOut( type, time, new Color ( 0, 0, 0, alphaMax ) );
            break;
        case EFadeType.HARF:
            FadeOut( type, time, new Color ( 0, 0, 0, alphaMax ) );
            break;
        }
    }
    /// <summary>
    /// フェードアウト開始.
    /// </summary>
    /// <param name="type">フェードの種類</param>
    /// <param name="time">時間</param>
    public void FadeOut( EFadeType type, float time )
    {
        // Without a colour, MASTER and any unlisted type fade to opaque black and HARF fades to
        // half-transparent black, matching the alphaMax that ParamInit gives each.
        switch ( type )
        {
        case EFadeType.MASTER:
        default:
            FadeOut( type, time, new Color ( 0, 0, 0, 1 ) );
            break;
        case EFadeType.HARF:
            FadeOut( type, time, new Color ( 0, 0, 0, 0.5f ) );
            break;
        }
    }

    /// <summary>
    /// フェードして良いかチェック.
    /// </summary>
    /// <returns>true:フェードして良い</returns>
    public bool IsFadeStart()
    {
        // True once INIT has located the overlays; until then FadeIn and FadeOut return without
        // effect.
        if( m_Step == Step.MOVE )
        {
            return true;
        }
        return false;
    }
}
