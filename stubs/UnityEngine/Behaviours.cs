// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity 4 engine, not available here): parts of a GameObject; the engine calls a MonoBehaviour's messages by name.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;
		internal bool m_awoken;   // Awake done (the object was active in the scene)
		internal bool m_live;     // enabled on an active object in the scene (OnEnable done)

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go == null ? null : m_go.m_transform; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }

		internal override string GetName() { return m_go == null ? m_name : m_go.name; }
		internal override void SetName(string value) { if (m_go == null) m_name = value; else m_go.name = value; }

		public T GetComponent<T>() where T : Component { return m_go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_go.GetComponentsInChildren<T>(); }

		public Animation animation { get { return m_go.animation; } }
		public AudioSource audio { get { return m_go.audio; } }
		public Collider collider { get { return m_go.collider; } }
		public Light light { get { return m_go.light; } }
		public ParticleSystem particleSystem { get { return m_go.particleSystem; } }
		public ParticleEmitter particleEmitter { get { return m_go.particleEmitter; } }

		// ---- engine hooks
		// What `show` prints after the object (null: nothing).
		internal virtual string Describe() { return null; }
		// Made blank for a placeholder object (before Awake).
		internal virtual void MakeBlank() { }
		// After Instantiate copied the fields from source.
		internal virtual void AfterCopy(Component source) { }
		// Enabled state as the engine sees it (Behaviour.enabled, Collider.enabled).
		internal virtual bool IsEnabled { get { return true; } }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		// Once a frame with the frame's time step (animations, sounds, particles).
		internal virtual void Tick(float dt) { }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_go != null) Engine.RefreshComponent(this);
			}
		}
		internal override bool IsEnabled { get { return m_enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		// Runs to the first yield at once; then the engine resumes it each frame (see Coroutines.cs).
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}
}
