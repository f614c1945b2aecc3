/*
 * Drives one character in a plaza scene, choosing per frame between an autonomous state machine
 * and a dress-up pose loop. Each myUpdate sizes the root from its height on screen and sets its z
 * from that size. While state updates are enabled, the function pointers chosen by stateChange
 * run. While disabled, the dress-up action loop runs instead. Transitions are requested through
 * m_nextState, by Action or by the state handlers, and applied after the current handler runs. The
 * costume type decides which handler pair a state uses. InitPlaza and SetHukuType flag a full
 * re-initialisation that myStart carries out.
 */
using UnityEngine;

/// <summary>
/// プラザのふくろう制御クラス.
/// </summary>
public class PlazaUsakore : UsakoreBase
{
	/// <summary>
	/// 幅移動制限	
	/// </summary>
	public const float kMoveLimitX = 520f;

	/// <summary>
	/// 上移動制限	
	/// </summary>
	public const float kMoveLimitTop = 80f;

	/// <summary>
	/// 下移動制限
	/// </summary>
	public const float kMoveLimitBottom = -170f;

	/// <summary>
	/// スケールアップを始める長さ
	/// </summary>
	const float kScaleDepthLen = 250f;

	/// <summary>
	/// 最大スケール
	/// </summary>
	const float kMaxScale = 1.2f;

	/// <summary>
	/// The z depth is this value times the root's y scale, so a 1.2 scale gives -36 and a 0.78
	/// scale gives -23.4.
	/// </summary>
	const float kMaxDepthZ = -30f;

	/// <summary>
	/// 名前表示時間
	/// </summary>
	const float kNameShowTime = 2f;

	/// <summary>
	/// 名前フェードタイム
	/// </summary>
	const float kNameFadeTime = 0.2f;

	/// <summary>
	/// 名前表示Yオフセット値
	/// </summary>
	const float kNamePosOffsetY = -50f;

	/// <summary>
	/// 横振り返り時間(sec)
	/// </summary>
	const float kTurnTime = 0.3f;

	/// <summary>
	/// タップ当たり判定サイズ
	/// </summary>
	const float kTouchRadius = 100f;

	/// <summary>
	/// Altitude that RootMain is set to by the flying wait and walk handlers.
	/// </summary>
	private float kMaxFlingHeight = 300f;

	/// <summary>
	/// The shadow's x scale is this times the root's x scale, so it takes the facing sign as well
	/// as the depth size.
	/// </summary>
	private float kMaxShadowWidth = 180f;

	/// <summary>
	/// 衣装タイプ.
	/// </summary>
	public enum eHukuType
	{
		/// <summary>
		/// ノーマル
		/// </summary>
		Normal = 0,
		/// <summary>
		/// 乗り物
		/// </summary>
		Car,
		/// <summary>
		/// 浮遊
		/// </summary>
		Fly,
	}
	
	//--------------------------------------
	// メンバ変数
	//--------------------------------------

	PlazaUsakore.eHukuType m_hukuType = eHukuType.Normal;
	/// <summary>
	/// Read only in SetHukuType, to tell whether the costume really changed.
	/// </summary>
	PlazaUsakore.eHukuType m_prevHukuType = eHukuType.Normal;

	bool m_continueFlg = false;
	/// <summary>
	/// Set by InitPlaza and by a real costume change, and cleared by myStart after it re-runs
	/// setup. While it is set, setStateEnable(true) skips restoring the saved pose.
	/// </summary>
	bool m_stateInit = false;

	//名前
	GameObject	m_myNameObj;		// マイネームオブジェ.
	/// <summary>
	/// The label is child 0 of the cloned name object; ShowName returns early when it is null.
	/// </summary>
	UILabel		m_myName = null;	// マイネームを出すラベルポインタ.
	// マイネーム表示用タイマー.
	float		m_showNameTimer;
	// 名前更新処理.
	enum eNameStep {
		None = 0,
		FadeIn,
		Main,
		FadeOut,
	}
	/// <summary>
	/// Runs None, FadeIn, Main, FadeOut, then back to None, advanced once per frame by nameUpdate
	/// and restarted by ShowName.
	/// </summary>
	eNameStep m_nameStep = eNameStep.None;
	
	//アクション
	public enum eDressUpAct
	{
		Wait = 0,
		EquipItem,
		Happy,
	}
	/// <summary>
	/// The current dress-up action, only acted on while state updates are disabled.
	/// </summary>
	eDressUpAct m_actStep = eDressUpAct.Wait;

	/// <summary>
	/// Indexes m_aryEffect, which holds Max (two) entries built in myInit; None is not an array
	/// index.
	/// </summary>
	enum eEffect
	{
		Sleep = 0,
		Pick,

		Max,
		None,
	}
	EffectObj[] m_aryEffect = null;
	/// <summary>
	/// Scaled component-wise by the root scale, so the offset mirrors with facing and shrinks with
	/// depth.
	/// </summary>
	private static readonly Vector3 kEffOffset = new Vector3(-0.07f, 0.08f, 0f);
	private EffectObj getEffect(eEffect type)
	{
		return m_aryEffect[(int)type];
	}

	/// <summary>
	/// The setter calls setStateEnable only on a real change, so the save and restore never run
	/// twice in a row. InitPlaza calls setStateEnable(false) directly and leaves this field
	/// untouched.
	/// </summary>
	public bool stateEnable
	{
		set
		{
			if( m_stateUpdate == value ){
				return;
			}
			m_stateUpdate = value;
			setStateEnable(m_stateUpdate);
		}
		get
		{
			return m_stateUpdate;
		}
	}

	/// <summary>
	/// Checked every myUpdate; when false, the root scale stays as last set.
	/// </summary>
	public bool updateScaleEnable
	{
		set
		{
			m_updateScale = value;
		}
		get
		{
			return m_updateScale;
		}
	}

