// Stands in for UnityEngine.UI.Selectable, Button, Toggle, Slider, InputField and Dropdown: controls that keep their values and raise their events when a value changes.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick { get; set; } = new UnityEvent();
	}

	public class Toggle : Selectable
	{
		bool m_IsOn;

		public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

		/// <summary>Raises onValueChanged only when the value changes.</summary>
		public bool isOn
		{
			get => m_IsOn;
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		float m_Value;

		public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

		/// <summary>Kept between 0 and 1; raises onValueChanged only when the value changes.</summary>
		public float value
		{
			get => m_Value;
			set { value = Mathf.Clamp01(value); if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
		}
	}

	public class InputField : Selectable
	{
		string m_Text = "";

		public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();
		public int caretWidth { get; set; } = 1;

		public string text
		{
			get => m_Text;
			set { value ??= ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); }
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}

		int m_Value;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public UnityEvent<int> onValueChanged { get; set; } = new UnityEvent<int>();
		/// <summary>The label that shows the chosen option.</summary>
		public Text captionText;

		/// <summary>Kept within the options; raises onValueChanged and shows the option only when the value changes.</summary>
		public int value
		{
			get => m_Value;
			set
			{
				value = System.Math.Max(0, System.Math.Min(value, options.Count - 1));
				if (m_Value == value) return;
				m_Value = value;
				RefreshShownValue();
				onValueChanged.Invoke(value);
			}
		}

		public void AddOptions(List<string> items) { foreach (var s in items) options.Add(new OptionData(s)); RefreshShownValue(); }
		public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

		public void RefreshShownValue()
		{
			if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
		}
	}
}
