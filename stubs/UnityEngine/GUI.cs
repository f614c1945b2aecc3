// Stand-in for UnityEngine.GUI, GUIStyle, GUIStyleState, GUIUtility, Event and Gizmos (Unity 4 engine, not available here): immediate-mode GUI without drawing; texts are kept for `show`, buttons answer `touch`.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static Matrix4x4 s_matrix = Matrix4x4.identity;
		static List<Vector2> s_groups = new List<Vector2>();   // offsets of the open groups
		static List<string> s_texts = new List<string>();

		public static Matrix4x4 matrix { get { return s_matrix; } set { s_matrix = value; } }

		// ---- engine
		internal static IEnumerable<string> LastTexts { get { return s_texts.ToArray(); } }
		internal static void BeginFrame() { s_texts.Clear(); }
		internal static void ResetState() { s_matrix = Matrix4x4.identity; s_groups.Clear(); }

		internal static Vector2 Offset
		{
			get
			{
				Vector2 o = Vector2.zero;
				foreach (Vector2 g in s_groups) o = o + g;
				return o;
			}
		}

		static void Record(string text)
		{
			if (string.IsNullOrEmpty(text)) return;
			text = text.Replace("\r", "").Replace("\n", "\\n");
			if (!s_texts.Contains(text)) s_texts.Add(text);
		}

		public static void BeginGroup(Rect position) { s_groups.Add(new Vector2(position.x, position.y)); }
		public static void EndGroup() { if (s_groups.Count > 0) s_groups.RemoveAt(s_groups.Count - 1); }

		public static string TextArea(Rect position, string text, GUIStyle style) { Record(text); return text; }

		// True on the frame a touch falls inside the rect (GUI space: y down from the top, through the groups and the matrix).
		public static bool Button(Rect position, string text)
		{
			Record(text);
			if (!Input.PressedThisFrame) return false;
			Vector2 f = Input.FingerPosition;
			Vector3 p = s_matrix.inverse.MultiplyPoint3x4(new Vector3(f.x, Screen.height - f.y, 0f));
			Vector2 o = Offset;
			return position.Contains(new Vector2(p.x - o.x, p.y - o.y));
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector2 o = GUI.Offset;
			Vector3 pivot = new Vector3(pivotPoint.x + o.x, pivotPoint.y + o.y, 0f);
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1f))
				* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	// The GUI pass is a repaint every frame.
	public class Event
	{
		static readonly Event s_current = new Event();
		public static Event current { get { return s_current; } }
		public EventType type { get { return EventType.Repaint; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
