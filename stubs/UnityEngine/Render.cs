// Stand-in for Unity rendering and 2D types (Canvas, Camera, Sprite, textures, renderers): state only, nothing is drawn.
using System;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public float scaleFactor = 1f;

		public Rect pixelRect
		{
			get
			{
				Vector2 s = ((RectTransform)transform).sizeDelta * scaleFactor;
				return new Rect(0f, 0f, s.x, s.y);
			}
		}
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;

		// no renderer: nothing is drawn into the target
		public void Render() { }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
		}

		public TextureFormat format { get; private set; }

		Color[] pixels => m_Pixels ??= new Color[width * height];

		public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			return block;
		}

		/// <summary>
		/// Apply does nothing here; in Unity it uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// copies the active render target's pixels; nothing is drawn into it, so the block read is blank
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height; j++)
				Array.Clear(pixels, (destY + j) * width + destX, (int)source.width);
		}

		// the pixels as stored, bottom row first, in the texture's format
		public byte[] GetRawTextureData()
		{
			int n = format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGB24 ? 3 : 4;
			byte[] d = new byte[pixels.Length * n];
			for (int i = 0; i < pixels.Length; i++)
			{
				Color c = pixels[i];
				float[] v = format == TextureFormat.Alpha8 ? new[] { c.a } : format == TextureFormat.ARGB32 ? new[] { c.a, c.r, c.g, c.b } : new[] { c.r, c.g, c.b, c.a };
				for (int k = 0; k < n; k++)
					d[i * n + k] = (byte)Mathf.Clamp(Mathf.RoundToInt(v[k] * 255f), 0, 255);
			}
			return d;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class Material : Object { }

	public class Renderer : Component
	{
		public Material material;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// The camera is ignored and the screen point is treated as a world point, with true always
		/// returned; Unity casts a ray through the camera and returns false when it misses the
		/// rectangle's plane.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			localPoint = new Vector2(p.x, p.y);
			return true;
		}
	}
}