	/// <summary>
	/// Checked every myUpdate after the scale update, because the depth is derived from the scale.
	/// </summary>
	public bool updateDepthEnable
	{
		set
		{
			m_updateDepth = value;
		}
		get
		{
			return m_updateDepth;
		}
	}

	//飛んでいるか
	bool		m_flying;
	//飛ぶのをスキップした時に保存する用のバッファ
	float		m_saveFlyHeight;

	// 更新停止時の保存データ
	bool		m_stopAnimSave;
	Vector3		m_savePos;
	Vector3		m_saveScale;
	eDirection	m_saveDir;
	eFace		m_saveFace;
	float		m_saveAnimTime;
	float		m_saveAnimSpeed;
	string		m_saveAnimName;
	eEffect		m_saveEffect;

	// ステート更新の有効フラグ
	bool		m_stateUpdate;

	/**
	 * タップ判定用円サイズを返す
	 * @param	なし
	 * @retval	タップ判定用円サイズ
	 */
	protected override float getTouchHitRadius()
	{
		return( kTouchRadius );
	}

	// 初期化
	protected override void myInit( InitData initData)
	{
		// Rotation is frozen on all axes so contacts cannot tip the character; movement is done by
		// setting positions instead.
		rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX |RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

		//-------------------------------------
		// 名前生成と初期化
		//-------------------------------------
		// 名前プレハブ.
		GameObject nameObj = SystemManager.GetCoreGameManager().GetUICommonManager().GetRootObj(UICommonManager.eRootType.UsaName);
		// インスタンス.
		m_myNameObj = GameObject.Instantiate( nameObj ) as GameObject;
		// The clone is placed beside the template so it lives in the same UI hierarchy, and the id
		// in its name tells the clones apart.
		m_myNameObj.transform.parent = nameObj.transform.parent;
		// トランスフォーム初期化.
		m_myNameObj.transform.localPosition = Vector3.zero;
		m_myNameObj.transform.localScale = Vector3.one;
		// 名前.
		m_myNameObj.name = "usaName_" + paramData.id;
		m_myNameObj.active = true;
		// Labelポインタ取得.
		m_myName = m_myNameObj.transform.GetChild(0).GetComponent<UILabel>();
		if( m_myName != null ){
			// The label stays hidden until ShowName is called.
			m_myName.gameObject.SetActiveRecursively( false );
		}

		//エフェクト
		EEffectType[] effType = {
			EEffectType.Sleep,	//眠っているエフェクト
			EEffectType.Heart	//ハートエフェクト
		};
		// effType must have as many entries as eEffect.Max, paired by index: the Sleep slot gets
		// the Sleep effect and the Pick slot gets the Heart effect.
		EffectManager effMng = SystemManager.GetCoreGameManager().GetEffectManager();
		m_aryEffect = new EffectObj[ (int)eEffect.Max ];
		for( int i = 0; i < m_aryEffect.Length; ++i ){
			m_aryEffect[ i ] = effMng.CreateEffectObj( effType[ i ] );
		}
	}

	// 開始
	protected override void myStart()
	{
		// Scale and depth are refreshed at once so the first frame matches the position, and any
		// name display is reset.
		updateScale();
		updateDepth();
		m_myName.gameObject.SetActiveRecursively( false );
		m_showNameTimer = 0f;
		m_nameStep = eNameStep.None;

		// Full re-setup only happens after InitPlaza or a costume change.
		if( m_stateInit == true ){
			m_stateInit = false;

			// フライング必要かどうかで飛行フラグのOn/Off.
			switch( m_hukuType ){
				case eHukuType.Normal :
				case eHukuType.Car :
					setFlying( false );
					// Ground costumes drop any altitude left over from flying.
					getParts(eParts.RootMain).transform.localPosition = Vector3.zero;
					break;
				case eHukuType.Fly :
					setFlying( true );
					break;
			}
			
			// ステートの初期化.
			stateInit();
			
			
			// Every effect is stopped and hidden so no sleep or heart effect carries over.
			foreach( EffectObj obj in m_aryEffect ){
				obj.Stop();
				obj.SetVisible( false );
			}

			// 飛行系での初期状態.
			if( m_hukuType == eHukuType.Fly ){
				getParts(eParts.RootMain).transform.localPosition = Vector3.zero;
				// stateInit queued Wait; flying costumes replace that with FlyOff, so they take
				// off first.
				m_nextState = eState.FlyOff;
			}
		}
	}
	
	// 更新.
	protected override void myUpdate()
	{
		if( m_updateScale == true ){
			updateScale();
		}
		// デプス更新.
		if( m_updateDepth == true ){
			updateDepth();
		}

		// The shadow is only resized for the flying costume, whose body is raised off the shadow.
		if( m_stateUpdate == true ){
			stateUpdate();

			if( m_hukuType == eHukuType.Fly ){
				updateShadowScale();
			}
		}else{
			// EquipItem and Happy each play their clip once and then fall back to Wait; Wait keeps
			// its clip looping.
			switch( m_actStep ){
				case eDressUpAct.Wait :
					playAnim( eAnim.ChangeWait );
				break;
				case eDressUpAct.EquipItem :
					if( isPlayingAnim() == true ){
						break;
					}
					DressUpAction( eDressUpAct.Wait );
				break;
				case eDressUpAct.Happy :
					if( isPlayingAnim() == true ){
						break;
					}
					DressUpAction( eDressUpAct.Wait );
				break;
			}
			// 名前表示中なら隠す.
			if( m_nameStep != eNameStep.None ){
				// A name shown while disabled is hidden at once, with no fade.
				m_nameStep = eNameStep.None;
				m_myName.gameObject.SetActiveRecursively( false );
			}
		}

		if( rigidbody != null )
		{
			// Velocities are zeroed every frame so physics never carries the body; only the state
			// handlers move it.
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}

		// 名前更新.
		nameUpdate();
	}

