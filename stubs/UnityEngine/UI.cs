// Stand-in for the game engine: the UI components the game's views use (Text, InputField, Button,
// Toggle, Slider, Image) and CanvasGroup. Value events fire only on built scene objects.
using UnityEngine.Events;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		LowerLeft, LowerCenter, LowerRight
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Text : MonoBehaviour
	{
		private string m_Text = string.Empty;

		public string text { get => m_Text; set => m_Text = value ?? string.Empty; }

		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public int fontSize { get; set; } = 14;
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		private string m_Text = string.Empty;
		public OnChangeEvent onValueChanged = new OnChangeEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? string.Empty;
				if (m_Text == value)
					return;
				m_Text = value;
				if (Live)
					onValueChanged.Invoke(value);
			}
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				if (Live)
					onValueChanged.Invoke(value);
			}
		}

		public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float m_MinValue, m_MaxValue = 1, m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
		public float value { get => m_Value; set => Set(value); }

		private void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == v)
				return;
			m_Value = v;
			if (Live)
				onValueChanged.Invoke(v);
		}
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite { get; set; }
	}
}
