// Stand-in for Unity's UI components (UnityEngine.UI): only the state that src/ and example/ use.
using System;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = string.Empty;

		public Color color = Color.white;
	}

	public class Image : Component
	{
		public Color color = Color.white;

		public Sprite sprite;

		public float fillAmount = 1f;
	}

	public class Button : Component
	{
		public bool interactable = true;
	}

	public class InputField : Component
	{
		private string m_Text = string.Empty;

		public int characterLimit;

		/// <summary>Cut to characterLimit when that is above 0.</summary>
		public string text
		{
			get => m_Text;
			set => m_Text = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
		}
	}

	public class Slider : Component
	{
		private float m_Value;

		public float minValue;

		public float maxValue = 1f;

		public float value
		{
			get => m_Value;
			set => m_Value = Math.Clamp(value, minValue, maxValue);
		}
	}

	/// <summary>
	/// A plain field here; Unity's Dropdown.value setter also raises onValueChanged.
	/// </summary>
	public class Dropdown : Component
	{
		public int value;
	}

	public class Scrollbar : Component
	{
		private float m_Value;

		public float value
		{
			get => m_Value;
			set => m_Value = Math.Clamp(value, 0f, 1f);
		}
	}

	public class ScrollRect : Component
	{
		public Scrollbar verticalScrollbar;
	}
}