	protected override void myDestroy()
	{
		// 名前を破棄.
		if( m_myNameObj != null ){
			// Only the cloned name object is destroyed here.
			GameObject.Destroy( m_myNameObj );
			m_myNameObj = null;
		}
	}

	/**
	 * @toDo	プラザでのステートの初期化
	 * @param	none
	 * @return	none
	 */
	void stateInit()
	{
		// A None current state with Wait queued makes the next stateUpdate enter Wait through
		// stateChange. The values below give waits of 1–5 s, sleep after 10 walks and turns
		// combined, walk and turn weights of 70 and 30, and walks of up to 3 s.
		m_nowState = eState.None;
		m_nextState = eState.Wait;
		m_dlgtStInit = null;
		m_dlgtStUpdate = null;
		m_dlgtStExit = null;
		// 待機時間
		m_minWaitTime = 1f;
		m_maxWaitTime = 5f;
		//睡眠する歩き回り回数
		m_useSleepCnt = 10;
		//ランダムの歩き回り確率
		m_perWalk = 70;
		m_perTurn = 30;
		//歩く時間
		m_maxWalkTime = 3f;
	}

	/**
	 * @toDo	ステート更新
	 * @param	none
	 * @return	none
	 */
	void stateUpdate()
	{
		// The current handler runs first and any queued state is applied afterwards. A request
		// made during the update therefore takes effect this frame, and the new state's update
		// first runs next frame, after its init. A request from Action in the same frame is
		// overwritten if the handler also sets m_nextState.
		if( m_dlgtStUpdate != null ){
			m_dlgtStUpdate();
		}

		if( m_nextState != eState.None ){
			stateChange( m_nextState );
			m_nextState = eState.None;
		}
	}

	enum eState
	{
		None = 0,
		Wait,
		Walk,
		Sleep,
		WakeUp,
		Pick,
		CatchMove,
		SleepCatchMove,
		Turn,
		FlyOff,
		Landing,
		/// <summary>
		/// Talk gets no handlers in stateChange, so the character idles until Action queues another
		/// state.
		/// </summary>
		Talk,
	}

	delegate void delegateStateInit();
	delegate void delegateStateUpdate();
	delegate void delegateStateExit();	

	delegateStateInit	m_dlgtStInit;
	delegateStateUpdate	m_dlgtStUpdate;
	delegateStateExit	m_dlgtStExit;

	eState m_nowState = eState.None;	//現在のステート
	eState m_nextState = eState.None;	//次のステート

	float m_stateTimer;			//ステートに経った時間

	float			m_stateTime = 0f;
	Vector3			m_start = Vector3.zero;
	Vector3			m_end = Vector3.zero;

	float		m_minWaitTime = 0f;
	float		m_maxWaitTime = 0f;
	float		m_waitTime = 0f;

	int			m_useSleepCnt = 0;
	int			m_cntWalk = 0;
	int			m_cntTurn = 0;
	int			m_perWalk = 0;
	int			m_perTurn = 0;

	float		m_maxWalkTime = 0f;		//最大歩く時間
	float		m_walkTime = 0f;		//歩く時間

	/**
	 * @toDo	ステート変更
	 * @param	nextState	移行するステート
	 * @return	なし
	 */
	void stateChange( eState next )
	{
		// The old exit handler runs before the new handlers are picked, and mass is reset to 1 for
		// every state except FlyOff.
		m_dlgtStInit = null;
		m_dlgtStUpdate = null;
		if( m_dlgtStExit != null ){
			m_dlgtStExit();
			m_dlgtStExit = null;
		}

		rigidbody.mass = 1.0f;

		switch( next )
		{
		case eState.Wait:
			switch( m_hukuType )
			{
			case eHukuType.Normal:
			case eHukuType.Car:
				m_dlgtStInit = initWait;
				m_dlgtStUpdate = updateWait;
				break;
			case eHukuType.Fly:
				m_dlgtStInit = initWaitFly;
				m_dlgtStUpdate = updateWaitFly;
				break;
			}
			break;
		case eState.Walk:
			switch( m_hukuType )
			{
			case eHukuType.Car :
				m_dlgtStInit = initWalkCar;
				m_dlgtStUpdate = updateWalkCar;
				break;
			case eHukuType.Fly :
				m_dlgtStInit = initWalkFly;
				m_dlgtStUpdate = updateWalkFly;
				break;
			// Normal costumes fall to this default walk.
			default :
				m_dlgtStInit = initWalk;
				m_dlgtStUpdate = updateWalk;
				break;
			}
			break;
		case eState.Sleep:
			m_dlgtStInit = initSleep;
			m_dlgtStUpdate = updateSleep;
			break;
		case eState.WakeUp:
			switch( m_hukuType )
			{
			case eHukuType.Normal:
			case eHukuType.Car:
				m_dlgtStInit = initWakeUp;
				m_dlgtStUpdate = updateWakeUp;
				break;
			case eHukuType.Fly:
				m_dlgtStInit = initWakeUpFly;
				m_dlgtStUpdate = updateWakeUpFly;
				break;
			}
			break;
		case eState.Pick:
			m_dlgtStInit = initPick;
			m_dlgtStUpdate = updatePick;
			break;
		case eState.CatchMove:
			m_dlgtStInit = initCatchMove;
			m_dlgtStUpdate = updateCatchMove;
			break;
		case eState.SleepCatchMove:
			m_dlgtStInit = initSleepCatchMove;
			m_dlgtStUpdate = updateSleepCatchMove;
			break;
		case eState.Turn:
			m_dlgtStInit = initTurn;
			m_dlgtStUpdate = updateTurn;
			break;
		case eState.FlyOff:
			m_dlgtStInit = initFlyOff;
			m_dlgtStUpdate = updateFlyOff;
			// The heavy mass keeps contacts from shoving the character during take-off.
			rigidbody.mass = 1000f;
			break;
		case eState.Landing:
			m_dlgtStInit = initLandingFly;
			m_dlgtStUpdate = updateLandingFly;
			break;
		case eState.Talk:
			break;
		}

		// The timer is reset before init, so init may rely on it being zero.
		m_stateTimer = 0f;
		if( m_dlgtStInit != null ){
			m_dlgtStInit();
		}

		m_nowState = next;		
	}

