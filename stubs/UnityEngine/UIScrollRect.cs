// Stand-in for UnityEngine.UI.ScrollRect: normalized positions move the content (top-left aligned at rest), dragging moves it within bounds.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content;
		public RectTransform viewport;
		/// <summary>
		/// inertia, decelerationRate and scrollSensitivity are stored but unused here; in Unity
		/// they drive the glide after a drag and wheel scrolling.
		/// </summary>
		public bool inertia = true;
		public float decelerationRate = 0.135f;
		public float scrollSensitivity = 1f;
		bool m_Dragging;

		RectTransform viewRect => viewport != null ? viewport : (RectTransform)transform;

		public Vector2 normalizedPosition
		{
			get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}

		public float horizontalNormalizedPosition
		{
			get
			{
				if (content == null) return 0f;
				float hidden = content.rect.width - viewRect.rect.width, x = content.anchoredPosition.x;
				if (hidden <= 0f) return x < 0f ? 1f : 0f;
				return -x / hidden;
			}
			set
			{
				if (content == null) return;
				float hidden = content.rect.width - viewRect.rect.width;
				content.anchoredPosition = new Vector2(-value * hidden, content.anchoredPosition.y);
			}
		}

		public float verticalNormalizedPosition
		{
			get
			{
				if (content == null) return 0f;
				float hidden = content.rect.height - viewRect.rect.height, y = content.anchoredPosition.y;
				if (hidden <= 0f) return y < hidden ? 1f : 0f;
				return 1f - y / hidden;
			}
			set
			{
				if (content == null) return;
				float hidden = content.rect.height - viewRect.rect.height;
				content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1f - value) * hidden);
			}
		}

		public void OnBeginDrag(PointerEventData eventData) => m_Dragging = IsActive() && content != null;

		/// <summary>
		/// Content is hard-clamped here; Unity's default elastic movement lets it overshoot and
		/// spring back.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive()) return;
			Vector2 hidden = content.rect.size - viewRect.rect.size, p = content.anchoredPosition + eventData.delta;
			p.x = Math.Clamp(p.x, -Math.Max(0f, hidden.x), 0f);
			p.y = Math.Clamp(p.y, 0f, Math.Max(0f, hidden.y));
			content.anchoredPosition = p;
		}

		public void OnEndDrag(PointerEventData eventData) => m_Dragging = false;
	}
}
