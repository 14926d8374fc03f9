// Stand-in for UnityEngine.UI selectables (Selectable, Button, Toggle, Slider, Scrollbar): state, selection, submit, slider value events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public ColorBlock colors = new ColorBlock
		{
			normalColor = Color.white,
			highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
			pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f)
		};

		/// <summary>
		/// Only the flag is checked here; Unity also refuses interaction when a parent CanvasGroup
		/// disallows it.
		/// </summary>
		public bool IsInteractable() => interactable;

		public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
	}

	public class Button : Selectable, ISubmitHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable, ISubmitHandler
	{
		public bool isOn;

		public void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			// Flipped with no event; Unity's isOn setter fires onValueChanged and informs the
			// toggle group.
			isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged = new SliderEvent();

		public RectTransform handleRect;
		public Direction direction = Direction.LeftToRight;
		float m_MinValue, m_MaxValue = 1f, m_Value;
		bool m_WholeNumbers;

		public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }

		public float value
		{
			get => wholeNumbers ? (float)Math.Round(m_Value) : m_Value;
			set => Set(value);
		}

		public float normalizedValue
		{
			get => m_MinValue == m_MaxValue ? 0f : Math.Clamp((value - m_MinValue) / (m_MaxValue - m_MinValue), 0f, 1f);
			set => this.value = m_MinValue + (m_MaxValue - m_MinValue) * Math.Clamp(value, 0f, 1f);
		}

		/// <summary>
		/// The handle is never moved here; Unity's Set also updates the handle's anchors.
		/// </summary>
		void Set(float input)
		{
			float v = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
			v = wholeNumbers ? (float)Math.Round(v) : v;
			if (v == m_Value) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		float m_Size = 0.2f, m_Value;

		public float size { get => m_Size; set => m_Size = Math.Clamp(value, 0f, 1f); }
		public float value { get => m_Value; set => m_Value = Math.Clamp(value, 0f, 1f); }
	}
}
