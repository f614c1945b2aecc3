// Stand-in for the plain UnityEngine enums (Unity 4 engine, not available here): the members the game and the engine stand-in name, with Unity's values.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Linear = 1 }

	public enum CameraClearFlags { Depth = 3 }

	public enum EventType { Repaint = 7 }

	public enum KeyCode { Escape = 27, D = 100 }

	public enum LightType { }

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	public enum RuntimePlatform { Android = 11 }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public enum UserAuthorization { WebCam = 1 }

	public enum WrapMode { Default = 0, Loop = 2 }

	public enum SystemLanguage { English = 10, Japanese = 22 }
}
