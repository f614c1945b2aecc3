/*
 * Base MonoBehaviour for a scene director, driving the scene in Update through a fixed sequence of
 * steps. The steps are: load data, wait for IO, create objects, initialize, wait for the loading
 * HUD and the opening fade, then run. Derived classes override the lowercase virtual hooks (awake,
 * load, loadWait, createObj, start, update and so on), which are called at the matching step. Work
 * queued with addDelegate, including queued Instantiate calls, runs in a coroutine that spreads it
 * over frames, and CREATE_OBJ_WAIT holds until that queue is drained. TaskBase objects added with
 * AddTask are updated, late-updated, fixed-updated and paused along with the director once loading
 * is far enough along.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DirectorBase : MonoBehaviour
{
    protected delegate void Func();

    protected DrawManager			m_DrawManager;
    protected InputManager			m_InputManager;
    protected SoundManager			m_SoundManager;
    protected CoreGameManager		m_CoreGameManager;

    protected ObjCamera             m_Camera;
    protected ObjLight              m_Light;

    protected bool                  m_EnableCamera = true;

    /// <summary>
    /// Queue of creation work that coroutine() runs and then clears; CREATE_OBJ_WAIT keeps waiting
    /// while it is not empty.
    /// </summary>
    private List<Func>        m_delegateList;
    /// <summary>
    /// Objects waiting for Instantiate and their finished clones, kept in FIFO order so
    /// popFrontObject returns clones in the order addObjectInstantiate queued them.
    /// </summary>
    private List<UnityEngine.Object>       m_QueueObjectList;
    private List<UnityEngine.Object>       m_ObjectList;

    // --------------------------------
    private enum EMode : int
    {
        NETWORK,
        LOAD,           // データロード開始
        LOAD_WAIT,      // ロード完了待ち
        CREATE_OBJ_WAIT,// 生成プログレス
        INIT,           // 初期化
        HUD_LOADING_WAIT,// ロード中HUD表示完了待ち
        FADEWAIT,       // 初期フェード完了待ち
        MOVE,           // 動作中
    }
    /// <summary>
    /// Steps are compared with &gt;= in LateUpdate, FixedUpdate and the pause methods, so the enum
    /// declaration order is the order of progress.
    /// </summary>
    private EMode       m_Step;
    private EMode       m_NextStep;


    protected bool          m_bLoadingFade = true;      // ロード中の暗転するかどうか
    private bool            m_bInitFadeIn;              // 最初にフェードインするかどうか

    private List<TaskBase>  m_taskList;
    protected T AddTask<T>(T t) where T : TaskBase
    {
        m_taskList.Add(t);
        return t;
    }

    protected int GetTaskNum()
    {
        return m_taskList.Count;
    }

    //　NetWork管理
    private uint      m_iNetState = 0;                        // 通信の状態
    private uint      m_iNetSaveState = 0;                    // 通信の状態
    private uint      m_iNetResultState = 0;

    //	--------------------------------
    public void Awake()
    {
        SystemManager.SetActiveDirector( this );
        this.m_DrawManager		= SystemManager.GetDrawManager();
        this.m_InputManager		= SystemManager.GetInputManager();
        this.m_SoundManager		= SystemManager.GetSoundManager();
        this.m_CoreGameManager	= SystemManager.GetCoreGameManager();
        this.m_delegateList = new List<Func>();
        this.m_QueueObjectList = new List<UnityEngine.Object>();
        this.m_ObjectList = new List<UnityEngine.Object>();
        this.m_taskList = new List<TaskBase>();

        // Starts at LOAD; FADEWAIT later jumps to m_NextStep, which is MOVE.
        m_Step = EMode.LOAD;
        m_NextStep = EMode.MOVE;
        m_bInitFadeIn = true;
        // awake() runs before the camera is made, so a derived class can clear m_EnableCamera
        // there; with no camera, an AudioListener is put on this object instead.
        this.awake();
        if (m_EnableCamera)
        {
            m_Camera = ObjCamera.Create();
            m_Camera.SetAudioListener();
            SystemManager.SetActiveCamera(m_Camera);
        }
        else
        {
            gameObject.AddComponent<AudioListener>();
        }
        SystemManager.NowLoadingDrawReq(); //! ありとあらゆるControllerがロードするので最後に!!

    }

    //	--------------------------------
    public void Start()
    {
        // Disabling the component stops Unity from calling Update, LateUpdate and FixedUpdate, but
        // not the coroutine just started, so the steps stay at LOAD until the component is enabled
        // again.
        this.StartCoroutine( this.coroutine() );

        // まだロード中なのでストップ
        this.enabled = false;
    }

    //	----------------------------------------------------------------
    public void Update()
    {
        // A derived pushAndroidBackButton that returns true uses up the frame, and no step runs at
        // all.
        if ( m_InputManager.IsTrigger( EInputCode.ANDROID_BACK ) && pushAndroidBackButton() ) {
            return;
        }

        switch (this.m_Step) {
        case EMode.NETWORK:
            break;
        case EMode.LOAD:
            // Garbage is collected on every frame spent in LOAD and LOAD_WAIT, before the scene's
            // objects exist.
            System.GC.Collect();
			this.load();
            this.m_Step = EMode.LOAD_WAIT;
            break;

        case EMode.LOAD_WAIT:
            System.GC.Collect();
            // loadWait returns true while loading is still going on; createObj runs once, on the
            // first frame it returns false.
            if (this.loadWait() == true) {
                break;
            }
            createObj();

            this.m_Step = EMode.CREATE_OBJ_WAIT;
            break;

        case EMode.CREATE_OBJ_WAIT:
            if(this.m_delegateList.Count> 0) {
                break;
            }
            this.m_Step = EMode.INIT;
            break;
        case EMode.INIT:
            this.start();
            // Ends the loading HUD request made in Awake; the next step waits until SystemManager
            // no longer reports it as drawing.
            SystemManager.NowLoadingDrawReqEnd();
            this.m_Step = EMode.HUD_LOADING_WAIT;
            break;
        case EMode.HUD_LOADING_WAIT:
            if ( SystemManager.IsNowLoadingDraw() ) {
                break;
            }
            // m_bInitFadeIn is set true in Awake and can be cleared with setInitFadeIn, which
            // skips FADEWAIT and enters MOVE straight away.
            if (this.m_bInitFadeIn) {
                this.m_Step = EMode.FADEWAIT;
            } else {
                this.m_Step = EMode.MOVE;
            }
            this.m_bInitFadeIn = false;
            break;
        case EMode.FADEWAIT:
            if ( SystemManager.IsFade( EFadeType.MASTER ) ) {
                break;
            }
            this.m_Step = this.m_NextStep;
            break;
        case EMode.MOVE:
        default :
            {
                this.update();                              // 派生クラス定義

                // DirectorBaseに登録されたTaskの更新
                if(m_taskList.Count != 0)
                {
                    // Finished tasks are collected and removed after the loop, because removing
                    // from m_taskList inside foreach would throw; a task is dropped whether it had
                    // already ended or ended during this Update.
                    List<TaskBase> endList = new List<TaskBase>();
                    foreach(var task in m_taskList)
                    {
                        if (task.IsEnd())
                        {
                            endList.Add(task);
                            continue;
                        }

                        task.Update();
                        if (task.IsEnd())
                        {
                            endList.Add(task);
                            continue;
                        }
                    }

                    // 削除は後処理
                    foreach(var endTask in endList) {
                        m_taskList.Remove(endTask);                        
                    }
                }

                // Runs after update() and after every task has had its Update.
                this.updateFinish();
            }
            break;

        }
    }

    //	----------------------------------------------------------------
    public void LateUpdate()
    {
        // Late and fixed updates start at HUD_LOADING_WAIT, so tasks can get LateUpdate and
        // FixedUpdate for some frames before their first Update, which happens only in MOVE.
        if (this.m_Step>=EMode.HUD_LOADING_WAIT) {
            this.lateUpdate();         // 派生クラス定義

            // DirectorBaseに登録されたTaskの更新
            if(m_taskList.Count != 0)
            {
                foreach(var task in m_taskList)
                {
                    task.LateUpdate();
                }
            }
        }
    }

    //	----------------------------------------------------------------
    public void FixedUpdate()
    {
        if (this.m_Step>=EMode.HUD_LOADING_WAIT) {
			this.fixedUpdate();         // 派生クラス定義

            // DirectorBaseに登録されたTaskの更新
            if(m_taskList.Count != 0)
            {
                foreach(var task in m_taskList)
                {
                    task.FixedUpdate();
                }
            }
        }
    }
    
    //	----------------------------------------------------------------
    public void OnDestroy()
    {
        this.onDestroy();
    }

    //	----------------------------------------------------------------
    public void OnApplicationPause()
    {
    }
    public void PauseStart()
    {
        // pauseStart is called at every step, but tasks are paused only once the director has
        // reached HUD_LOADING_WAIT.
        this.pauseStart();
        if(this.m_Step>=EMode.HUD_LOADING_WAIT) {
            // DirectorBaseに登録されたTaskの更新
            if(m_taskList.Count != 0)
            {
                foreach(var task in m_taskList)
                {
                    task.Pause(true);
                }
            }
        }
    }
    public void PauseEnd()
    {
        this.pauseEnd();
        if(this.m_Step>=EMode.HUD_LOADING_WAIT) {
            // DirectorBaseに登録されたTaskの更新
            if(m_taskList.Count != 0)
            {
                foreach(var task in m_taskList)
                {
                    task.Pause(false);
                }
            }
        }
    }

    //	----------------------------------------------------------------
    // 基本「Awake相当処理」
    protected virtual void awake()
    {
    }

    //	--------------------------------
    protected virtual void load()
    {
    }

    //	--------------------------------
    protected virtual bool loadWait()
    {
		// Default check: true while SystemManager's IO still has requests or Unity is loading a
		// level; an override replaces this check.
		return SystemManager.GetIO().RequestExist() || Application.isLoadingLevel;
    }

    //	--------------------------------
    protected virtual void createObj()
    {
    }
    
    //	--------------------------------
    protected virtual void start()
    {
    }

    //	--------------------------------
    protected virtual void update()
    {
    }

    //	--------------------------------
    protected virtual void updateFinish()
    {
    }

    //	--------------------------------
    protected virtual void fixedUpdate()
    {
    }
    
    //	--------------------------------
    protected virtual void lateUpdate()
    {
    }
    
    //	--------------------------------
    protected virtual void onDestroy()
    {
    }
    
    //	--------------------------------
    protected virtual void pauseStart()
    {
    }
    protected virtual void pauseEnd()
    {
    }


    protected virtual bool pushAndroidBackButton()
    {
        return false;
    }

    //	----------------------------------------------------------------
    protected void enableLight()
    {
        m_Light = ObjLight.Create();
    }

    //	----------------------------------------------------------------
    protected void addDelegate(Func obj)
    {
        m_delegateList.Add(obj);
    }

    protected int addObjectInstantiate(UnityEngine.Object obj)
    {
        m_QueueObjectList.Add(obj);
        // Each queued object adds one objectInstantiate call, so N calls mean N Instantiates in
        // the coroutine; the return value is the queue length after adding, e.g. 3 on the third
        // call before any clone has been made.
        addDelegate(objectInstantiate);
        return m_QueueObjectList.Count;
    }

    protected UnityEngine.Object popFrontObject()
    {
        // Throws ArgumentOutOfRangeException if no clone is waiting, so call it only after the
        // coroutine has made the clone, as it has once CREATE_OBJ_WAIT is passed.
        UnityEngine.Object obj = m_ObjectList[0];
        m_ObjectList.Remove(obj);
        return obj;
    }

    //	--------------------------------
    protected void setInitFadeIn(bool bFlag)
    {
        m_bInitFadeIn = bFlag;
    }
    

    //	----------------------------------------------------------------
    // 間引きフレーム処理
    private System.Collections.Generic.IEnumerator<WaitForSeconds> coroutine()
    {
        // 一区切り待機時間
        float fFrameTime = 1.0f/Application.targetFrameRate;
        // Example at targetFrameRate 30: fFrameTime is about 0.0333 s, so delegates run until
        // about 0.0133 s of real time has passed, then the coroutine yields a frame and starts a
        // new slice.
        float fWaitTime = fFrameTime*0.4f;

        while(true) {
            float fTime = Time.realtimeSinceStartup;
            // Delegates run in the order they were added; the list is cleared only after the whole
            // pass, so CREATE_OBJ_WAIT sees it as non-empty until every delegate has run.
            foreach(Func func in m_delegateList) {
                func();
                if(Time.realtimeSinceStartup >= (fTime+fWaitTime)) {
	                yield return new WaitForSeconds( 0 );
	                fTime = Time.realtimeSinceStartup;
                }
            }
            m_delegateList.Clear();
            // After a pass it sleeps for two frame times (about 0.0667 s at 30 fps) before looking
            // for newly added delegates.
            yield return new WaitForSeconds( fFrameTime*2 );                  // 次のDelegateを動かすためのターン送り
        }
    }
    private void objectInstantiate()
    {
        // Takes the oldest queued object; Remove drops the first matching entry, which is that
        // same entry at index 0.
        UnityEngine.Object obj = m_QueueObjectList[0];
        m_ObjectList.Add(UnityEngine.Object.Instantiate(obj));
        m_QueueObjectList.Remove(obj);
    }
}
