// Stand-in for UnityEngine.Animation, AnimationState and AnimationClip (Unity 4 engine, not available here): clips have no curves; a state's time runs while it plays.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal float m_length = 2f;   // placeholder clips last 2 seconds
		internal AnimationClip(string name) { m_name = name; }
		public float length { get { return m_length; } }
	}

	public class AnimationState
	{
		internal AnimationClip m_clip;
		internal bool m_playing;
		float m_time;
		float m_speed = 1f;
		WrapMode m_wrapMode = WrapMode.Default;

		internal AnimationState(AnimationClip clip) { m_clip = clip; }

		public string name { get { return m_clip.name; } }
		public float time { get { return m_time; } set { m_time = value; } }
		public float speed { get { return m_speed; } set { m_speed = value; } }
		public float length { get { return m_clip.length; } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }

		internal AnimationState Copy()
		{
			return new AnimationState(m_clip) { m_speed = m_speed, m_wrapMode = m_wrapMode };
		}

		// A looping state plays on; another stops at its end (at 0 when running backwards) and rewinds.
		internal void Advance(float dt)
		{
			if (!m_playing) return;
			m_time += m_speed * dt;
			if (m_wrapMode == WrapMode.Loop) return;
			if ((m_speed > 0f && m_time >= length - 1e-4f) || (m_speed < 0f && m_time <= 1e-4f))
			{
				m_playing = false;
				m_time = 0f;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		AnimationClip m_clip;
		bool m_playAutomatically = true;
		List<AnimationState> m_states = new List<AnimationState>();

		public AnimationClip clip { get { return m_clip; } set { m_clip = value; if (value != null) State(value.name); } }
		public bool playAutomatically { get { return m_playAutomatically; } set { m_playAutomatically = value; } }

		// The clips are unwritten content: a state asked for by name is made on the spot (2 s clip).
		AnimationState State(string name)
		{
			foreach (AnimationState s in m_states)
				if (s.name == name) return s;
			AnimationState n = new AnimationState(m_clip != null && m_clip.name == name ? m_clip : new AnimationClip(name));
			m_states.Add(n);
			return n;
		}

		public AnimationState this[string name] { get { return State(name); } }
		public AnimationClip GetClip(string name) { return State(name).m_clip; }

		public bool Play()
		{
			if (m_clip == null) return false;
			return Play(m_clip.name);
		}

		// Stops the others; the state goes on from its time.
		public bool Play(string animation)
		{
			AnimationState st = State(animation);
			foreach (AnimationState s in m_states)
				if (s != st) { s.m_playing = false; s.time = 0f; }
			st.m_playing = true;
			return true;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_states) if (s.m_playing) return true;
				return false;
			}
		}
		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in m_states) if (s.name == name) return s.m_playing;
			return false;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states) { s.m_playing = false; s.time = 0f; }
		}

		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

		// ---- engine
		internal override void MakeBlank() { clip = new AnimationClip(gameObject.name); }
		internal override void AfterCopy(Component source)
		{
			List<AnimationState> copy = new List<AnimationState>();
			foreach (AnimationState s in ((Animation)source).m_states) copy.Add(s.Copy());
			m_states = copy;
		}
		// Plays its clip when its object becomes active (playAutomatically); stops when it goes inactive.
		internal override void EngineEnable() { if (m_playAutomatically && m_clip != null) Play(); }
		internal override void EngineDisable() { Stop(); }
		internal override void Tick(float dt)
		{
			foreach (AnimationState s in m_states) s.Advance(dt);
		}
		internal override string Describe()
		{
			string d = null;
			foreach (AnimationState s in m_states)
				if (s.m_playing) d = (d == null ? "" : d + " ") + "anim:" + s.name;
			return d;
		}
	}
}
