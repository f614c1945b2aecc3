// Stand-in for the Unity 4 player (not available here): the game's start registers its scenes and runs the player's commands (README.md "The player's commands").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		// What a scene holds: one root object named after the scene with these components.
		public static void RegisterScene(string scene, params Type[] components) { Engine.RegisterScene(scene, components); }

		// Java-side answers and the like: run at the start of the next frame.
		public static void Post(Action action) { Engine.Post(action); }

		// The game's data folder (Resources.Load reads it).
		public static string DataFolder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// Loads the first scene, then runs one command a line until `quit`, the end of input or Application.Quit.
		public static int Run(string firstScene, TextReader commands)
		{
			PlayerPrefs.Load();
			try
			{
				try { Engine.LoadScene(firstScene, false); }
				catch (Exception e) { Engine.Report(e); }
				string line;
				while (!Engine.QuitRequested && (line = commands.ReadLine()) != null)
				{
					line = line.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					if (line == "quit") break;
					try { Command(line); }
					catch (Exception e) { Engine.Report(e); }
				}
			}
			finally
			{
				PlayerPrefs.Save();
			}
			return 0;
		}

		static void Frames(int n)
		{
			for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.RunFrame();
		}

		static float Num(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }

		static void Command(string line)
		{
			string[] t = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Substring(t[0].Length).Trim();
			switch (t[0])
			{
				case "wait":
					if (t.Length < 2) break;
					Frames((int)Math.Round(Num(t[1]) * 30.0, MidpointRounding.AwayFromZero));
					return;
				case "send":
					if (t.Length < 3) break;
					{
						GameObject go = GameObject.Find(t[1]);
						string arg = t.Length > 3 ? string.Join(" ", t, 3, t.Length - 3) : null;
						if (arg == null) go.SendMessage(t[2]);
						else go.SendMessage(t[2], arg);
					}
					Frames(1);
					return;
				case "click":
					if (rest.Length == 0) break;
					GameObject.Find(rest).SendMessage("OnClick");
					Frames(1);
					return;
				case "touch":
				case "drag":
					if (t.Length < 3) break;
					Input.Finger(t[0] == "touch", new Vector2(Num(t[1]), Num(t[2])));
					Frames(1);
					return;
				case "release":
					Input.Release(t.Length >= 3, t.Length >= 3 ? new Vector2(Num(t[1]), Num(t[2])) : Vector2.zero);
					Frames(1);
					return;
				case "key":
					{
						KeyCode k;
						if (t.Length < 2 || !Enum.TryParse(t[1], true, out k)) break;
						Input.Key(k);
						Frames(1);
						return;
					}
				case "type":
					TouchScreenKeyboard.Type(rest);
					Frames(1);
					return;
				case "pause":
					Engine.Pause(true);
					return;
				case "resume":
					Engine.Pause(false);
					return;
				case "show":
					Show(rest.Length == 0 ? null : rest);
					return;
			}
			Engine.Print("unknown command: " + line);
		}

		// The screen: active objects with their local position and what their components show, then the GUI texts of the last frame.
		static void Show(string path)
		{
			if (path == null)
			{
				foreach (GameObject root in Engine.Roots) ShowTree(root, 0);
			}
			else
			{
				GameObject go = Engine.FindObject(path, false);
				if (go == null || !go.activeInHierarchy) Engine.Print("no active object: " + path);
				else ShowTree(go, 0);
			}
			foreach (string s in GUI.LastTexts) Engine.Print("gui: " + s);
		}

		static void ShowTree(GameObject go, int depth)
		{
			if (go.m_destroyed || !go.m_activeSelf) return;
			Vector3 p = go.m_transform.m_localPosition;
			StringBuilder sb = new StringBuilder();
			sb.Append(' ', depth * 2).Append(go.name)
				.Append(" (").Append(Round(p.x)).Append(", ").Append(Round(p.y)).Append(", ").Append(Round(p.z)).Append(')');
			foreach (Component c in go.m_components.ToArray())
			{
				if (c.m_destroyed || !c.IsEnabled) continue;
				string d = null;
				try { d = c.Describe(); }
				catch (Exception e) { Engine.Report(e); }
				if (d != null) sb.Append(' ').Append(d);
			}
			Engine.Print(sb.ToString());
			foreach (Transform c in go.m_transform.m_children.ToArray()) ShowTree(c.gameObject, depth + 1);
		}

		static string Round(float v)
		{
			return ((long)Math.Round(v, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
		}
	}
}