	#region プラザ用の疑似関数
	/**
	 * スケールの更新
	 */
	void updateScale()
	{
		// スケールの更新
		float height = m_root.transform.localPosition.y;
		// Height is measured up from the bottom limit. For example, y -170 gives height 0, depth 1
		// and scale 1.2; y 80 gives height 250, depth 0 and scale 0.78; y -45 gives height 125,
		// depth 0.5 and scale 0.99.
		height -= kMoveLimitBottom;
		float depth = height / kScaleDepthLen;
		depth = 1f - depth;

		// The clamp keeps positions outside the band at the end sizes; the lower branch also turns
		// any negative depth into 0.
		if( depth > 1f ){
			depth = 1f;
		}else if( depth < 0.0001f ){
			depth = 0f;
		}

		float scale = depth * (kMaxScale - 0.78f) + 0.78f;
		if( scale > kMaxScale ){
			scale = kMaxScale;
		}
		Vector3 updateScale = m_root.transform.localScale;
		// The x sign encodes facing: Left is positive, anything else is negative, and y always
		// stays positive.
		if( direction == eDirection.Left ){
			updateScale.x = scale;
		}else{
			updateScale.x = -scale;
		}
		updateScale.y = scale;
		m_root.transform.localScale = updateScale;
	}

	/**
	 * 名前更新
	 */
	void nameUpdate()
	{
		switch( m_nameStep ){
			// Fade in lasts 0.2 s, display 2 s and fade out 0.2 s, about 2.4 s in all, with the
			// timer reset at each phase change.
			case eNameStep.FadeIn :
				m_showNameTimer += Time.deltaTime;
				m_myName.alpha = Mathf.Clamp01( m_showNameTimer / kNameFadeTime );
				if( m_showNameTimer > kNameFadeTime ){
					m_myName.alpha = 1f;
					m_showNameTimer = 0f;
					m_nameStep = eNameStep.Main;
				}
			break;
			case eNameStep.Main :
				m_showNameTimer += Time.deltaTime;
				if( m_showNameTimer > kNameShowTime ){
					m_showNameTimer = 0f;
					m_nameStep = eNameStep.FadeOut;
				}
			break;
			case eNameStep.FadeOut :
				m_showNameTimer += Time.deltaTime;
				m_myName.alpha = 1f - Mathf.Clamp01( m_showNameTimer / kNameFadeTime );
				if( m_showNameTimer > kNameFadeTime ){
					m_myName.gameObject.SetActiveRecursively( false );
					m_showNameTimer = 0f;
					m_nameStep = eNameStep.None;
				}
			break;
		}

		// 位置更新.
		if( m_nameStep != eNameStep.None ){
			updateNamePos();
		}
	}

	/**
	 * 名前座標更新
	 */
	void updateNamePos()
	{
		// The world position is copied from the Anim part, then the -50 offset is applied in the
		// label's local space so the name sits below the body.
		m_myName.gameObject.transform.position = getParts( UsakoreBase.eParts.Anim).transform.position;
		Vector3 namePos = m_myName.gameObject.transform.localPosition;
		namePos.y += kNamePosOffsetY;
		m_myName.gameObject.transform.localPosition = namePos;
	}

	/**
	 * デプス更新
	 */
	void updateDepth()
	{
		// Larger, lower characters get a more negative z; for example scale 1.0 gives -30.
		float scale = m_root.transform.localScale.y;
		Vector3 pos = m_root.transform.localPosition;
		pos.z = kMaxDepthZ * scale;
		m_root.transform.localPosition = pos ;

	}

	/**
	 * アニメーションを保存する
	 */
	void stopAnimSave()
	{
		// The clip name, speed and time are recorded before stopping. The Anim transform is then
		// reset so the dress-up pose starts from neutral.
		m_stopAnimSave = true;
		Animation body = getParts( eParts.Anim ).animation;
		m_saveAnimName = body.clip.name;
		m_saveAnimSpeed = body[m_saveAnimName].speed;
		m_saveAnimTime = body[m_saveAnimName].time;

		stopAnim();
		getParts( eParts.Anim ).transform.localPosition = Vector3.zero;
		getParts( eParts.Anim ).transform.localScale = Vector3.one;
		getParts( eParts.Anim ).transform.localRotation = Quaternion.identity;
	}

	/**
	 * 保存したアニメーションの再生を続ける
	 */
	void continueAnim()
	{
		// The flag stops a resume without a prior save; InitPlaza clears it.
		if( m_stopAnimSave == false ){
			return;
		}
		m_stopAnimSave = false;
		//アニメーションの再生を続ける
		Animation body = getParts( eParts.Anim ).animation;
		// A clip saved at time 0 is not replayed.
		if( m_saveAnimTime > 0 ){
			body[m_saveAnimName].speed = m_saveAnimSpeed;
			body[m_saveAnimName].time = m_saveAnimTime;
			body.Play(m_saveAnimName);
		}
	}

