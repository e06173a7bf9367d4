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
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		private string m_Text = string.Empty;

		public string text { get => m_Text; set => m_Text = value ?? string.Empty; }

		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
	}

	public class InputField : MonoBehaviour
	{
		private string m_Text = string.Empty;

		public string text { get => m_Text; set => m_Text = value ?? string.Empty; }
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		/// <summary>
		/// No pointer input reaches this Button, so onClick fires only when code calls Invoke on
		/// it, while Unity's Button raises it on a click or submit.
		/// </summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : MonoBehaviour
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
	}

	public class Slider : MonoBehaviour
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
