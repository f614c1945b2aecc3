// Stand-in for UnityEngine.Camera, Light, Collider, BoxCollider, Rigidbody, ParticleSystem, ParticleEmitter, LayerMask and AddComponentMenu (Unity 4 engine, not available here): settings are kept, nothing is rendered or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A plain orthographic mapping: the screen centre is the world origin, one unit a pixel.
	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 100f;
		public float depth { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float fieldOfView { get; set; } = 60f;
		public int cullingMask { get; set; } = -1;

		public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z); }
		public Vector3 WorldToScreenPoint(Vector3 position) { return new Vector3(position.x + Screen.width / 2f, position.y + Screen.height / 2f, position.z); }
		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; }
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
	}

	public class Collider : Component
	{
		internal bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		internal override bool IsEnabled { get { return m_enabled; } }
	}

	public class BoxCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
	}

	// Plays while looped; a non-looped system plays 2 seconds. A placeholder's system does not loop.
	public class ParticleSystem : Component
	{
		bool m_loop = true;
		bool m_playing;
		float m_time;

		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool isPlaying { get { return m_playing; } }
		public void Play() { if (!m_playing) m_time = 0f; m_playing = true; }
		public void Stop() { m_playing = false; m_time = 0f; }
		public void Pause() { m_playing = false; }

		internal override void MakeBlank() { m_loop = false; }
		internal override void AfterCopy(Component source) { m_playing = false; m_time = 0f; }
		internal override void Tick(float dt)
		{
			if (!m_playing || m_loop) return;
			m_time += dt;
			if (m_time >= 2f - 1e-4f) Stop();
		}
	}

	public class ParticleEmitter : Component
	{
	}

	// Unity's built-in layers; any other name gets the next free user layer (8 on), the same for the whole run.
	public static class LayerMask
	{
		static Dictionary<string, int> s_layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }
		};
		static int s_next = 8;

		public static int NameToLayer(string layerName)
		{
			if (layerName == null) return -1;
			int l;
			if (s_layers.TryGetValue(layerName, out l)) return l;
			if (s_next > 31) return -1;
			s_layers[layerName] = s_next;
			return s_next++;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