	/**
	 * 座標を保持しながら更新をOn/Offする処理
	 */
	protected void setStateEnable( bool enable )
	{
		if( enable == true ){
			// 保存してた座標を設定する
			if( m_stateInit == false ){
				SetFace( m_saveFace );
				m_root.transform.localPosition = m_savePos;
				// Scale is restored only mid-turn, when the x scale is part way through the flip.
				if( m_nowState == eState.Turn ){
					m_root.transform.localScale = m_saveScale;
				}

				direction = m_saveDir;
				continueAnim();
				foreach( EffectObj obj in m_aryEffect ){
					// Only effects still playing are shown again; stopped ones stay hidden.
					if( obj.IsPlaying() == true ){
						obj.SetVisible( true );
					}
				}

			}
		}else{
			//設定を保存しておく
			m_saveFace = GetFaceType();
			m_savePos = m_root.transform.localPosition;
			m_saveDir = direction;
			m_saveScale = m_root.transform.localScale;

			m_root.transform.localScale = Vector3.one;

			stopAnimSave();
			
			foreach( EffectObj obj in m_aryEffect ){
				obj.SetVisible( false );
			}
		}

		//頭の上の羽エフェクトを表示できるかどうか
		setHukuEffVisible( enable );

		// 飛行する奴の時は高度をゼロに.
		if( m_hukuType == eHukuType.Fly ){
			float height = 0f;
			if( enable == true ){
				// 有効時は待避してた高度の復帰.
				height = m_saveFlyHeight;
			}else{
				// 無効にしたタイミングで高度の待避.
				m_saveFlyHeight = getParts(eParts.RootMain).transform.localPosition.y; 
				height = 0f;

			}
			Vector3 tmpPos = getParts(eParts.RootMain).transform.localPosition;
			tmpPos.y = height; 
			getParts(eParts.RootMain).transform.localPosition = tmpPos;
		}
	}

	/**
	 * 飛行フラグの有効設定
	 */
	void setFlying( bool enable )
	{
		m_flying = enable;
		// Flying moves the collider to the Chara_Front_03 layer; ground costumes use Chara_02.
		EObjectLayer layer = EObjectLayer.Min;
		if( m_flying == true ){
			layer = EObjectLayer.Chara_Front_03;
		}else{
			layer = EObjectLayer.Chara_02;
			m_saveFlyHeight = 0f; 
		}
 		setColliderLayer( layer );
	}


	/**
	 * @toDo	影のスケール更新
	 */
	protected void updateShadowScale()
	{
		Vector3 scale = getParts(eParts.Shadow).transform.localScale;
		// Uses the signed root x scale, so the shadow mirrors with facing.
		scale.x = kMaxShadowWidth * m_root.transform.localScale.x;
		getParts(eParts.Shadow).transform.localScale = scale;
	}
	#endregion

	//--------------------------------------
	// プロパティ
	//--------------------------------------
	bool m_updateScale = false;
	bool m_updateDepth = false;
	
	//--------------------------------------
	// 公開メソッド
	//--------------------------------------
	/**
	 * プラザ初期化
	 * @param localPos		ローカル座標
	 */
	public void InitPlaza( Vector3 localPos )
	{
		// The position is set first, so the saved position taken inside setStateEnable(false) is
		// the new one.
		this.localPos = localPos;

		m_stateInit = true;
		m_stopAnimSave = false;
		setStateEnable( false );

	}

	/**
	 * 衣装タイプ設定
	 */
	public void SetHukuType( eHukuType type )
	{
		m_prevHukuType = m_hukuType;
		m_hukuType = type;
		// Assigning the same type again does not trigger a re-setup.
		if( m_prevHukuType != m_hukuType ){
			m_stateInit = true;
		}
	}

	/**
	 * 飛行フラグの取得
	 */
	public bool IsFlying()
	{
		return( m_flying );
	}



	/** 
	 * 高さを取得
	 */
	public float GetFlyingHeight()
	{
		// Altitude is RootMain's local y, which is 300 while waiting or walking in flight and 0 on
		// the ground.
		return( getParts(eParts.RootMain).transform.localPosition.y );
	}

	/**
	 * @toDo	範囲内にタッチしているかチェックする
	 * @param	touchPos	タッチ位置
	 * @retval	true	指定エリアにタッチしている
	 */
	public override bool IsTouch(Vector2 touchPos )
	{
		// The hit circle of radius 100 is centred on the position raised by the altitude. For
		// example, when flying at 300, a touch at localPos plus (0, 300) is at distance 0 and
		// hits.
		Vector2 pos = new Vector2( localPos.x, localPos.y );
		// フライングしてたら.
		pos.y += getParts(eParts.RootMain).transform.localPosition.y;
		Vector2 len = pos - touchPos;
		if(  len.magnitude <= getTouchHitRadius() ) {
			return( true );
		}
		return( false );
	}

	/**
	 * 名前を表示させる
	 */
	public void ShowName( string name )
	{
		if( m_myName == null ){
			return;
		}
		m_myName.text = name;
		m_myName.gameObject.SetActiveRecursively( true );
		updateNamePos();
		m_showNameTimer = 0f;
		// A name already on screen skips the fade in, jumps to full alpha and restarts its 2 s
		// display.
		if( m_nameStep == eNameStep.None ){
			m_nameStep = eNameStep.FadeIn;
		}else{
			m_myName.alpha = 1f;
			m_nameStep = eNameStep.Main;
		}
	}

	/**
	 * ドレスアップ中のアクション
	 * @param type	アクション.
	 */
	public void DressUpAction( eDressUpAct type )
	{
		switch( type ){
			case eDressUpAct.Wait :
				// 待機の位置がずれている感じを治す.
				getParts(eParts.Anim).transform.localPosition = Vector3.zero;
				getParts(eParts.Anim).transform.localRotation = Quaternion.identity;
				playAnim( eAnim.ChangeWait );
				SetFace( eFace.Normal );
			break;
			case eDressUpAct.EquipItem :
				playAnim( eAnim.ChangeCostume );
				SetFace( eFace.Happy );
			break;
			case eDressUpAct.Happy :
				playAnim( eAnim.ChangeHappy );
				SetFace( eFace.Happy );
			break;
		}
		// myUpdate reads this to return EquipItem and Happy to Wait once their clip ends.
		m_actStep = type;
	}

