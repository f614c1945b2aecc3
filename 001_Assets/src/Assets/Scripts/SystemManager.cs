/*
 * Serves as a static hub that owns the game's single managers and forwards fade, scene,
 * loading-screen, save and message calls to them. Everything is created in the static constructor
 * on first use of any member, including the IO, System and AdManager GameObjects, so that first
 * use must happen where creating GameObjects is allowed. The current scene name is kept so
 * RefoldingScene can reload it, and every scene change also releases the IO loader's non-resident
 * resources.
 */
using UnityEngine;

public static class SystemManager
{
	private	const string		s_m_ResourcePath = "Assets/Resources";
	
	private static DrawManager		s_m_DrawManager;
	private static InputManager		s_m_InputManager;
	private static SoundManager		s_m_SoundManager;
	private static SystemTask		s_m_SystemTask;
	private	static SystemIO			s_m_IO;
	private	static IAdManager		s_m_AdManager;
	private static ObjCamera		s_m_Camera;
	private static MessageManager	s_m_MessageManager;

	private static Message			s_m_SystemMessage;

	private static int 				s_m_iTutorialVal;

	private	static string			s_m_szExecSceneName;
	
	private static readonly UnityEngine.Matrix4x4 s_m_ScreenMatrix;

	private static readonly ELanguage s_m_Language;

	/// <summary>
	/// Only a Japanese system language selects Japanese; any other language falls back to English.
	/// </summary>
	static SystemManager()
	{
		s_m_szExecSceneName = string.Empty;
		
		if( UnityEngine.Debug.isDebugBuild )
		{
			UnityEngine.Debug.Log( "SetLanguage = " + UnityEngine.Application.systemLanguage.ToString() );
		}
		
		if( "Japanese" == UnityEngine.Application.systemLanguage.ToString() )
		{
			s_m_Language = ELanguage.JAPANESE;
		}
		else
		{
			s_m_Language = ELanguage.ENGLISH;
		}
		
		
		s_m_szExecSceneName = SceneName.kTitle;
		
		// The scale is computed once from the screen size at first use of the class and is
		// readonly, so later resolution changes do not update it.
		s_m_ScreenMatrix = Matrix4x4.Scale( new Vector3( Common.Utility.GetBaseScreenWidthRate ( UnityEngine.Screen.width ),
		                                                 Common.Utility.GetBaseScreenHeightRate( UnityEngine.Screen.height ),
		                                                 1.0f ) );

		s_m_DrawManager		 =	new DrawManager();
		s_m_InputManager	 =	new InputManager();
		s_m_SoundManager	 =	new SoundManager();
		s_m_MessageManager	 =	new MessageManager();

		GameObject objSystem = new GameObject( "IO" );
		s_m_IO = objSystem.AddComponent<SystemIO>();
		objSystem = new GameObject( "System" );
		s_m_SystemTask = objSystem.AddComponent<SystemTask>();
		objSystem = new GameObject( "AdManager" );
		s_m_AdManager = objSystem.AddComponent<AdManager>();
	}
	
	public static DrawManager GetDrawManager()
	{
		return s_m_DrawManager;
	}
	
	public static InputManager GetInputManager()
	{
		return s_m_InputManager;
	}
	
	public static SoundManager GetSoundManager()
	{
		return s_m_SoundManager;
	}
	
	public static MessageManager GetMessageManager()
	{
		return s_m_MessageManager;
	}
	
	public static SystemIO GetIO()
	{
		return s_m_IO;
	}
	
	public static CoreGameManager GetCoreGameManager()
	{
		return s_m_SystemTask.GetCoreGameManager();
	}
	
	public static IAdManager GetAdManager()
	{
		return s_m_AdManager;
	}
	
	public static void FadeIn(EFadeType fadeType, float fTime)
	{
		s_m_SystemTask.FadeIn(fadeType, fTime);
	}
	
	public static void FadeIn(EFadeType fadeType)
	{
		FadeIn(fadeType, UserDefine.kDefaultFadeTime);
	}
	
	public static void FadeOutColor(EFadeType fadeType, float fTime, Color color)
	{
		s_m_SystemTask.FadeOut(fadeType, fTime, color);
	}
	
	public static void FadeOutColor(EFadeType fadeType, Color color)
	{
		FadeOutColor(fadeType, UserDefine.kDefaultFadeTime, color);
	}
	
	public static void FadeOutAlpha(EFadeType fadeType, float fTime, float alphaMax)
	{
		s_m_SystemTask.FadeOut(fadeType, fTime, alphaMax);
	}
	
	public static void FadeOutAlpha(EFadeType fadeType, float alphaMax)
	{
		FadeOutAlpha(fadeType, UserDefine.kDefaultFadeTime, alphaMax);
	}

	public static void FadeOut( EFadeType fadeType, float fTime )
	{
		s_m_SystemTask.FadeOut( fadeType, fTime );
	}
	
