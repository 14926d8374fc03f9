// Stand-in for UnityEngine.UI.InputField: text, validation delegate, activation and caret/selection state.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, ISubmitHandler
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

		public LineType lineType = LineType.SingleLine;
		public OnValidateInput onValidateInput { get; set; }
		string m_Text = "";
		int m_CaretPosition, m_CaretSelectPosition;
		bool m_AllowInput;

		public bool multiLine => lineType != LineType.SingleLine;

		public string text
		{
			get => m_Text;
			set
			{
				m_Text = value ?? "";
				m_CaretPosition = Math.Min(m_CaretPosition, m_Text.Length);
				m_CaretSelectPosition = Math.Min(m_CaretSelectPosition, m_Text.Length);
			}
		}

		public int selectionAnchorPosition { get => m_CaretPosition; set => m_CaretPosition = Math.Clamp(value, 0, m_Text.Length); }
		public int selectionFocusPosition { get => m_CaretSelectPosition; set => m_CaretSelectPosition = Math.Clamp(value, 0, m_Text.Length); }
		public int caretPosition
		{
			get => m_CaretSelectPosition;
			set { selectionAnchorPosition = value; selectionFocusPosition = value; }
		}

		/// <summary>
		/// Activation happens at once here; Unity only flags it and activates the field, selecting
		/// all text, on the next update.
		/// </summary>
		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable()) return;
			if (EventSystem.current.currentSelectedGameObject != gameObject) EventSystem.current.SetSelectedGameObject(gameObject);
			m_AllowInput = true;
			m_CaretPosition = m_Text.Length;
			m_CaretSelectPosition = 0;
		}

		public void DeactivateInputField()
		{
			if (!m_AllowInput) return;
			m_AllowInput = false;
			m_CaretPosition = m_CaretSelectPosition = 0;
		}

		public void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			if (!m_AllowInput) ActivateInputField();
		}
	}
}
