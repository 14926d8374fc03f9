// Stand-in for UnityEngine.UI graphics (Graphic, Image, Text, Shadow, Outline): state only, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		/// <summary>
		/// Plain fields here; in Unity these are properties, and setting color marks the graphic
		/// for redraw.
		/// </summary>
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public bool fillClockwise = true;
		public int fillOrigin;
		float m_FillAmount = 1f;

		public float fillAmount
		{
			get => m_FillAmount;
			set => m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value;
		}
	}

	public class Text : Graphic
	{
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public int resizeTextMaxSize = 40;
		string m_Text = "";

		public string text
		{
			get => m_Text;
			set => m_Text = value ?? "";
		}
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow { }
}
