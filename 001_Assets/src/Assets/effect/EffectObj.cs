/*
 * Drives an effect's child particle systems and legacy Animation through a small step machine.
 * Most public calls only record m_nextStep and flags. Stop is the exception: it acts at once.
 * Update applies the pending step through changeStep at most once per frame, and only after Start
 * has finished. Start hides the object and enters Main unless a Play was queued first. While in
 * Play, Update polls for the end of playback, then hides the object and returns to Main.
 */
using UnityEngine;

public class EffectObj : MonoBehaviour {
	// 状態
	private enum eStep{
		None = 0,
		Main,
		Play,
		PlayEndStop,
		Pause,
		Destroy,
	};

	private eStep m_nowStep;
	private eStep m_nextStep;

	private ParticleSystem[] m_aParticleSystem;

	private EObjectLayer	m_layer;

	//初期化フラグ
	private bool m_init;

	private bool m_pause;

	private bool m_loop;

	// 作成時に呼ばれる
	void Awake() {
		// None means no step is pending.
		m_nowStep = m_nextStep = eStep.None;
		m_init = false;
	}

	// 開始時に呼ばれる
	void Start () {
		// パーティクルが子に居たら一応取得
		m_aParticleSystem = GetComponentsInChildren<ParticleSystem>();
		// Applies the layer stored before Start, now that the particle systems are known.
		SetLayer(m_layer);
		// 非表示にしておく
		if( m_nextStep == eStep.None ){
			// A Play queued before Start leaves m_nextStep as Play, so the object stays visible
			// and the play runs.
			gameObject.SetActiveRecursively(false);
			m_nextStep = eStep.Main;
		}
		m_init = true;
	}

	void Update() {
		
		// Until Start runs, the pending step is kept and not applied.
		if( !m_init )
		{
			return;
		}
		
		switch(m_nowStep){
		case eStep.Main:
			break;
		case eStep.Play:
			// Playback counts as ended only when no child particle system is still playing.
			if( m_aParticleSystem.Length > 0 ){
				// 再生が終わったかチェック
				bool bEnd = true;
				foreach( ParticleSystem particle in m_aParticleSystem ){
					if( particle.isPlaying ){
						bEnd = false;
					}
				}
				// 終わっていたら非表示して状態を戻す
				if( bEnd ){
					gameObject.SetActiveRecursively(false);
					m_nextStep = eStep.Main;
				}
			}
			// IsPlaying checks both the particles and the animation, so with an Animation
			// component the effect hides only when both have stopped.
			if (animation != null && !IsPlaying())
			{
				gameObject.active = false;
				m_nextStep = eStep.Main;
			}
			break;
		case eStep.PlayEndStop:
			// 再生中かどうかのチェックの結果で表示非表示してステップ戻す
			if (IsPlaying())
			{
				m_loop = false;
				m_nextStep = eStep.Play;
			}
			else
			{
				gameObject.SetActiveRecursively(false);
				m_nextStep = eStep.Main;
			}
			break;
		case eStep.Pause:
			break;
		case eStep.Destroy:
			break;
		}

		// まだ次のステップが残ってる場合の処理
		if( m_nextStep != eStep.None ){
			changeStep(m_nextStep);
			m_nextStep = eStep.None;
		}
	}

	private void changeStep(eStep next){
		switch(next){
		case eStep.Main:
			break;
		case eStep.Play:
			// Loop settings must be applied before Play starts the particles and animation.
			setLoop(m_loop);
			gameObject.SetActiveRecursively(true);
			if( m_aParticleSystem.Length > 0 ){
				foreach( ParticleSystem particle in m_aParticleSystem ){
					particle.Play();
				}
			}
			if (animation != null)
			{
				animation.Play();
			}
			break;
		case eStep.PlayEndStop:
			break;
		case eStep.Pause:
			// Pausing stops particles and sets every animation state's speed to 0. Unpausing
			// resumes them at speed 1 and records the step as Play, because next is reassigned
			// before m_nowStep is set.
			if( m_aParticleSystem.Length > 0 ){
				foreach( ParticleSystem particle in m_aParticleSystem ){
					if ( m_pause )
					{
						particle.Pause();
					}
					else
					{
						particle.Play();
					}
				}
			}

			float speed;
			if (m_pause)
			{
				speed = 0;
			}
			else
			{
				speed = 1;
			}
			if (animation != null)
			{
				foreach( AnimationState state in animation ){
					state.speed = speed;
				}
			}
			if (!m_pause)
			{
				next = eStep.Play;
			}
			break;
		case eStep.Destroy:
			Destroy(gameObject);
			break;
		}

		m_nowStep = next;
	}

