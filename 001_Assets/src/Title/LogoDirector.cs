/*
 * Plays the startup logo sequence as a phase state machine, then switches to the title scene.
 * start hides both logos and queues TeldanorLogo. Each update runs the current phase, which may
 * set m_nextPhase. changePhase then runs the entered phase's setup (logo visibility, master fade,
 * timer reset) and makes that phase current.
 */
using UnityEngine;

/**
 * ロゴ演出クラス
 * 
 * @date	2013/09/01
 */
public class LogoDirector : DirectorBase
{
	private enum ePhase
	{
		None =0,
		// バイブレーションロゴ
		ContinueSplashImage,
		FadeOut_SplashImage,
		// メーカーロゴ
		Fade_In_TeldanorLogo,
		TeldanorLogo,
		Fade_Out_TeldanorLogo,
	};
	
	// 各状態管理
	ePhase	m_nowPhase;
	ePhase	m_nextPhase;
	/// <summary>
	/// Seconds the maker logo is held before fading out unless skipped; kWaitTimeMW plays the same
	/// role for the splash image.
	/// </summary>
	const float kWaitTimeTeldanor	= 1.5f;
	const float kWaitTimeMW		= 0.2f;
	/// <summary>
	/// Seconds spent in the current timed phase, summed from Time.deltaTime.
	/// </summary>
	float	m_timer;
	
	
	GameObject	m_logoTeldanor;
	GameObject	m_logoMW;
	
	protected override void awake()
	{
		// UIロード終了まで描画をカメラを止めさせる
		m_EnableCamera = false;
		m_logoTeldanor	= GameObject.Find("logo_teldanor");
		m_logoMW		= GameObject.Find("logo_mind");
	}

	protected override void load()
	{
	}

	protected override void start()
	{
		// 各状態の初期化
		m_nowPhase	= ePhase.None;
		m_nextPhase	= ePhase.TeldanorLogo;
		// Both logos start hidden; changePhase shows the right one on the first update.
		m_logoTeldanor.SetActiveRecursively(false);
		m_logoMW.SetActiveRecursively(false);
	}

	protected override void update()
	{
		// 各状態の更新
		switch( m_nowPhase )
		{
			// 一定時間待機、決定入力で即次へ
			case ePhase.ContinueSplashImage:
			{
				if (m_InputManager.IsTrigger(EInputCode.DECISION) == false) {
					m_timer += Time.deltaTime;
					if (m_timer >= kWaitTimeMW) {
						m_nextPhase = ePhase.FadeOut_SplashImage;
					}
				}else{
					m_nextPhase = ePhase.FadeOut_SplashImage;
				}
				break;
			}
			// バイブレーションロゴ。
			case ePhase.FadeOut_SplashImage:
			{
				// フェードが終わるまで待機
				if( !SystemManager.IsFade( EFadeType.MASTER ) )
				{
					m_nextPhase	= ePhase.Fade_In_TeldanorLogo;
				}
				break;
			}
			// メーカーロゴ.
			case ePhase.Fade_In_TeldanorLogo:
			{
			    // フェードが終わるまで待機
				if( !SystemManager.IsFade( EFadeType.MASTER ) )
				{
					m_nextPhase	= ePhase.TeldanorLogo;
				}
				break;
			}
			// メーカーロゴ.
			case ePhase.TeldanorLogo:
			{
				// A decision press skips the rest of the wait; otherwise at 60 fps the 1.5 second
				// hold ends after about 90 frames.
				if( m_InputManager.IsTrigger( EInputCode.DECISION ) == false )
				{
					m_timer += Time.deltaTime;
					if( kWaitTimeTeldanor <= m_timer )
					{
						m_nextPhase	= ePhase.Fade_Out_TeldanorLogo;
					}
				}else{
					m_nextPhase	= ePhase.Fade_Out_TeldanorLogo;
				}
				break;
			}
			// フェードアウト
			case ePhase.Fade_Out_TeldanorLogo:
			{
			    // フェードが終わるまで待機
				if( SystemManager.IsFade( EFadeType.MASTER ) )
				{
				}
				else
				{
					// The scene changes only after the fade-out completes, so the switch happens
					// on a fully faded screen.
					m_CoreGameManager.ChangeGameScene(EGameScene.Title);
				}
				break;
			}
		}

		// ステップ変更
		if( m_nextPhase != ePhase.None )
		{
			changePhase( m_nextPhase );
			m_nextPhase	= ePhase.None;
		}
	}
	
	protected override void updateFinish(){}
	protected override void onDestroy(){}
	protected override void pauseStart(){}
	protected override void pauseEnd(){}
	protected override bool pushAndroidBackButton() { return false; }
	
	/**
	 * 画面状態の変更
	 * 
	 * @param	ePhase nextPhase 次に変更する画面状態
	 */
	private void changePhase( ePhase nextPhase )
	{
		// 各状態での初期化
		switch( nextPhase )
		{
			// バイブレーションロゴ表示.
			case ePhase.ContinueSplashImage:
			{
				SystemManager.FadeIn( EFadeType.MASTER, 0f );
				m_logoTeldanor.SetActiveRecursively(false);
				m_logoMW.SetActiveRecursively(true);
				break;
			}
			// バイブレーションロゴのフェードアウト.
			case ePhase.FadeOut_SplashImage:
			{
				m_timer = 0f;
				SystemManager.FadeOut( EFadeType.MASTER );
				break;
			}
			case ePhase.Fade_In_TeldanorLogo:
			{
				m_logoMW.SetActiveRecursively(false);
				m_logoTeldanor.SetActiveRecursively(true);
				SystemManager.FadeIn( EFadeType.MASTER );
				break;
			}
			case ePhase.TeldanorLogo:
			{
				// A zero-length fade-in shows the logo at once, and the timer restarts so the hold
				// is measured from here.
				SystemManager.FadeIn( EFadeType.MASTER, 0f );
				m_logoTeldanor.SetActiveRecursively(true);
				m_timer = 0f;
				break;
			}
			case ePhase.Fade_Out_TeldanorLogo:
			{
				SystemManager.FadeOut( EFadeType.MASTER );
				break;
			}
		}
		
		m_nowPhase	= nextPhase;
	}
}
