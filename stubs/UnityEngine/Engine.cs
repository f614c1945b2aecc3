// Stand-in for the Unity 4 player loop (engine internals, not available here): object registry, MonoBehaviour messages, destroy, scene loads and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	internal static partial class Engine
	{
		internal static List<GameObject> AllObjects = new List<GameObject>();
		static List<GameObject> s_roots = new List<GameObject>();
		static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static List<Component> s_engineParts = new List<Component>();   // engine components that tick (animations, sounds ...)
		static List<Object> s_destroyQueue = new List<Object>();
		static Dictionary<string, Type[]> s_scenes = new Dictionary<string, Type[]>();
		static List<KeyValuePair<string, bool>> s_loads = new List<KeyValuePair<string, bool>>();
		static List<AsyncOperation> s_loadOps = new List<AsyncOperation>();
		static List<Action> s_posted = new List<Action>();

		internal static int Frame;
		internal static bool QuitRequested;
		internal static bool LoadingLevel;

		// ---- output
		internal static void Print(string line)
		{
			Console.Out.WriteLine(line);
			Console.Out.Flush();
		}

		// One line, as Unity logs an exception and goes on.
		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			// the first frame outside the .NET library (the game's or the engine's code)
			string where = "?";
			StackTrace st = new StackTrace(e, false);
			MethodBase m = null;
			for (int i = 0; i < st.FrameCount; i++)
			{
				MethodBase f = st.GetFrame(i).GetMethod();
				if (f == null) continue;
				if (m == null) m = f;
				string ns = f.DeclaringType == null ? null : f.DeclaringType.Namespace;
				if (ns == null || (ns != "System" && !ns.StartsWith("System.") && !ns.StartsWith("Microsoft."))) { m = f; break; }
			}
			if (m != null) where = (m.DeclaringType != null ? m.DeclaringType.FullName + "." : "") + m.Name;
			Print("exception: " + e.GetType().Name + ": " + e.Message.Replace("\r", "").Replace('\n', ' ') + " at " + where);
		}

		internal static bool Alive(Object o) { return Object.Alive(o); }

		// ---- registry
		internal static IEnumerable<GameObject> Roots { get { return s_roots.ToArray(); } }
		internal static void AddRoot(GameObject go)
		{
			if (go.m_template || s_roots.Contains(go)) return;
			s_roots.Add(go);
		}
		internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb) s_behaviours.Add(mb);
			else if (!(c is Transform)) s_engineParts.Add(c);
		}

		// Awake / OnEnable / OnDisable for everything under go, after a change of activity, parent or scene.
		internal static void Refresh(GameObject go)
		{
			if (go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray()) RefreshComponent(c);
			foreach (Transform t in go.m_transform.m_children.ToArray()) Refresh(t.gameObject);
		}

		internal static void RefreshComponent(Component c)
		{
			GameObject go = c.m_go;
			if (c.m_destroyed || go == null || go.m_destroyed) return;
			bool act = go.InScene && go.activeInHierarchy;
			MonoBehaviour mb = c as MonoBehaviour;
			if (act && !c.m_awoken)
			{
				c.m_awoken = true;
				if (mb != null) Call(mb, "Awake");
				if (c.m_destroyed || go.m_destroyed) return;
				act = go.InScene && go.activeInHierarchy;
			}
			bool live = act && c.IsEnabled;
			if (live != c.m_live)
			{
				c.m_live = live;
				if (live)
				{
					c.EngineEnable();
					if (mb != null) Call(mb, "OnEnable");
				}
				else
				{
					c.EngineDisable();
					if (mb != null) Call(mb, "OnDisable");
				}
			}
			if (!act && mb != null) StopCoroutines(mb);
		}

		// ---- messages by name (any access, on the class or a base class)
		static Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
		static Dictionary<(Type, string), MethodInfo> s_lifeMethods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo[] MethodsNamed(Type t, string name)
		{
			(Type, string) key = (t, name);
			MethodInfo[] found;
			if (s_methods.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters) list.Add(m);
			found = list.ToArray();
			s_methods[key] = found;
			return found;
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, CultureInfo.InvariantCulture); }
			catch (Exception e) { Report(e); return null; }
		}

		// A life message without parameters (Start may be a coroutine).
		internal static void Call(MonoBehaviour mb, string name)
		{
			(Type, string) key = (mb.GetType(), name);
			MethodInfo m;
			if (!s_lifeMethods.TryGetValue(key, out m))
			{
				foreach (MethodInfo c in MethodsNamed(mb.GetType(), name))
					if (c.GetParameters().Length == 0) { m = c; break; }
				s_lifeMethods[key] = m;
			}
			if (m == null) return;
			object r = Invoke(mb, m, null);
			if (name == "Start" && r is IEnumerator e && Alive(mb)) StartCoroutine(mb, e);
		}

		// OnApplicationPause with or without its bool.
		internal static void CallPause(MonoBehaviour mb, bool paused)
		{
			foreach (MethodInfo m in MethodsNamed(mb.GetType(), "OnApplicationPause"))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { Invoke(mb, m, null); return; }
				if (ps.Length == 1 && ps[0].ParameterType == typeof(bool)) { Invoke(mb, m, new object[] { paused }); return; }
			}
		}

		// The argument for a one-parameter receiver; strings are converted (int, float ...) when the parameter wants it.
		static bool TryArg(Type p, object value, out object arg)
		{
			arg = null;
			if (value == null) { if (p.IsValueType) arg = Activator.CreateInstance(p); return true; }
			if (p.IsInstanceOfType(value)) { arg = value; return true; }
			try
			{
				if (p.IsEnum && value is string s) { arg = Enum.Parse(p, s, true); return true; }
				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(p)) { arg = Convert.ChangeType(value, p, CultureInfo.InvariantCulture); return true; }
			}
			catch (Exception) { }
			return false;
		}

		// SendMessage: every MonoBehaviour of an active object that has the method; one without parameters is called without the value.
		internal static void SendMessage(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (Alive(go) && go.activeInHierarchy)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || c.m_destroyed) continue;
					foreach (MethodInfo m in MethodsNamed(mb.GetType(), method))
					{
						ParameterInfo[] ps = m.GetParameters();
						object arg = null;
						if (ps.Length > 1 || (ps.Length == 1 && !TryArg(ps[0].ParameterType, value, out arg))) continue;
						received = true;
						Invoke(mb, m, ps.Length == 0 ? null : new object[] { arg });
						break;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Print("SendMessage " + method + " has no receiver!");
		}

		// ---- finding objects
		internal static GameObject FindObject(string path, bool create)
		{
			if (string.IsNullOrEmpty(path)) return null;
			bool rooted = path.StartsWith("/");
			string[] parts = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			GameObject inactive = null;
			foreach (GameObject root in s_roots.ToArray())
			{
				GameObject hit = Search(root, parts, rooted, ref inactive);
				if (hit != null) return hit;
			}
			// Unlike Unity's GameObject.Find, which returns only active objects and null when none
			// matches, this returns an inactive match when no active one exists. With create set,
			// a missing path is built from placeholder objects below its longest existing prefix.
			if (inactive != null || !create) return inactive;
			// a placeholder: below the longest part of the path that exists
			GameObject cur = null;
			int start = 0;
			for (int k = parts.Length - 1; k >= 1; k--)
			{
				cur = FindObject((rooted ? "/" : "") + string.Join("/", parts, 0, k), false);
				if (cur != null) { start = k; break; }
			}
			for (int i = start; i < parts.Length; i++)
				cur = MakePlaceholder(parts[i], cur == null ? null : cur.m_transform);
			return cur;
		}

		static GameObject Search(GameObject go, string[] parts, bool rooted, ref GameObject inactive)
		{
			if (go.m_destroyed) return null;
			if (go.name == parts[parts.Length - 1] && PathMatches(go, parts, rooted))
			{
				if (go.activeInHierarchy) return go;
				if (inactive == null) inactive = go;
			}
			foreach (Transform c in go.m_transform.m_children.ToArray())
			{
				GameObject hit = Search(c.gameObject, parts, rooted, ref inactive);
				if (hit != null) return hit;
			}
			return null;
		}

		static bool PathMatches(GameObject go, string[] parts, bool rooted)
		{
			Transform t = go.m_transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t == null || t.gameObject.name != parts[i]) return false;
				if (i > 0) t = t.m_parent;
			}
			return !rooted || t.m_parent == null;
		}

		internal static GameObject MakePlaceholder(string name, Transform parent)
		{
			GameObject go = new GameObject(name, parent == null);
			go.m_placeholder = true;
			go.m_asset = name;
			if (parent != null) parent.AttachChild(go.m_transform);
			return go;
		}

		// ---- destroy (end of frame)
		internal static void QueueDestroy(Object o)
		{
			if (!s_destroyQueue.Contains(o)) s_destroyQueue.Add(o);
		}

		static void ProcessDestroys()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] list = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			Prune();
		}

		static void Prune()
		{
			AllObjects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_engineParts.RemoveAll(c => c.m_destroyed);
		}

		static void DestroyNow(Object o)
		{
			if (!Alive(o)) return;
			if (o is GameObject go) DestroyObject(go);
			else if (o is Transform) { }
			else if (o is Component c)
			{
				Goodbye(c);
				c.m_destroyed = true;
				if (c.m_go != null) c.m_go.m_components.Remove(c);
			}
			else o.m_destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			if (go.m_destroyed) return;
			List<GameObject> all = new List<GameObject>();
			Gather(go, all);
			foreach (GameObject g in all)
				foreach (Component c in g.m_components.ToArray()) Goodbye(c);
			go.m_transform.Detach();
			foreach (GameObject g in all)
			{
				g.m_destroyed = true;
				foreach (Component c in g.m_components) c.m_destroyed = true;
			}
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform c in go.m_transform.m_children) Gather(c.gameObject, all);
		}

		static void Goodbye(Component c)
		{
			if (c.m_destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (c.m_live)
			{
				c.m_live = false;
				c.EngineDisable();
				if (mb != null) Call(mb, "OnDisable");
			}
			if (mb != null)
			{
				if (mb.m_awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb);
			}
		}

		// ---- scenes
		internal static void RegisterScene(string name, Type[] components) { s_scenes[name] = components; }

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			s_loads.Add(new KeyValuePair<string, bool>(name, additive));
			s_loadOps.Add(op);
			LoadingLevel = true;
			return op;
		}

		static void ProcessLoads()
		{
			KeyValuePair<string, bool>[] loads = s_loads.ToArray();
			AsyncOperation[] ops = s_loadOps.ToArray();
			s_loads.Clear();
			s_loadOps.Clear();
			for (int i = 0; i < loads.Length; i++)
			{
				LoadScene(loads[i].Key, loads[i].Value);
				ops[i].m_readyFrame = Frame + 1;
			}
		}

		// A scene is one root object named after it holding the registered components; an unknown name loads nothing.
		internal static void LoadScene(string name, bool additive)
		{
			Type[] comps;
			if (name == null || !s_scenes.TryGetValue(name, out comps)) return;
			if (!additive)
			{
				foreach (GameObject root in s_roots.ToArray())
					if (!root.m_dontDestroy) DestroyObject(root);
				Prune();
			}
			GameObject scene = new GameObject(name);
			foreach (Type t in comps) scene.AddComponent(t, false);
		}

		// ---- the frame
		internal static void Post(Action a) { lock (s_posted) s_posted.Add(a); }

		static bool Running(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_live && mb.m_started; }

		static void Pass(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (Running(mb)) Call(mb, message);
		}

		internal static void RunFrame()
		{
			LoadingLevel = s_loads.Count > 0;
			Action[] posted;
			lock (s_posted) { posted = s_posted.ToArray(); s_posted.Clear(); }
			foreach (Action a in posted)
			{
				try { a(); }
				catch (Exception e) { Report(e); }
			}

			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_destroyed || !mb.m_live || mb.m_started) continue;
				mb.m_started = true;
				Call(mb, "Start");
			}
			Pass("Update");
			RunCoroutines();
			Pass("LateUpdate");
			// Unlike Unity, which runs FixedUpdate before Update on its own fixed timestep (zero
			// or more times a frame), this calls it once a frame, after LateUpdate.
			Pass("FixedUpdate");
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!Running(mb)) continue;
				GUI.ResetState();
				// Unity calls OnGUI several times a frame, once per GUI event such as layout and
				// repaint; here it runs once a frame for each running behaviour.
				Call(mb, "OnGUI");
			}
			RunEndOfFrameCoroutines();
			ProcessDestroys();
			ProcessLoads();
			foreach (Component c in s_engineParts.ToArray())
			{
				if (c.m_destroyed) continue;
				try { c.Tick(Time.deltaTime); }
				catch (Exception e) { Report(e); }
			}
			Frame++;
			Input.EndFrame();
		}

		// The app goes to the background or comes back.
		internal static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_awoken) CallPause(mb, paused);
		}

		// Every live object of a type, in the scene or not (prefabs), active or not.
		internal static Object[] FindAll(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject g in AllObjects.ToArray())
			{
				if (g.m_destroyed) continue;
				if (type.IsInstanceOfType(g)) list.Add(g);
				foreach (Component c in g.m_components)
					if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			foreach (Object o in Resources.LoadedAssets())
				if (Alive(o) && !(o is GameObject) && type.IsInstanceOfType(o)) list.Add(o);
			return list.ToArray();
		}
	}
}
