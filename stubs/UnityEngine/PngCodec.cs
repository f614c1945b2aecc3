// Stand-in for the PNG codec inside the Unity 4 engine (not available here): real PNG files for Texture2D.EncodeToPNG / LoadImage.
// Pixel arrays run bottom row first, as Unity stores them; PNG files run top row first.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Writes and reads PNG files for bottom-row-first pixel arrays: Encode flips rows to
	/// top-first, stores them unfiltered in one zlib-compressed IDAT chunk, and Decode checks each
	/// chunk's CRC, joins and inflates the IDAT data, undoes each row's filter and flips rows back.
	/// </summary>
	internal static class PngCodec
	{
		static readonly byte[] s_signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] s_crcTable;

		// 8-bit RGBA, no interlace, filter 0 on every row.
		public static byte[] Encode(int w, int h, Color32[] px)
		{
			if (w <= 0 || h <= 0 || px == null || px.Length < w * h) throw new ArgumentException("bad image size");
			MemoryStream outStream = new MemoryStream();
			outStream.Write(s_signature, 0, s_signature.Length);

			byte[] ihdr = new byte[13];
			PutUInt(ihdr, 0, (uint)w);
			PutUInt(ihdr, 4, (uint)h);
			ihdr[8] = 8;	// bit depth
			ihdr[9] = 6;	// RGBA
			WriteChunk(outStream, "IHDR", ihdr);

			byte[] raw = new byte[h * (1 + w * 4)];
			int o = 0;
			for (int row = 0; row < h; row++)
			{
				raw[o++] = 0;
				int src = (h - 1 - row) * w;
				for (int i = 0; i < w; i++)
				{
					Color32 c = px[src + i];
					raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
				zs.Write(raw, 0, raw.Length);
			WriteChunk(outStream, "IDAT", z.ToArray());
			WriteChunk(outStream, "IEND", new byte[0]);
			return outStream.ToArray();
		}

		// 8-bit RGBA (what Encode writes and the data folder's PNG is), not interlaced. False when the data is not such a PNG.
		public static bool Decode(byte[] data, out int w, out int h, out Color32[] px)
		{
			w = 0; h = 0; px = null;
			try { return DecodeCore(data, out w, out h, out px); }
			catch (Exception) { w = 0; h = 0; px = null; return false; }
		}

		static bool DecodeCore(byte[] data, out int w, out int h, out Color32[] px)
		{
			w = 0; h = 0; px = null;
			// Anything but PNG data returns false here, unlike Unity's LoadImage, which also reads
			// JPG.
			if (data == null || data.Length < 8) return false;
			for (int i = 0; i < 8; i++) if (data[i] != s_signature[i]) return false;

			int colorType = -1;
			MemoryStream idat = new MemoryStream();
			bool seenEnd = false;
			int pos = 8;
			while (pos + 12 <= data.Length && !seenEnd)
			{
				int len = (int)GetUInt(data, pos);
				if (len < 0 || pos + 12 + len > data.Length) return false;
				string type = Encoding.ASCII.GetString(data, pos + 4, 4);
				if (Crc(data, pos + 4, len + 4) != GetUInt(data, pos + 8 + len)) return false;
				int body = pos + 8;
				switch (type)
				{
					case "IHDR":
						if (len < 13) return false;
						w = (int)GetUInt(data, body);
						h = (int)GetUInt(data, body + 4);
						int depth = data[body + 8];
						colorType = data[body + 9];
						// compression 0, filter method 0, no interlace
						if (depth != 8 || data[body + 10] != 0 || data[body + 11] != 0 || data[body + 12] != 0) return false;
						// Only 8-bit RGBA passes, unlike Unity's LoadImage, which also reads
						// grayscale, RGB, palette and 16-bit PNGs.
						if (colorType != 6) return false;
						if (w <= 0 || h <= 0) return false;
						break;
					case "IDAT":
						idat.Write(data, body, len);
						break;
					case "IEND":
						seenEnd = true;
						break;
				}
				pos += 12 + len;
			}
			if (colorType < 0 || idat.Length == 0) return false;

			int bpp = 4;
			int stride = w * bpp;
			byte[] raw = new byte[(long)h * (stride + 1)];
			idat.Position = 0;
			using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
			{
				int got = 0;
				while (got < raw.Length)
				{
					int n = zs.Read(raw, got, raw.Length - got);
					if (n <= 0) return false;
					got += n;
				}
			}

			byte[] cur = new byte[stride], prev = new byte[stride];
			px = new Color32[w * h];
			for (int row = 0; row < h; row++)
			{
				int rp = row * (stride + 1);
				int filter = raw[rp];
				for (int i = 0; i < stride; i++)
				{
					int x = raw[rp + 1 + i];
					int a = i >= bpp ? cur[i - bpp] : 0;
					int b = prev[i];
					int c = i >= bpp ? prev[i - bpp] : 0;
					switch (filter)
					{
						case 0: break;
						case 1: x += a; break;
						case 2: x += b; break;
						case 3: x += (a + b) >> 1; break;
						case 4: x += Paeth(a, b, c); break;
						default: return false;
					}
					cur[i] = (byte)x;
				}
				int dst = (h - 1 - row) * w;
				for (int i = 0; i < w; i++)
					px[dst + i] = new Color32(cur[i * bpp], cur[i * bpp + 1], cur[i * bpp + 2], cur[i * bpp + 3]);
				byte[] t = prev; prev = cur; cur = t;
			}
			return true;
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			if (pa <= pb && pa <= pc) return a;
			if (pb <= pc) return b;
			return c;
		}

		static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] buf = new byte[12 + body.Length];
			PutUInt(buf, 0, (uint)body.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
			Array.Copy(body, 0, buf, 8, body.Length);
			PutUInt(buf, 8 + body.Length, Crc(buf, 4, body.Length + 4));
			s.Write(buf, 0, buf.Length);
		}

		static void PutUInt(byte[] b, int o, uint v)
		{
			b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
		}

		static uint GetUInt(byte[] b, int o)
		{
			return ((uint)b[o] << 24) | ((uint)b[o + 1] << 16) | ((uint)b[o + 2] << 8) | b[o + 3];
		}

		// CRC-32 (ISO 3309), over chunk type and data.
		static uint Crc(byte[] b, int o, int len)
		{
			if (s_crcTable == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				s_crcTable = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = 0; i < len; i++) crc = s_crcTable[(crc ^ b[o + i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
