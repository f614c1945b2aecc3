// Stand-in for UnityEngine.Texture, Texture2D, WebCamTexture, WebCamDevice, Material and Font (Unity 4 engine, not available here): textures hold real pixels (bottom row first); there is no renderer.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width, m_height;
		public virtual int width { get { return m_width; } }
		public virtual int height { get { return m_height; } }
	}

	public class Texture2D : Texture
	{
		Color32[] m_pixels;
		TextureFormat m_format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		// A new texture is a flat light grey, as Unity's are.
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_format = format;
			Resize(width, height, new Color32(205, 205, 205, 205));
		}

		void Resize(int w, int h, Color32 fill)
		{
			m_width = System.Math.Max(w, 0);
			m_height = System.Math.Max(h, 0);
			m_pixels = new Color32[m_width * m_height];
			for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Fit(fill);
		}

		// RGB24 keeps no alpha.
		Color32 Fit(Color32 c)
		{
			if (m_format == TextureFormat.RGB24) c.a = 255;
			return c;
		}

		// The pixels of a PNG; anything else (an empty placeholder file) is a blank 2x2 white texture.
		internal static Texture2D FromBytes(byte[] data)
		{
			Texture2D t = new Texture2D(2, 2);
			if (!t.LoadImage(data)) t.Resize(2, 2, new Color32(255, 255, 255, 255));
			return t;
		}

		internal override Object CloneAsset()
		{
			Texture2D t = (Texture2D)base.CloneAsset();
			t.m_pixels = (Color32[])m_pixels.Clone();
			return t;
		}

		int Index(int x, int y)
		{
			x = Mathf.Clamp(x, 0, m_width - 1);
			y = Mathf.Clamp(y, 0, m_height - 1);
			return y * m_width + x;
		}

		public Color GetPixel(int x, int y) { return m_pixels.Length == 0 ? Color.clear : (Color)m_pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
			m_pixels[y * m_width + x] = Fit(color);
		}

		public Color[] GetPixels()
		{
			Color[] c = new Color[m_pixels.Length];
			for (int i = 0; i < c.Length; i++) c[i] = m_pixels[i];
			return c;
		}
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_pixels.Length) throw new System.ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < colors.Length; i++) m_pixels[i] = Fit(colors[i]);
		}

		public void Apply() { }

		// Reads the screen, which is blank grey here (no renderer).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color32 grey = new Color32(128, 128, 128, 255);
			int w = (int)source.width, h = (int)source.height;
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int tx = destX + x, ty = destY + y;
					if (tx >= 0 && ty >= 0 && tx < m_width && ty < m_height) m_pixels[ty * m_width + tx] = grey;
				}
		}

		public byte[] EncodeToPNG() { return PngCodec.Encode(m_width, m_height, m_pixels); }

		// Takes the image's size and pixels; false when the data is no PNG.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			Color32[] px;
			if (data == null || data.Length == 0 || !PngCodec.Decode(data, out w, out h, out px)) return false;
			m_width = w;
			m_height = h;
			m_pixels = px;
			return true;
		}
	}

	public struct WebCamDevice
	{
		internal string m_name;
		public string name { get { return m_name; } }
	}

	// One camera, "Camera", giving blank (black) frames.
	public class WebCamTexture : Texture
	{
		bool m_playing;

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			m_name = deviceName;
			m_width = requestedWidth;
			m_height = requestedHeight;
		}

		public static WebCamDevice[] devices { get { return new WebCamDevice[] { new WebCamDevice { m_name = "Camera" } }; } }

		public bool isPlaying { get { return m_playing; } }
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Pause() { m_playing = false; }
		public Color GetPixel(int x, int y) { return Color.black; }
	}

	public class Material : Object
	{
		Texture m_mainTexture;

		// A copy of source (a blank material when source is null).
		public Material(Material source)
		{
			if (source == null) return;
			m_name = source.m_name;
			m_mainTexture = source.m_mainTexture;
		}

		public Texture mainTexture { get { return m_mainTexture; } set { m_mainTexture = value; } }
	}

	public class Font : Object
	{
	}
}
