// Stand-in for UnityEngine.ImageConversion: a texture's pixels as PNG (RGBA, stored deflate) or baseline JPEG (one mean colour per 8x8 block).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class ImageConversion
	{
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			int w = tex.width, h = tex.height;
			Color[] px = tex.GetPixels(0, 0, w, h);
			MemoryStream raw = new MemoryStream();
			byte[] fila = new byte[1 + w * 4];
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = h - 1; y >= 0; y--)
				{
					for (int x = 0; x < w; x++)
					{
						Color c = px[y * w + x];
						fila[1 + x * 4] = B(c.r); fila[2 + x * 4] = B(c.g); fila[3 + x * 4] = B(c.b); fila[4 + x * 4] = B(c.a);
					}
					z.Write(fila);
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", Concat(BE(w), BE(h), new byte[] { 8, 6, 0, 0, 0 }));
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		public static byte[] EncodeToJPG(this Texture2D tex)
		{
			int w = tex.width, h = tex.height;
			Color[] px = tex.GetPixels(0, 0, w, h);
			MemoryStream j = new MemoryStream();
			j.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 });
			for (int i = 0; i < 64; i++) j.WriteByte(1);
			j.Write(new byte[] { 0xFF, 0xC0, 0, 17, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 3, 1, 0x11, 0, 2, 0x11, 0, 3, 0x11, 0 });
			byte[] bits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
			j.Write(new byte[] { 0xFF, 0xC4, 0, 49, 0x00 });
			j.Write(bits);
			for (int i = 0; i < 12; i++) j.WriteByte((byte)i);
			j.Write(new byte[] { 0x10, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
			j.Write(new byte[] { 0xFF, 0xDA, 0, 12, 3, 1, 0, 2, 0, 3, 0, 0, 63, 0 });
			int[] code = new int[12], len = new int[12];
			for (int l = 1, c = 0, s = 0; l <= 16; l++, c <<= 1)
				for (int k = 0; k < bits[l - 1]; k++, c++, s++) { code[s] = c; len[s] = l; }
			int acc = 0, nacc = 0;
			Action<int, int> put = (v, n) =>
			{
				for (int b = n - 1; b >= 0; b--)
				{
					acc = (acc << 1) | ((v >> b) & 1);
					if (++nacc == 8) { j.WriteByte((byte)acc); if (acc == 0xFF) j.WriteByte(0); acc = nacc = 0; }
				}
			};
			int[] pred = new int[3];
			for (int by = 0; by < h; by += 8)
				for (int bx = 0; bx < w; bx += 8)
				{
					double[] m = new double[3];
					int n = 0;
					for (int y = by; y < by + 8 && y < h; y++)
						for (int x = bx; x < bx + 8 && x < w; x++, n++)
						{
							Color c = px[(h - 1 - y) * w + x];
							double r = B(c.r), g = B(c.g), b = B(c.b);
							m[0] += 0.299 * r + 0.587 * g + 0.114 * b;
							m[1] += -0.1687 * r - 0.3313 * g + 0.5 * b + 128;
							m[2] += 0.5 * r - 0.4187 * g - 0.0813 * b + 128;
						}
					for (int k = 0; k < 3; k++)
					{
						int dc = (int)Math.Round(8 * (m[k] / n - 128)), diff = dc - pred[k], s = 0;
						pred[k] = dc;
						while ((Math.Abs(diff) >> s) > 0) s++;
						put(code[s], len[s]);
						put(diff >= 0 ? diff : diff + (1 << s) - 1, s);
						put(0, 1);
					}
				}
			if (nacc > 0) put(0xFF, 8 - nacc);
			j.Write(new byte[] { 0xFF, 0xD9 });
			return j.ToArray();
		}

		static byte B(float v) => (byte)Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255);

		static byte[] BE(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		static byte[] Concat(params byte[][] a)
		{
			MemoryStream m = new MemoryStream();
			foreach (byte[] b in a) m.Write(b);
			return m.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] td = Concat(System.Text.Encoding.ASCII.GetBytes(type), data);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in td)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			s.Write(BE(data.Length));
			s.Write(td);
			s.Write(BE((int)~crc));
		}
	}
}