	public enum eActState
	{
		Pick = 0,
		Catch,
		Release,
		Trun,
	}	

	/// <summary>
	/// Only queues a state, applied at the next stateUpdate while enabled. Asleep, Pick wakes and
	/// Catch carries the sleeping body; other acts are ignored. Turn ignores every act. While
	/// carried asleep, Pick wakes and any other act returns to Sleep. In other states each act maps
	/// straight to a state, with Release going to Wait.
	/// </summary>
	public virtual void Action( eActState act )
	{
		switch( m_nowState ){
			case eState.Sleep:
				if( act == eActState.Pick ){
					m_nextState = eState.WakeUp;
				}else if( act == eActState.Catch ){
					m_nextState = eState.SleepCatchMove;
				}
			break;

			case eState.Turn:
			break;

			case eState.SleepCatchMove:
				if( act == eActState.Pick ){
					m_nextState = eState.WakeUp;
				}else{
					m_nextState = eState.Sleep;
				}
			break;
			
			default:
				switch( act ){
					case eActState.Pick:
						m_nextState = eState.Pick;
					break;
					case eActState.Trun:
						m_nextState = eState.Turn;
					break;
					case eActState.Catch:
						m_nextState = eState.CatchMove;
					break;
					case eActState.Release:
						m_nextState = eState.Wait;
					break;
				}
			break;
		}
	}

	#region 疑似関数

	//--------------------------------------
	//--------------------------------------
	//--------------------------------------
	protected void initWait()
	{
		// Random.Range on floats picks any wait from 1 to 5 s.
		m_waitTime = Random.Range( m_minWaitTime, m_maxWaitTime );
		SetFace( eFace.Normal );
		playAnim( eAnim.ChangeWait );
	}
	//--------------------------------------
	protected void updateWait()
	{
		playAnim( eAnim.ChangeWait );

		m_stateTimer += Time.deltaTime;
		if( m_stateTimer > m_waitTime )
		{
			// After m_useSleepCnt walks and turns combined, the character sleeps. Otherwise
			// Random.Range(0, 100) is drawn from 0 to 99: below 30 turns (30%), otherwise walks
			// (70%).
			if( m_cntTurn + m_cntWalk >= m_useSleepCnt ){
				m_nextState = eState.Sleep;
			}else{
				int sum = m_perTurn + m_perWalk;
				int rand = Random.Range( 0, sum );
				if( rand < m_perTurn ){
					m_nextState = eState.Turn;
				}else{
					m_nextState = eState.Walk;
				}
			}
		}
	}
	//--------------------------------------
	protected void initWalk()
	{
		m_cntWalk ++;
		// The target is 256 units ahead, covered in a random 1.5–3 s, so walking speed varies.
		m_walkTime = Random.Range( m_maxWalkTime * 0.5f, m_maxWalkTime );
		Vector3 adjust = frontVec * 256;
		m_start = localPos;
		m_end = localPos + adjust;
		SetFace( eFace.Normal );
	}
	//--------------------------------------
	protected void updateWalk()
	{
		m_stateTimer += Time.deltaTime;
		float radio = m_stateTimer / m_walkTime;
		if( radio > 1f ){
			radio = 1f;
		}

		eState nextState = eState.None;// 遷移ステート.		
		
		//座標を進める
		localPos = Vector3.Lerp(m_start, m_end, radio );

		//-------------------------
		// プラザの端っこで折り返し
		Vector3 bPos = localPos;
		// Going past ±520 clamps x and asks for a turn.
		if( bPos.x < -kMoveLimitX ){
			bPos.x = -kMoveLimitX;
			localPos = bPos;
			nextState = eState.Turn;	// 折り返す状態へ飛ばす.
		}else if( bPos.x > kMoveLimitX ){
			bPos.x = kMoveLimitX;
			localPos = bPos;
			nextState = eState.Turn;	// 折り返す状態へ飛ばす.
		}
		//-------------------------
		// アニメ再生終了時の次のアクションを決める(本来はif文は入らないが不測の事態も考慮する為にいれておく.
		if( radio >= 1 ){
			nextState = eState.Wait;
		}

		// 通常のコレだと新しい方向を向く前に座標移動が来て、その後方向を向くためワープに見えてしまう.
		if( !isPlayingAnim(eAnim.Walk) ){
		if( nextState != eState.None ){
			m_nextState = nextState;
		}else{
			playAnim( eAnim.Walk );
		}
		}
	}
	//--------------------------------------
	private void initSleep()
	{
		// Counters reset so the next sleep again needs 10 walks and turns.
		m_cntTurn = 0;
		m_cntWalk = 0;
		SetFace( eFace.Sleep );
		playAnim( eAnim.Sleep );
		getEffect(eEffect.Sleep).Play( true );
	}

	//--------------------------------------
	private void updateSleep()
	{
		// The sleep effect follows the body every frame, mirrored by the root scale.
		Vector3 sleepPos = Vector3.Scale(kEffOffset , m_root.transform.localScale);
		getEffect( eEffect.Sleep ).transform.position = getParts( eParts.Anim ).transform.position + sleepPos;
		playAnim( eAnim.Sleep );
	}
	//--------------------------------------
	protected void initWakeUp()
	{
		SetFace( eFace.Normal );
		playAnim( eAnim.GetUp );
		getEffect( eEffect.Sleep ).PlayEndStop();
	}
	//--------------------------------------
	protected void updateWakeUp()
	{
		//棒立ちが気になる気がするので、アニメ終わってたら抜けるようにしました
		if( isPlayingAnim(eAnim.GetUp) == true ){
			return;
		}
		m_nextState = eState.Wait;
	}
//--------------------------------------
	private void initTurn()
	{
		m_cntTurn ++;
		SetFace( eFace.Normal );
		// m_start and m_end hold scales here; the flip negates every axis, but only x is
		// interpolated.
		m_start = m_root.transform.localScale;
		m_end = m_root.transform.localScale * -1;
	}

