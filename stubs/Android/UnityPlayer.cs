// Stand-in for the Java class com.unity3d.player.UnityPlayer (Unity's Android player, not available here): holds the
// game's activity and carries Java's answers to the C# side.
using UnityEngine;

namespace JavaSide
{
	[JavaClass("com.unity3d.player.UnityPlayer")]
	internal class UnityPlayer
	{
		public static UsakoreActivity currentActivity = new UsakoreActivity();

		// Java -> C#: on the next frame, SendMessage(method, message) to the GameObject of that name.
		public static void UnitySendMessage(string gameObject, string method, string message)
		{
			Host.Post(delegate { GameObject.Find(gameObject).SendMessage(method, message); });
		}
	}
}
