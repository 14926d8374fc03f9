// Stand-in for UnityEngine.ImageConversion: a texture's pixels encoded as PNG or JPEG by SkiaSharp.
using SkiaSharp;

namespace UnityEngine
{
	/// <summary>
	/// Only PNG and JPEG encoding exist; Unity's LoadImage, EncodeToTGA and EncodeToEXR are absent.
	/// </summary>
	public static class ImageConversion
	{
		public static byte[] EncodeToPNG(this Texture2D tex) => Encode(tex, SKEncodedImageFormat.Png, 100);

		public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75) => Encode(tex, SKEncodedImageFormat.Jpeg, quality);

		// Unity's rows go bottom to top
		static byte[] Encode(Texture2D tex, SKEncodedImageFormat formato, int quality)
		{
			int w = tex.width, h = tex.height;
			Color[] px = tex.GetPixels(0, 0, w, h);
			using (SKBitmap bmp = new SKBitmap(w, h, SKColorType.Rgba8888, SKAlphaType.Unpremul))
			{
				for (int y = 0; y < h; y++)
					for (int x = 0; x < w; x++)
					{
						Color c = px[(h - 1 - y) * w + x];
						bmp.SetPixel(x, y, new SKColor(B(c.r), B(c.g), B(c.b), B(c.a)));
					}
				using (SKData d = bmp.Encode(formato, quality))
					return d.ToArray();
			}
		}

		static byte B(float v) => (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
	}
}