	//--------------------------------------
	private void updateTurn()
	{
		m_stateTimer += Time.deltaTime;
		float radio = m_stateTimer / kTurnTime;
		if( radio > 1f ){
			radio = 1f;
		}
		// Over 0.3 s x goes from +s to -s, passing through 0 at 0.15 s.
		Vector3 sc = m_root.transform.localScale; sc.x = Mathf.Lerp( m_start.x, m_end.x, radio ); m_root.transform.localScale = sc;
		if( radio >= 1f ){
			// The original scale is put back and the direction flipped, so the facing now comes
			// from the direction.
			m_root.transform.localScale = m_start;
			fripDirection();
			m_nextState = eState.Wait;
		}
	}

	//--------------------------------------
	private void initPick()
	{
		// タップ時の位置ずれを治す.
		getParts(eParts.Anim).transform.localPosition = Vector3.zero;
		// Draws 0 or 1, so each variant plays half the time; only the second plays the heart
		// effect.
		int rand = Random.Range( 0, 2 );
		if( rand == 0 ){
			SetFace( eFace.Happy );
			playAnim( eAnim.Tutuku );
		}else{
			SetFace( eFace.Happiness );
			playAnim( eAnim.Tutuku_2 );
			//いい感じな座標だったので色々組み込みました
			Vector3 pickPos = Vector3.Scale(kEffOffset , m_root.transform.localScale);
			getEffect( eEffect.Pick ).transform.position = getParts( eParts.Anim ).transform.position + pickPos;
			getEffect( eEffect.Pick ).Play();
		}
	}
	//--------------------------------------
	private void updatePick()
	{
		//アニメ終わったらWaitにしてみます
		if( isPlayingAnim() == true ){
			return;
		}
		m_nextState = eState.Wait;
	}

	//--------------------------------------
	private void initCatchMove()
	{
		SetFace( eFace.Normal );
		// No clip plays while carried, and there is no update logic; Release via Action goes back
		// to Wait.
		stopAnim();
	}
	//--------------------------------------
	private void updateCatchMove()
	{
		//カメラが手を掴むのでアニメーションはいらない
	}
	
	//--------------------------------------
	private void initSleepCatchMove()
	{
		SetFace( eFace.Sleep );
		playAnim( eAnim.Sleep );
	}
	//--------------------------------------
	private void updateSleepCatchMove()
	{
		// The effect is only repositioned while it still plays.
		if( getEffect( eEffect.Sleep ).IsPlaying() == true ){
			Vector3 sleepPos = Vector3.Scale(kEffOffset , m_root.transform.localScale);
			getEffect( eEffect.Sleep ).transform.position = getParts( eParts.Anim ).transform.position + sleepPos;
		}
		playAnim( eAnim.Sleep );
	}
#region 乗り物形態用の処理
	/**
	 * @brief	乗り物の時の横移動初期化
	 * @param	none.
	 */
	protected void initWalkCar()
	{
		m_cntWalk ++;
		m_walkTime = Random.Range( m_maxWalkTime * 0.5f, m_maxWalkTime );
		Vector3 adjust = frontVec * 256;
		m_start = localPos;
		m_end = localPos + adjust;
		SetFace( eFace.Normal );
	}

	/**
	 * @brief	乗り物の時の横移動更新
	 * @param	none.
	 */
	protected void updateWalkCar()
	{
		// Same path as the normal walk, but with no walk clip it transitions as soon as a limit or
		// the end is reached.
		m_stateTimer += Time.deltaTime;
		float radio = m_stateTimer / m_walkTime;
		if( radio > 1f ){
			radio = 1f;
		}

		eState nextState = eState.None;// 遷移ステート.
		
		//座標を進める
		localPos = Vector3.Lerp(m_start, m_end, radio );

		//-------------------------
		// プラザの端っこで折り返し
		Vector3 bPos = localPos;
		if( bPos.x < -kMoveLimitX ){
			bPos.x = -kMoveLimitX;
			localPos = bPos;
			nextState = eState.Turn;	// 折り返す状態へ飛ばす.
		}else if( bPos.x > kMoveLimitX ){
			bPos.x = kMoveLimitX;
			localPos = bPos;
			nextState = eState.Turn;	// 折り返す状態へ飛ばす.
		}
		//-------------------------
		// アニメ再生終了時の次のアクションを決める(本来はif文は入らないが不測の事態も考慮する為にいれておく.
		if( radio >= 1 ){
			nextState = eState.Wait;
		}

		if( nextState != eState.None ){
			m_nextState = nextState;
		}
	}

#endregion
#region 浮遊形態用の処理

	/**
	 * @brief	浮遊の時の待機初期化
	 * @param	none.
	 */
	protected void initWaitFly()
	{
		m_waitTime = Random.Range( m_minWaitTime, m_maxWaitTime );
		SetFace( eFace.Normal );
		Vector3 tmpPos = getParts(eParts.RootMain).transform.localPosition;
		// Forces the flying altitude at the start of each wait.
		tmpPos.y = kMaxFlingHeight;
		getParts(eParts.RootMain).transform.localPosition = tmpPos;
	}

