// Stand-in for UnityEngine.Object (Unity 4 engine, not available here): names, null-like destroyed objects, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string m_name = "";
		internal bool m_destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		// A destroyed object compares equal to null, as in Unity.
		internal static bool Alive(Object o) { return (object)o != null && !o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb) return la == lb;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Copy of an asset (texture, material ...); game objects are copied by Instantiate below.
		internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original)
		{
			if (!Alive(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			if (original is GameObject go) return Cloner.CloneGameObject(go, null);
			if (original is Component c)
			{
				Dictionary<object, object> map = new Dictionary<object, object>();
				Cloner.CloneGameObject(c.gameObject, map);
				return (Object)map[c];
			}
			Object copy = original.CloneAsset();
			copy.m_destroyed = false;
			copy.m_name = original.name + "(Clone)";
			return copy;
		}

		// At the end of the frame (OnDestroy then), as Unity does.
		public static void Destroy(Object obj)
		{
			if (!Alive(obj)) return;
			Engine.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component c) go = c.gameObject;
			if ((object)go == null) return;
			go.transform.root.gameObject.m_dontDestroy = true;
		}
	}

	// Instantiate's deep copy: the hierarchy, each component's fields; references into the copied hierarchy point to the copies.
	internal static class Cloner
	{
		internal static GameObject CloneGameObject(GameObject src, Dictionary<object, object> map)
		{
			if (map == null) map = new Dictionary<object, object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(src, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (KeyValuePair<Component, Component> p in pairs) p.Value.AfterCopy(p.Key);
			copy.m_name = src.name + "(Clone)";
			// the copy is a root at the original's world position and rotation (its local scale stays)
			copy.m_transform.m_localPosition = src.m_transform.position;
			copy.m_transform.m_localRotation = src.m_transform.rotation;
			Engine.AddRoot(copy);
			Engine.Refresh(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.m_activeSelf = src.m_activeSelf;
			dst.m_layer = src.m_layer;
			dst.m_tag = src.m_tag;
			dst.m_placeholder = src.m_placeholder;
			dst.m_asset = src.m_asset;
			Transform st = src.transform, dt = dst.transform;
			dt.m_localPosition = st.m_localPosition;
			dt.m_localRotation = st.m_localRotation;
			dt.m_localScale = st.m_localScale;
			if (parent != null) parent.AttachChild(dt);
			map[src] = dst;
			map[st] = dt;
			foreach (Component c in src.m_components.ToArray())
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in st.m_children.ToArray())
				if (!child.m_destroyed) CopyTree(child.gameObject, dt, map, pairs);
			return dst;
		}

		// Fields of the component's own classes (engine bookkeeping of Object/Component/Behaviour/MonoBehaviour is left out).
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every instance field is copied, including private fields without
					// SerializeField and fields of types Unity does not serialize. Unity's
					// Instantiate copies only serialized fields and leaves the rest as the new
					// component's constructor and field initializers set them.
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
			if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
			if (src is Collider sc) ((Collider)dst).m_enabled = sc.m_enabled;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o)
			{
				object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate || depth > 4) return v;
			if (v is Array a)
			{
				Array na = (Array)a.Clone();
				if (!t.GetElementType().IsValueType)
					for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			// [Serializable] classes are copied by value, as Unity's serializer does; anything else is shared.
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				&& t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System."))
			{
				object n = Activator.CreateInstance(t, true);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			// A reference of any other class, such as a Dictionary or a class without
			// Serializable, ends up shared between the original and the copy. Unity does not
			// serialize such fields, so its copy would hold its own initial value instead.
			return v;
		}
	}
}
