// Stand-in for UnityEngine.GameObject (Unity 4 engine, not available here): components, activity, layer/tag, Find, SendMessage; placeholders for unwritten scene content.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_transform;
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal int m_layer;
		internal string m_tag = "Untagged";
		internal bool m_placeholder;   // stands for unwritten scene/prefab content: missing parts are made on the spot
		internal bool m_template;      // a prefab loaded from Resources: not in the scene, Instantiate copies it
		internal bool m_dontDestroy;
		internal string m_asset;       // name of the asset a placeholder came from (names its blank sound clip)

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool root)
		{
			m_name = name ?? "";
			m_transform = new Transform();
			Attach(m_transform);
			Engine.AllObjects.Add(this);
			if (root) Engine.AddRoot(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		// Unity 4: the getter answers activeInHierarchy, the setter sets the object's own flag.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}
		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.gameObject.m_activeSelf) return false;
				return true;
			}
		}
		internal bool InScene { get { return !m_destroyed && !m_transform.root.gameObject.m_template; } }

		internal void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlagDeep(this, state);
			Engine.Refresh(this);
		}
		static void SetFlagDeep(GameObject go, bool state)
		{
			go.m_activeSelf = state;
			foreach (Transform c in go.m_transform.m_children) SetFlagDeep(c.gameObject, state);
		}

		public int layer { get { return m_layer; } set { m_layer = value; } }
		public string tag { get { return m_tag; } set { m_tag = value; } }

		// ---- components
		internal void Attach(Component c)
		{
			c.m_go = this;
			m_components.Add(c);
			Engine.Register(c);
		}

		internal Component AddComponent(Type t, bool blank)
		{
			if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) return null;
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			if (blank) c.MakeBlank();
			Engine.RefreshComponent(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T), false); }

		internal Component FindComponent(Type t)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}

		// On a placeholder a missing component is added blank.
		public T GetComponent<T>() where T : Component
		{
			Component c = FindComponent(typeof(T));
			if (c == null && m_placeholder && !m_destroyed) c = AddComponent(typeof(T), true);
			return (T)c;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			if (activeInHierarchy) Collect(this, found, true);
			if (found.Count > 0) return found[0];
			if (m_placeholder && !m_destroyed) return GetComponent<T>();   // (inactive) the placeholder's own, made once
			return null;
		}

		// Only active objects, as Unity's GetComponentsInChildren<T>() does.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			if (activeInHierarchy) Collect(this, found, false);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found, bool first) where T : Component
		{
			if (!go.m_activeSelf || go.m_destroyed) return;
			foreach (Component c in go.m_components)
			{
				if (!c.m_destroyed && c is T t) { found.Add(t); if (first) return; }
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				Collect(child.gameObject, found, first);
				if (first && found.Count > 0) return;
			}
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		// An existing object (active first, then inactive) or a placeholder made on the spot.
		public static GameObject Find(string name) { return Engine.FindObject(name, true); }

		// ---- messages
		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }
	}
}