	/**
	 * @brief	浮遊の時の待機更新
	 * @param	none.
	 */
	protected void updateWaitFly()
	{
		// 待機モーション出し分け.
		if( m_flying == true ){
			playAnim( eAnim.FlyWait );
		}else{
			playAnim( eAnim.ChangeWait );
		}

		m_stateTimer += Time.deltaTime;
		if( m_stateTimer > m_waitTime )
		{
			// Flying characters land before sleeping, instead of sleeping in the air.
			if( m_cntWalk + m_cntTurn >= m_useSleepCnt ){
				m_nextState = eState.Landing;	// 着地の前に待機二回して遷移させる方法もあり.
			}else{
				int sum = m_perTurn + m_perWalk;
				int rand = Random.Range( 0, sum );
				if( rand < m_perTurn ){
					m_nextState = eState.Turn;
				}else{
					m_nextState = eState.Walk;
				}
			}
		}
	}

	/**
	 * @brief	浮遊の時の横歩行初期化
	 * @param	none.
	 */
	protected void initWalkFly()
	{
		// Same setup as the ground walk, plus resetting the altitude to 300.
		m_cntWalk ++;
		m_walkTime = Random.Range( m_maxWalkTime * 0.5f, m_maxWalkTime );
		Vector3 adjust = frontVec * 256;
		m_start = localPos;
		m_end = localPos + adjust;
		SetFace( eFace.Normal );
		Vector3 tmpPos = getParts(eParts.RootMain).transform.localPosition;
		tmpPos.y = kMaxFlingHeight;
		getParts(eParts.RootMain).transform.localPosition = tmpPos;
	}

	/**
	 * @brief	浮遊の時の横歩行更新
	 * @param	none.
	 */
	protected void updateWalkFly()
	{
		m_stateTimer += Time.deltaTime;
		float radio = m_stateTimer / m_walkTime;
		if( radio > 1f ){
			radio = 1f;
		}

		eState nextState = eState.None;// 遷移ステート.
		
		//座標を進める
		localPos = Vector3.Lerp(m_start, m_end, radio );

		//-------------------------
		// プラザの端っこで折り返し
		Vector3 bPos = localPos;
		if( bPos.x < -kMoveLimitX ){
			bPos.x = -kMoveLimitX;
			localPos = bPos;
			nextState = eState.Turn;	// 折り返す状態へ飛ばす.
		}else if( bPos.x > kMoveLimitX ){
			bPos.x = kMoveLimitX;
			localPos = bPos;
			nextState = eState.Turn;	// 折り返す状態へ飛ばす.
		}
		//-------------------------
		// アニメ再生終了時の次のアクションを決める(本来はif文は入らないが不測の事態も考慮する為にいれておく.
		if( radio >= 1 ){
			nextState = eState.Wait;
		}

		// 通常のコレだと新しい方向を向く前に座標移動が来て、その後方向を向くためワープに見えてしまう.
		if( !isPlayingAnim(eAnim.Walk) ){
		if( nextState != eState.None ){
			m_nextState = nextState;
		}else{
			// The Fly clip is used while airborne; this call happens only when the Walk clip is
			// not playing.
			if( m_flying == true ){
				playAnim( eAnim.Fly );
			}else{
				playAnim( eAnim.Walk );
			}
		}
		}
	}
#endregion
	/**
	 * @toDo	目覚める処理初期化
	 */
	protected void initWakeUpFly()
	{
		SetFace( eFace.Normal );
		playAnim( eAnim.GetUp );
		// 高度0に.
		Vector3 tmpPos = getParts(eParts.RootMain).transform.localPosition;
		// Wakes at ground level, then goes to FlyOff to climb again.
		tmpPos.y = 0f;
		getParts(eParts.RootMain).transform.localPosition = tmpPos;
		getEffect( eEffect.Sleep ).PlayEndStop();
	}
	/**
	 * @toDo	目覚める処理更新
	 */
	protected void updateWakeUpFly()
	{
		//棒立ちが気になる気がするので、アニメ終わってたら抜けるようにしました
		if( isPlayingAnim(eAnim.GetUp) == true ){
			return;
		}
		m_nextState = eState.FlyOff;
	}
	// 飛ぶ前の動作.
	protected void initFlyOff()
	{
		SetFace( eFace.Normal );
		playAnim( eAnim.FlyUp );
		// 高度0に.
		Vector3 tmpPos = getParts(eParts.RootMain).transform.localPosition;
		// Take-off starts from ground level with the FlyUp clip.
		tmpPos.y = 0f;
		getParts(eParts.RootMain).transform.localPosition = tmpPos;
	}
	protected void updateFlyOff()
	{
		if( isPlayingAnim(eAnim.FlyUp) == true ){
			return;
		}
		stopAnim();
		// The height reached by the clip is moved from the Anim part into RootMain and Anim is
		// zeroed, so the body does not drop when the clip stops.
		getParts(eParts.RootMain).transform.localPosition = getParts( eParts.Anim ).transform.localPosition;
		getParts(eParts.Anim).transform.localPosition = Vector3.zero;
		m_nextState = eState.Wait;
	}

	/**
	 * @toDo	着地時の処理初期化
	 */
	protected void initLandingFly()
	{
		SetFace( eFace.Normal );
		playAnim( eAnim.FlyDown );
		// 高度0に.
		Vector3 tmpPos = getParts(eParts.RootMain).transform.localPosition;
		// Landing snaps the altitude to 0 and plays FlyDown, then Sleep, which resets the
		// counters.
		tmpPos.y = 0f;
		getParts(eParts.RootMain).transform.localPosition = tmpPos;
	}
	/**
	 * @toDo	着地時の処理更新
	 */
	protected void updateLandingFly()
	{
		//棒立ちが気になる気がするので、アニメ終わってたら抜けるようにしました
		if( isPlayingAnim(eAnim.FlyDown) == true ){
			return;
		}
		m_nextState = eState.Sleep;
	}

	#endregion
}
