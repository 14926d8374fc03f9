// Stand-in for UnityEngine.UI.Dropdown: options and value (kept through ClearOptions, as in Unity 2017), onValueChanged; Show clones the template as "Dropdown List" with one Toggle per option.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable, ISubmitHandler, ICancelHandler
	{
		[Serializable]
		public class OptionData
		{
			public string text;
			public Sprite image;

			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
		}

		public class DropdownEvent : UnityEvent<int> { }

		public DropdownEvent onValueChanged = new DropdownEvent();
		public RectTransform template;
		public Image captionImage;
		List<OptionData> m_Options = new List<OptionData>();
		int m_Value;
		GameObject m_List;

		public List<OptionData> options
		{
			get => m_Options;
			set { m_Options = value; RefreshShownValue(); }
		}

		public int value
		{
			get => m_Value;
			set
			{
				if (value == m_Value || m_Options.Count == 0) return;
				m_Value = Math.Clamp(value, 0, m_Options.Count - 1);
				RefreshShownValue();
				onValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<OptionData> options)
		{
			m_Options.AddRange(options);
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			RefreshShownValue();
		}

		/// <summary>
		/// Only the caption image is refreshed here; Unity also writes the chosen option's text
		/// into the caption text.
		/// </summary>
		public void RefreshShownValue()
		{
			if (captionImage == null) return;
			captionImage.sprite = m_Options.Count > 0 ? m_Options[Math.Clamp(m_Value, 0, m_Options.Count - 1)].image : null;
			captionImage.enabled = captionImage.sprite != null;
		}

		public void Show()
		{
			if (!IsActive() || !IsInteractable() || m_List != null || template == null) return;
			template.gameObject.SetActive(true);
			m_List = Instantiate(template.gameObject);
			m_List.name = "Dropdown List";
			m_List.transform.SetParent(template.parent, false);
			Toggle item = m_List.GetComponentInChildren<Toggle>();
			if (item != null)
			{
				var itemRt = (RectTransform)item.transform;
				var contentRt = (RectTransform)itemRt.parent;
				float h = itemRt.rect.height;
				// The item toggles get no listeners here, so picking one does not set value; in
				// Unity each toggle selects its option and closes the list.
				for (int i = 0; i < m_Options.Count; i++)
				{
					Toggle t = Instantiate(item);
					t.name = "Item " + i + ": " + m_Options[i].text;
					var rt = (RectTransform)t.transform;
					rt.SetParent(contentRt, false);
					rt.anchoredPosition = itemRt.anchoredPosition - new Vector2(0f, h * i);
					t.isOn = i == m_Value;
					if (t.isOn) t.Select();
				}
				contentRt.sizeDelta = new Vector2(contentRt.sizeDelta.x, h * m_Options.Count);
				item.gameObject.SetActive(false);
			}
			template.gameObject.SetActive(false);
		}

		public void Hide()
		{
			if (m_List != null) Destroy(m_List);
			m_List = null;
			Select();
		}

		public void OnSubmit(BaseEventData eventData) => Show();
		public void OnCancel(BaseEventData eventData) => Hide();
	}
}
