// Stand-in for UnityEngine.Touch (Unity 4 engine, not available here): one finger on the screen, as Input.GetTouch gives it.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}
}