	/**
	 * 再生
	 */
	public void Play(bool loopFlg)
	{
		m_nextStep = eStep.Play;
		// Activates the object so that Update runs and applies the queued Play step.
		gameObject.active = true;
		m_loop = loopFlg;
	}

	public void Play()
	{
		Play(false);
	}

	/**
	 * 停止
	 */
	public void Stop(){
		m_nextStep = eStep.Main;
		// Unlike the other controls, Stop hides and stops everything at once instead of waiting
		// for Update.
		gameObject.SetActiveRecursively(false);

		if( m_aParticleSystem != null && m_aParticleSystem.Length > 0 ){
			foreach( ParticleSystem particle in m_aParticleSystem ){
				particle.Stop();
			}
		}

		if( animation != null )
		{
			animation.Stop();
		}
	}

	/**
	 * 終了次第停止
	 */
	public void PlayEndStop()
	{
		m_nextStep = eStep.PlayEndStop;
	}

	/**
	 * 一時停止
	 */
	public void Pause(bool pause)
	{
		m_nextStep = eStep.Pause;
		m_pause = pause;
	}

	/**
	 * 破棄
	 */
	public void Destroy()
	{
		m_nextStep = eStep.Destroy;
		// Re-activates the object so Update runs and reaches the Destroy step. The check uses
		// Unity's equality, which also treats a destroyed component as null.
		if(this != null && this.gameObject != null)
		{
			this.gameObject.active = true;
		}
	}

	/**
	 * 再生中ならtrue
	 */
	public bool IsPlaying(){

		// Returns true if any particle system or the animation is playing.
		if( m_aParticleSystem != null && m_aParticleSystem.Length > 0 ){
			// 再生が終わったかチェック
			foreach( ParticleSystem particle in m_aParticleSystem ){
				if( particle.isPlaying ){
					return true;
				}
			}
		}

		if (animation != null && animation.isPlaying)
		{
			return true;
		}

		return false;
	}

	/**
	 * レイヤーの設定を行う
	 */
	public void SetLayer(EObjectLayer layer)
	{
		m_layer = layer;
		// Before Start, only the layer is stored.
		if( m_aParticleSystem == null ){
			return;
		}

		foreach( ParticleSystem particle in m_aParticleSystem ){
			particle.gameObject.layer = (int)m_layer;
		}

		if (animation!=null)
		{
			animation.gameObject.layer = (int)m_layer;
		}
	}

	public void SetVisible(bool visible)
	{
		if( m_aParticleSystem != null && m_aParticleSystem.Length > 0 ){
			foreach( ParticleSystem particle in m_aParticleSystem ){
				// Shows or hides the particle and animation objects without changing the current
				// step.
				particle.gameObject.active = visible;
			}
		}

		if (animation != null)
		{
			animation.gameObject.active = visible;
		}
	}

	public bool GetVisible()
	{
		if( m_aParticleSystem != null && m_aParticleSystem.Length > 0 ){
			foreach( ParticleSystem particle in m_aParticleSystem ){
				if (particle.gameObject.active)
				{
					return true;
				}
			}
		}

		if (animation != null && animation.gameObject.active)
		{
			return true;
		}

		return false;
	}

	private void setLoop(bool loopFlg)
	{
		if (loopFlg)
		{
			if (animation != null)
			{
				// Sets the wrap mode of the default clip's state only.
				animation[animation.clip.name].wrapMode = WrapMode.Loop;
			}
		}
		else
		{
			if (animation != null)
			{
				animation[animation.clip.name].wrapMode = WrapMode.Default;
			}
		}
		
		if (m_aParticleSystem.Length > 0)
		{
			foreach (ParticleSystem particle in m_aParticleSystem)
			{
				particle.loop = loopFlg;
			}
		}
	}
}
