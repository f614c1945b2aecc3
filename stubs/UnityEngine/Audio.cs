// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener (Unity 4 engine, not available here): no sound card; Play prints `sound: <clip> <volume>`.
using System.Globalization;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float m_length = 2f;   // placeholder clips last 2 seconds
		internal AudioClip(string name) { m_name = name; }
		public float length { get { return m_length; } }
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_clip;
		float m_volume = 1f;
		float m_pitch = 1f;
		bool m_loop;
		AudioRolloffMode m_rolloffMode;
		bool m_playing;
		float m_time;

		// As in Unity, another clip stops the source.
		public AudioClip clip { get { return m_clip; } set { if (value != m_clip) Stop(); m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_pitch; } set { m_pitch = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public AudioRolloffMode rolloffMode { get { return m_rolloffMode; } set { m_rolloffMode = value; } }

		// Playing while looped or until the clip's length has passed.
		public bool isPlaying { get { return m_playing; } }

		public void Play()
		{
			if (m_clip == null) return;
			m_playing = true;
			m_time = 0f;
			Engine.Print("sound: " + m_clip.name + " " + m_volume.ToString("0.##", CultureInfo.InvariantCulture));
		}
		public void Stop() { m_playing = false; m_time = 0f; }
		public void Pause() { m_playing = false; }

		// A placeholder's source plays a clip named after the asset it came from.
		internal override void MakeBlank() { m_clip = new AudioClip(gameObject.m_asset ?? gameObject.name); }
		internal override void AfterCopy(Component source) { m_playing = false; m_time = 0f; }
		internal override void EngineDisable() { Stop(); }

		internal override void Tick(float dt)
		{
			if (!m_playing || m_loop) return;
			m_time += dt;
			if (m_clip == null || m_time >= m_clip.length - 1e-4f) m_playing = false;
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
