/*
 * Runs as a persistent MonoBehaviour that drives the system managers, the active director and a
 * list of tasks each frame, gated by a startup fade and a step machine. Awake loads save data,
 * gathers the managers and starts the load coroutine. That coroutine reads the asset list and, for
 * server data, queues downloads, then moves the step out of LOGINWAIT. Update, LateUpdate and
 * FixedUpdate do nothing for the director until the fade has started and core loading is done.
 * After that the step decides whether only drawing runs, or the director, sound and scene changes
 * too. Scene changes are requested by ChangeScene and carried out in Update once the master fade
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// システム用のタスク.
/// </summary>
public class SystemTask : MonoBehaviour
{
	/// <summary>
	/// ステップ.
	/// </summary>
	private enum EStep
	{
		/// <summary>
		/// LOGINWAIT is the step until the load coroutine finishes; DOWNLOADREADY passes to
		/// DOWNLOAD after one frame; MAIN is the normal running step; ERROR leaves only drawing
		/// active.
		/// </summary>
		LOGINWAIT = 0,
		DOWNLOADREADY,
		DOWNLOAD,
		MAIN		,
		ERROR
	};

	private string m_SceneName;
	private bool m_bActive = true;
	private DrawManager m_DrawManager;
	private SoundManager m_SoundManager;
	private InputManager m_InputManager;
	private SystemIO m_IO;
	private SaveDataManager m_SaveDataManager;
	private CoreGameManager m_CoreGameManager;
	private DirectorBase m_ActiveDirector;
	private List<TaskBase> m_taskList;
	private NowLoading m_Loading = null;
	private bool m_bChangeScene;
	private EStep m_Step;

	/// <summary>
	/// Seconds left before an IO error switches the step to ERROR. At its default of zero the
	/// switch happens on the first frame that reports an error.
	/// </summary>
	private float m_fRetryTime;
	/// <summary>
	/// Only set when server data is used, so with local data it stays 0 and the coroutine goes
	/// straight to DOWNLOAD.
	/// </summary>
	private int m_iNumDownLoadRequest;

	private DrawText m_Fps;
	private float m_fOldTime;
	private int m_iFrameCount;
	private bool m_bFps;

	private static Fade s_m_Fade;

	/// <summary>
	/// タスクを登録する.
	/// </summary>
	/// <param name='t'>
	/// T.
	/// </param>
	private T AddTask<T>(T t) where T : TaskBase
	{
		m_taskList.Add(t);
		return t;
	}

	/// <summary>
	/// タスクの更新.
	/// </summary>
	private void UpdateTask()
	{
        // Mirrors TaskBase.updateChildTask but does not recurse into child tasks. Ended tasks are
        // gathered first and removed after the loop, because removing from m_taskList while
        // enumerating it would throw.
        if (m_taskList.Count == 0)
        {
            return;
        }

        List<TaskBase> removeList = new List<TaskBase>();
        foreach (TaskBase task in m_taskList)
        {
            // A task that ended outside this loop is dropped without one more Update.
            if (task.IsEnd())
            {
                removeList.Add(task);
                continue;
            }
            task.Update();
            if (!task.IsEnd())
            {
                continue;
            }
            removeList.Add(task);
        }

        // 終了したタスクを削除
        foreach (TaskBase p in removeList)
        {
            m_taskList.Remove(p);
        }
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		//破棄されないように設定
		DontDestroyOnLoad(this);

		// Save data is loaded before the managers, because CoreGameManager and the volume setup
		// below both read it.
		m_SaveDataManager = new SaveDataManager("RacAppSD");
		SaveDataManager.ELoadResult loadResult = m_SaveDataManager.Load();	//ロード

		//デバッグの時は結果を出力
		if(Debug.isDebugBuild)
		{
			Debug.Log("Load Result = " + loadResult);
		}

		//マネージャを作成
		m_DrawManager		= SystemManager.GetDrawManager();
		m_SoundManager		= SystemManager.GetSoundManager();
		m_InputManager		= SystemManager.GetInputManager();
		m_IO				= SystemManager.GetIO();
		m_CoreGameManager	= new CoreGameManager(m_SaveDataManager.GetSaveData());
		m_CoreGameManager.Awake();

		//SEとBGMの音量を更新
		{
			// Stored volumes are bytes 0–255 mapped to 0–1, e.g. 128 / 255 ≈ 0.502.
			float bgm = m_SaveDataManager.GetSaveData().BGMVolume / 255.0f;
			float se = m_SaveDataManager.GetSaveData().SEVolume / 255.0f;
			m_SoundManager.SetBGMVolume( bgm );
			m_SoundManager.SetSEVolume( se );
		}

		m_ActiveDirector = null;

		m_bChangeScene = false;

		m_Step = EStep.LOGINWAIT;

		m_Loading = new NowLoading();
		s_m_Fade = new Fade();

		SystemManager.SetSystemMessage( SystemManager.GetMessageManager().GetSystemData() );
		m_SceneName = SceneName.kInit;

		m_taskList = new List<TaskBase>();

		// The coroutine is the only code shown that moves m_Step out of LOGINWAIT.
		StartCoroutine(load());
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start()
	{
		// Fade and loading display are created in Start, after Awake has built them and the draw
		// manager has been fetched.
		s_m_Fade.Create();
		m_Loading.Create();

		m_SoundManager.LoadSystemSE();

		if (Debug.isDebugBuild)
		{
			m_Fps = new DrawText();
			m_Fps.SetDepth(2);
            // The FPS text sits 64 pixels above the bottom edge of the screen height in
            // UserDefine.
            m_Fps.SetRect(new Rect(10, UserDefine.kScreenHeight-64, 160, 32));
			m_Fps.SetColor(new Color(1F, 0F, 0F));
			m_Fps.SetString("FPS: ");
			m_Fps.SetScale(2f);
			m_DrawManager.Add(m_Fps, EDrawOt.DEBUG);

			m_fOldTime = Time.realtimeSinceStartup;
			m_iFrameCount = 0;
			m_bFps = true;
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
        // Until the fade reports it has started, only the fade is advanced. On the frame it
        // starts, an instant black master fade-out is issued so the first scene begins from black.
        if( !s_m_Fade.IsFadeStart() ) {
			s_m_Fade.Update();
            if(s_m_Fade.IsFadeStart()) {
                SystemManager.FadeOutColor(EFadeType.MASTER, 0.0f, new Color(0.0f, 0.0f, 0.0f));
            }
            return;
        }

		if(m_IO.IsError() == true && m_Step != EStep.ERROR)
		{
			if(m_fRetryTime > 0)
			{
				m_fRetryTime -= Time.deltaTime;
			}

			if(m_fRetryTime <= 0)
			{
				m_Step = EStep.ERROR;
			}
		}

		// Core, input, fade and loading display update every frame, even before loading ends and
		// in the ERROR step.
		m_CoreGameManager.Update();

		//入力管理の更新
		m_InputManager.Update();
		//フェードの更新
		s_m_Fade.Update();
		//ロード画面の更新
		m_Loading.Update();

		// ゲーム側の最初の UpdateWeb 終わるまで待つ
		if( !m_CoreGameManager.IsLoadFinish() ) {
			// Tasks, sound, director and drawing wait until the core manager's first load is
			// finished.
			return;
		}

		// タスクの更新
		UpdateTask();

		switch(m_Step)
		{
			case EStep.LOGINWAIT:
			{
				// The director is not updated while waiting for login, but LateUpdate still
				// updates it in this step.
				return;
			}

			case EStep.DOWNLOADREADY:
			{
				m_Step = EStep.DOWNLOAD;

				break;
			}

			case EStep.DOWNLOAD:
			{
				// While downloads are still queued, the director and drawing keep running but
				// sound and scene changes are skipped.
				if(SystemManager.GetIO().DownLoadRequestExist())
				{//まだダウンロード要求がある
					if(m_ActiveDirector)
					{
						m_ActiveDirector.Update();
					}

					m_DrawManager.Update();
					return;
				}

				m_Step = EStep.MAIN;

				break;
			}

			case EStep.ERROR:
			{
				m_DrawManager.Update();
				return;
			}
		}

		// サウンドの更新
		m_SoundManager.Update();

		// The scene change is done only once the master fade has ended. The draw list is cleared
		// and the debug FPS text is added back, so it survives into the next scene.
		if(m_bChangeScene)
		{//シーンチェンジ
			if(!SystemManager.IsFade(EFadeType.MASTER))
			{//フェードアウトが終わったら
				m_DrawManager.Clear();

				if(Debug.isDebugBuild)
				{
					m_DrawManager.Add(m_Fps, EDrawOt.DEBUG);
				}

				Destroy(m_ActiveDirector);

				m_ActiveDirector = null;
				m_bChangeScene = false;
				// m_ActiveDirector stays null until the new scene calls SetActiveDirector.
				Application.LoadLevel(m_SceneName);
			}
		}
		else
		{
			if(m_ActiveDirector)
			{
				m_ActiveDirector.Update();
			}
		}

		m_DrawManager.Update();
	}

	/// <summary>
	/// Updates after update.
	/// </summary>
	public void LateUpdate()
	{
		m_CoreGameManager.LateUpdate();

		// Core LateUpdate runs even before the fade starts; everything below waits for it.
		if( !s_m_Fade.IsFadeStart() ) {
			return;
		}

		//FPSの表示
		if(Debug.isDebugBuild)
		{
			if(m_bFps)
			{
				m_iFrameCount++;
				// Frames are counted over at least one second of real time, e.g. 58 frames in 1.01
				// s shows "FPS: 58" and restarts the count.
				if(Time.realtimeSinceStartup - m_fOldTime >= 1)
				{
					m_Fps.SetString("FPS: " + m_iFrameCount.ToString("D"));
					m_fOldTime = Time.realtimeSinceStartup;
					m_iFrameCount = 0;
				}
			}
		}

		// ロード表示の更新
		m_Loading.LateUpdate();

		switch(m_Step)
		{
			case EStep.LOGINWAIT:
			case EStep.DOWNLOAD:
			{
				//ディレクターの更新
				if(m_ActiveDirector)
				{
					m_ActiveDirector.LateUpdate();
				}
				m_DrawManager.LateUpdate();
				break;
			}

			case EStep.ERROR:
			{
				m_DrawManager.LateUpdate();
				break;
			}

			// DOWNLOADREADY and MAIN land here. The director is skipped once a scene change is
			// pending, and sound gets its LateUpdate only in these steps.
			default:
			{
				if(m_ActiveDirector && !m_bChangeScene)
				{
					m_ActiveDirector.LateUpdate();
				}
				m_DrawManager.LateUpdate();
				m_SoundManager.LateUpdate();
				break;
			}
		}
	}

	public void FixedUpdate()
	{
		if( !s_m_Fade.IsFadeStart() ) {
			return;
		}

		if(m_Step == EStep.ERROR)
		{
			return;
		}

		if(m_ActiveDirector && !m_bChangeScene)
		{
			m_ActiveDirector.FixedUpdate();
		}
	}

	/// <summary>
	/// Raises the GU event.
	/// </summary>
	public void OnGUI()
	{
		m_DrawManager.Draw();
	}

	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	public void OnApplicationPause()
	{
		// Each call toggles m_bActive. The first call pauses the director and saves, the next
		// resumes it. With no director set the flag does not change.
		if(m_ActiveDirector)
		{
			//アクティブの有無を更新
			if(m_bActive == true)
			{
				m_ActiveDirector.PauseStart();
				m_bActive = false;

				//セーブ
				Save();
			}
			else
			{
				m_ActiveDirector.PauseEnd();
				m_bActive = true;
			}
		}
	}

	/// <summary>
	/// Changes the scene.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="fFadeOutTime">F fade out time.</param>
	/// <param name="bNonStopBGM">If set to <c>true</c> b non stop BGM.</param>
	public void ChangeScene(string name, float fFadeOutTime = 0.0f, bool bNonStopBGM = false)
	{
		// A director must already be set, because its enabled flag is written here; Update does
		// the actual load after the fade.
		m_SceneName = name;
		m_ActiveDirector.enabled = false;
		m_bChangeScene = true;

		if(!bNonStopBGM)
		{
			// fFadeOutTime is the BGM fade-out length; the screen fade is started separately by
			// the caller.
			m_SoundManager.StopBGM(fFadeOutTime);
		}
	}

	/// <summary>
	/// Sets the director of the active.
	/// ディレクターを設定する
	/// </summary>
	/// <param name="director">Director.</param>
	public void SetActiveDirector(DirectorBase director)
	{
		m_ActiveDirector = director;
	}

	/// <summary>
	/// シーンロード処理終了.
	/// </summary>
	public void SceneLoadEnd()
	{
	}

	/// <summary>
	/// コアゲームマネージャーを取得する.
	/// </summary>
	/// <returns>The core game manager.</returns>
	public CoreGameManager GetCoreGameManager()
	{
		return m_CoreGameManager;
	}

	/// <summary>
	/// フェードイン開始.
	/// </summary>
	/// <param name="fadeType">フェードの種類.</param>
	/// <param name="fTime">かかる秒数.</param>
	public void FadeIn( EFadeType fadeType, float fTime ) {
		s_m_Fade.FadeIn( fadeType , fTime );
	}

	/// <summary>
	/// フェードアウト開始.
	/// </summary>
	/// <param name="fadeType">フェードの種類.</param>
	/// <param name="fTime">かかる秒数.</param>
	/// <param name="color">かかる色.</param>
	public void FadeOut( EFadeType fadeType , float fTime , Color color ) {
		s_m_Fade.FadeOut( fadeType , fTime , color );
	}

	/// <summary>
	/// フェードアウト開始.
	/// </summary>
	/// <param name="fadeType">フェードの種類.</param>
	/// <param name="fTime">かかる秒数.</param>
    /// <param name="alphaMax">最大アルファ値.</param>
	public void FadeOut( EFadeType fadeType , float fTime, float alphaMax) {
		s_m_Fade.FadeOut( fadeType , fTime , alphaMax );
	}

	/// <summary>
	/// フェードアウト開始.
	/// </summary>
	/// <param name="fadeType">フェードの種類.</param>
	/// <param name="fTime">かかる秒数.</param>
	public void FadeOut( EFadeType fadeType , float fTime ) {
		s_m_Fade.FadeOut( fadeType , fTime );
	}

	/// <summary>
	/// フェード中か問い合わせ.
	/// </summary>
	/// <returns></returns>
	public bool IsFade( EFadeType fadeType ) {
		return s_m_Fade.IsFade( fadeType );
	}

	/// <summary>
	/// ロード表示開始
	/// </summary>
	public void NowLoadingDrawReq( bool bFade ) {
		m_Loading.DrawReq();
	}

	/// <summary>
	/// ロード表示終了
	/// </summary>
	public void NowLoadingDrawReqEnd() {
		m_Loading.DrawReqEnd();
	}

	/// <summary>
	/// ロード表示中か問い合わせ
	/// </summary>
	/// <returns>The lodingdraw now.</returns>
	public bool IsNowLoadingDraw() {
		return m_Loading.IsDrawNow();
	}

	/// <summary>
	/// セーブ.
	/// </summary>
	public void Save()
	{
		//音量を設定
		{
			//BGM
			byte byVolume = (byte)(m_SoundManager.GetBGMVolume() * 255.0f);
			// The cast truncates, e.g. volume 0.5 gives 127.5 and stores 127.
			m_SaveDataManager.GetSaveData().BGMVolume = byVolume;

			//SE
			byVolume = (byte)(m_SoundManager.GetSEVolume() * 255.0f);
			m_SaveDataManager.GetSaveData().SEVolume = byVolume;
		}

		m_SaveDataManager.Save();
	}

	public void SaveDelete()
	{
		m_SaveDataManager.SaveDataDelete();
		// Reloading after deletion refills the save data object that CoreGameManager was built
		// with.
		m_SaveDataManager.Load();
	}

	/// <summary>
	/// ロードスレッド
	/// </summary>
	private System.Collections.IEnumerator load()
	{
		string assetList;

		if(!SystemManager.IsLoadServerData())
		{
		  // Local data comes from a bundled TextAsset; server data is downloaded, yielding each
		  // frame until the request is done.
		  TextAsset asset = SystemIO.ResourceLoad(ResourcePath.GetAssetListPath()) as TextAsset;
		  assetList = asset.text;
		}
		else
		{
			WWW www = SystemIO.DownloadObj(ResourcePath.GetAssetListPath());
			while(!www.isDone)
			{
			  yield return www;
			}
			assetList = www.text;
		}

		// パス情報の取得
		ResourcePath.SetResourcePath(assetList);

		if(SystemManager.IsLoadServerData())
		{
			// タイムスタンプ情報を取得
			{
				WWW www = SystemIO.DownloadObj(ResourceMessagePath.GetTimeStampListPath());
				while(!www.isDone)
				{
				  yield return www;
				}

				SystemManager.GetMessageManager().SetTimeStampList(www.text);

				www = SystemIO.DownloadObj(ResourcePath.GetSplitListPath());
				while(!www.isDone)
				{
					yield return www;
				}

				// The split list is applied only when its download had no error; the timestamp
				// list above is used either way.
				if(www.error == null)
				{// 成功
					ResourcePath.SetSplitList(www.text);
				}
			}
		}

		// ダウンロード予約
		if(SystemManager.IsLoadServerData())
		{
			SystemManager.GetMessageManager().RequestDownLoad();

			m_iNumDownLoadRequest = SystemManager.GetIO().GetNumDownLoadRequest();
		}

		// With downloads queued, the step goes through DOWNLOADREADY, which lasts one frame before
		// DOWNLOAD.
		if(m_iNumDownLoadRequest > 0)
		{
			m_Step = EStep.DOWNLOADREADY;
		}
		else
		{
			m_Step = EStep.DOWNLOAD;
		}
		yield return null;
	}

	private void garbageCollection()
	{
		System.GC.Collect();
	}
}