	public static void FadeOut(EFadeType fadeType)
	{
		FadeOut(fadeType, UserDefine.kDefaultFadeTime);
	}
	
	public static bool IsFade(EFadeType fadeType)
	{
		return s_m_SystemTask.IsFade(fadeType);
	}
	
	public static void ChangeScene(string name)
	{
		ChangeScene(name, true);
	}
	
	/// <summary>
	/// The name is recorded before the change so RefoldingScene can return to it. Release then
	/// frees non-resident loads from the previous scene.
	/// </summary>
	public static void ChangeScene(string name, bool bNonStopBGM)
	{
		s_m_szExecSceneName = name;
		s_m_SystemTask.ChangeScene( name, 1.0f, bNonStopBGM );
		s_m_IO.Release();
	}
	
	/// <summary>
	/// Reloads the last scene requested, keeping the BGM playing except when the target is the
	/// title or no scene was recorded. An empty or null name falls back to the title.
	/// </summary>
	public static void RefoldingScene()
	{
		bool		bNonStopBGM = true;
		 
		if ( s_m_szExecSceneName == null || s_m_szExecSceneName.Equals( string.Empty ) )
		{
			s_m_szExecSceneName	=	SceneName.kTitle;
			bNonStopBGM 		= 	false;
		}
		else if ( s_m_szExecSceneName.Equals( SceneName.kTitle ) )
		{
			bNonStopBGM = false;
		}
		
		s_m_SystemTask.ChangeScene( s_m_szExecSceneName, 1.0f, bNonStopBGM );
		s_m_IO.Release();
	}

	public static void ForceTitleScene()
	{
		s_m_szExecSceneName	=	SceneName.kTitle;
		RefoldingScene();
	}

	public static void NowLoadingDrawReq()
	{
		NowLoadingDrawReq(true);
	}
	public static void NowLoadingDrawReq( bool bFade )
	{
		s_m_SystemTask.NowLoadingDrawReq( bFade );
	}

	public static void NowLoadingDrawReqEnd()
	{
		s_m_SystemTask.NowLoadingDrawReqEnd();
	}
		
	public static bool IsNowLoadingDraw()
	{
		return s_m_SystemTask.IsNowLoadingDraw();
	}
	
	/// <summary>
	/// The active camera is reset with each new director, so SetActiveCamera has to be called after
	/// this.
	/// </summary>
	public static void SetActiveDirector( DirectorBase director )
	{
		s_m_SystemTask.SetActiveDirector( director );

		s_m_Camera = null;
	}
	
	public static void SetActiveCamera( ObjCamera camera )
	{
		s_m_Camera = camera;
	}
	
	public static ObjCamera GetActiveCamera()
	{
		return s_m_Camera;
	}

	public static void GameDataSave()
	{
		s_m_SystemTask.Save();
	}

	/// <summary>
	/// Deleting save data only works in debug builds; release builds just log a message.
	/// </summary>
	public static void SaveDataDelete()
	{
		if ( UnityEngine.Debug.isDebugBuild )
		{
			s_m_SystemTask.SaveDelete();
			UnityEngine.Debug.Log( "Save Delete !! " );
		}
		else
		{
			UnityEngine.Debug.Log( "Can't Save Delete !! " );
		}
	}

	public static ELanguage GetLanguage()
	{
		return s_m_Language;
	}

	public static void SetSystemMessage( Message systemMessage )
	{
		s_m_SystemMessage = systemMessage;
	}
	public static Message GetSystemMessage()
	{
		return s_m_SystemMessage;
	}

	/// <summary>
	/// Returns an empty string until SetSystemMessage has supplied a message table.
	/// </summary>
	public static string GetSystemMessageNo( int iMsgNo )
	{
		if ( s_m_SystemMessage == null )
		{
			return string.Empty;
		}

		return s_m_SystemMessage.GetString( iMsgNo );
	}
	
	public static string GetValidString( string szStr )
	{
		if ( s_m_MessageManager == null )
		{
			return string.Empty;
		}

		return s_m_MessageManager.GetValidString( szStr );
	}

	public static void AddTutorialValue()
	{
		s_m_iTutorialVal = s_m_iTutorialVal + 1;
	}

	public static int GetTutorialValue()
	{
		return s_m_iTutorialVal;
	}

	/// <summary>
	/// Always false; no caller in this class can change it.
	/// </summary>
	public static bool IsLoadServerData()
	{
		return false;
	}
	/// <summary>
	/// Centre of the base resolution, not the device screen; for example, a base of 960 by 640
	/// gives (480, 320).
	/// </summary>
	public static UnityEngine.Vector2 GetBaseScreenCenter()
	{
		return new Vector2( UserDefine.kScreenWidth * 0.5f, UserDefine.kScreenHeight * 0.5f );
	}

	public static UnityEngine.Matrix4x4 GetScreenRateMatrix()
	{
		return s_m_ScreenMatrix;
	}
	public static string GetResourcePath()
	{
		return s_m_ResourcePath;
	}
}
