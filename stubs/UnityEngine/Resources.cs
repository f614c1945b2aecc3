// Stand-in for UnityEngine.Resources, TextAsset, WWW and AssetBundle (Unity 4 engine, not available here): assets are files in the data folder (Host.DataFolder); no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		// Extensions in the order they are looked for.
		static readonly string[] s_exts = { ".txt", ".json", ".png", ".prefab", ".ttf" };
		static Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		internal static IEnumerable<Object> LoadedAssets() { return new List<Object>(s_loaded.Values); }

		// `<DataFolder>/<path>.<ext>` (case-insensitive); the extension says what comes back; no file -> null. The same asset comes back each time.
		public static Object Load(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string key = path.Replace('\\', '/').Trim('/').ToLowerInvariant();
			Object cached;
			if (s_loaded.TryGetValue(key, out cached) && Object.Alive(cached)) return cached;
			string file = Locate(Host.DataFolder, key.Split('/'));
			if (file == null) return null;
			Object o = FromFile(file);
			if (o != null) s_loaded[key] = o;
			return o;
		}

		// Folder listings, read once (the data folder does not change while the game runs).
		static Dictionary<string, string[]> s_dirs = new Dictionary<string, string[]>(), s_files = new Dictionary<string, string[]>();
		static string[] List(Dictionary<string, string[]> cache, string dir, bool dirs)
		{
			string[] l;
			if (cache.TryGetValue(dir, out l)) return l;
			l = !Directory.Exists(dir) ? new string[0] : dirs ? Directory.GetDirectories(dir) : Directory.GetFiles(dir);
			Array.Sort(l, StringComparer.Ordinal);
			cache[dir] = l;
			return l;
		}

		static string Locate(string dir, string[] parts)
		{
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string next = null;
				foreach (string d in List(s_dirs, dir, true))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
				if (next == null) return null;
				dir = next;
			}
			string[] files = List(s_files, dir, false);
			string last = parts[parts.Length - 1];
			foreach (string ext in s_exts)
				foreach (string f in files)
					if (string.Equals(Path.GetFileName(f), last + ext, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		internal static Object FromFile(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			switch (ext)
			{
				case ".txt": case ".json":
					return new TextAsset(File.ReadAllBytes(file)) { m_name = name };
				case ".png":
					{
						Texture2D tex = Texture2D.FromBytes(File.ReadAllBytes(file));
						tex.m_name = name;
						return tex;
					}
				case ".prefab":
					{
						GameObject go = new GameObject(name, false);
						go.m_template = true;
						go.m_placeholder = true;
						go.m_asset = name;
						return go;
					}
				case ".ttf":
					return new Font { m_name = name };
			}
			return null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindAll(type); }
	}

	public class TextAsset : Object
	{
		byte[] m_bytes;
		internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Decode(m_bytes); } }

		// UTF-8 without its byte-order mark.
		internal static string Decode(byte[] b)
		{
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}
	}

	// file:// urls read the file; anything else fails with "no network". Done on the next frame.
	public class WWW
	{
		int m_readyFrame;
		byte[] m_bytes = new byte[0];
		string m_error;
		string m_url;

		public WWW(string url)
		{
			m_url = url ?? "";
			m_readyFrame = Engine.Frame + 1;
			if (m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(m_url.Substring(7));
				if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);   // file:///C:/...
				try { m_bytes = File.ReadAllBytes(path); }
				catch (Exception e) { m_error = "Couldn't open file " + path + ": " + e.Message; }
			}
			else m_error = "no network";
		}

		public bool isDone { get { return Engine.Frame >= m_readyFrame; } }
		public string error { get { return m_error; } }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return TextAsset.Decode(m_bytes); } }
		public int size { get { return m_bytes.Length; } }
		public Texture2D texture { get { return Texture2D.FromBytes(m_bytes); } }
		public AssetBundle assetBundle { get { return m_error == null ? new AssetBundle() : null; } }
		public void Dispose() { }
	}

	// Asset bundles hold nothing here (the game's own assets ship in the data folder).
	public class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		/// <summary>
		/// This does nothing here, unlike Unity, where Unload frees the bundle and, given true,
		/// also the objects loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }

		/// <summary>
		/// The bytes are ignored and the request gives an empty bundle from the next frame on,
		/// unlike Unity, which builds the bundle from those bytes.
		/// </summary>
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest(Engine.Frame + 1) { m_bundle = new AssetBundle() };
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_bundle;
		internal AssetBundleCreateRequest(int readyFrame) : base(readyFrame) { }
		public AssetBundle assetBundle { get { return isDone ? m_bundle : null; } }
	}
}
