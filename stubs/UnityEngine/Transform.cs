// Stand-in for UnityEngine.Transform (Unity 4 engine, not available here): the hierarchy, local pose and world pose through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a tree of transforms, each with a position, rotation and scale relative to its parent,
	/// and gets world values by walking up the parents: TransformPoint applies this node's scale,
	/// rotation and offset, then the parent's, and InverseTransformPoint undoes them from the root
	/// down. Setting parent saves the world pose, detaches from the old parent or the engine's root
	/// list, attaches to the new one, then restores that pose.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } }

		// ---- world space
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? q : m_parent.TransformPoint(q);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			q = Quaternion.Inverse(m_localRotation) * (q - m_localPosition);
			return new Vector3(Div(q.x, m_localScale.x), Div(q.y, m_localScale.y), Div(q.z, m_localScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(Vector3 axis, float angle)
		{
			m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 f = (worldPosition - position).normalized;
			if (f == Vector3.zero) return;
			Vector3 r = Vector3.Cross(worldUp, f).normalized;
			if (r == Vector3.zero) r = Vector3.Cross(Vector3.up, f).normalized;
			if (r == Vector3.zero) r = Vector3.right;
			Vector3 u = Vector3.Cross(f, r);
			rotation = FromBasis(r, u, f);
		}

		// Rotation whose x, y, z axes are r, u, f (orthonormal).
		static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			if (tr > 0f)
			{
				float s = Mathf.Sqrt(tr + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				float s = Mathf.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				float s = Mathf.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			float s2 = Mathf.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / s2, (m12 + m21) / s2, 0.25f * s2, (m10 - m01) / s2);
		}

		// ---- hierarchy
		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		// Setting the parent keeps the world pose, as Unity does.
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (value == m_parent) return;
				for (Transform t = value; t != null; t = t.m_parent) if (t == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				Detach();
				if (value == null) Engine.AddRoot(gameObject);
				else value.AttachChild(this);
				position = pos;
				rotation = rot;
				Vector3 ps = m_parent == null ? Vector3.one : m_parent.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.Refresh(gameObject);
			}
		}

		internal void AttachChild(Transform child)
		{
			child.Detach();
			child.m_parent = this;
			m_children.Add(child);
		}
		internal void Detach()
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			else Engine.RemoveRoot(gameObject);
			m_parent = null;
		}

		// Path "a/b/c" below this object (inactive children too); on a placeholder missing children are made on the spot.
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in cur.m_children)
					if (!c.m_destroyed && c.gameObject.name == part) { next = c; break; }
				if (next == null)
				{
					if (!gameObject.m_placeholder) return null;
					next = Engine.MakePlaceholder(part, cur).transform;
				}
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Transform GetChild(int index)
		{
			if (gameObject.m_placeholder)
				while (m_children.Count <= index) Engine.MakePlaceholder("child" + m_children.Count, this);
			if (index < 0 || index >= m_children.Count) throw new System.ArgumentOutOfRangeException("index", "Transform child out of bounds");
			return m_children[index];
		}
		public int GetChildCount() { return m_children.Count; }

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}
}
