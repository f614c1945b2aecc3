// Stand-in for UnityEngine.Input and TouchScreenKeyboard (Unity 4 engine, not available here): one finger and keys from the player's commands (touch/drag/release, key, type).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool s_down;                 // a finger is on the screen
		static Vector2 s_pos;               // screen pixels, origin bottom-left
		static TouchPhase s_phase = TouchPhase.Ended;
		static bool s_pressed, s_released;  // on this frame
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

		internal static bool PressedThisFrame { get { return s_pressed; } }
		internal static Vector2 FingerPosition { get { return s_pos; } }

		// `touch x y` (began) or `drag x y` (moved; a drag without a finger down begins one).
		internal static void Finger(bool touch, Vector2 p)
		{
			if (touch || !s_down)
			{
				s_down = true;
				s_pressed = true;
				s_phase = TouchPhase.Began;
			}
			else
			{
				s_phase = TouchPhase.Moved;
			}
			s_pos = p;
		}

		// `release [x y]`: the finger leaves the screen (where it is, or moving to x y in this last frame, as a flick does).
		internal static void Release(bool moved, Vector2 p)
		{
			if (!s_down) return;
			s_down = false;
			s_released = true;
			s_phase = TouchPhase.Ended;
			if (moved) s_pos = p;
		}

		internal static void Key(KeyCode k) { s_keys.Add(k); }

		// After each frame: a finger still down stays put.
		internal static void EndFrame()
		{
			s_pressed = false;
			s_released = false;
			s_keys.Clear();
			if (s_down) s_phase = TouchPhase.Stationary;
		}

		// As in Unity, a touch that ended this frame is still listed (phase Ended) on that frame.
		public static int touchCount { get { return s_down || s_released ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (touchCount == 0 || index != 0) throw new System.ArgumentException("Index out of bounds.");
			return new Touch { position = s_pos, phase = s_phase };
		}

		public static Vector3 mousePosition { get { return new Vector3(s_pos.x, s_pos.y, 0f); } }
		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_released; }

		// "Fire1" is the finger; "Horizontal", "Vertical", "Fire2" stay 0.
		public static float GetAxis(string axisName) { return axisName == "Fire1" && s_down ? 1f : 0f; }

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
	}

	// The on-screen keyboard: the `type` command enters its text and closes it as done.
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard s_open;

		string m_text;
		bool m_done;
		bool m_active = true;

		public static TouchScreenKeyboard Open(string text)
		{
			s_open = new TouchScreenKeyboard { m_text = text ?? "" };
			return s_open;
		}

		public string text { get { return m_text; } set { m_text = value; } }
		public bool done { get { return m_done; } }
		public bool active { get { return m_active; } set { m_active = value; } }

		internal static void Type(string text)
		{
			if (s_open == null) return;
			s_open.m_text = text;
			s_open.m_done = true;
			s_open.m_active = false;
			s_open = null;
		}
	}
}
