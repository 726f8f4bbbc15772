// Stand-in for Unity UI (UnityEngine.UI): Graphic, Image, Text, Button, Scrollbar, InputField. Nothing is drawn: each
// keeps its state (colour, text, value, focus); the host's typing goes into the focused InputField; Text measures its
// text with a plain fixed-width rule.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
	}

	public class Text : Graphic
	{
		public string text = "";
		/// <summary>Hosting: the font size the preferred size is measured with.</summary>
		public int fontSize = 14;

		/// <summary>Every character is half the font size wide: the longest line's width.</summary>
		public float preferredWidth { get { return Lines().Max(l => l.Length) * fontSize * 0.5f; } }
		/// <summary>Each line is 1.2 times the font size high.</summary>
		public float preferredHeight { get { return Lines().Length * fontSize * 1.2f; } }

		string[] Lines() { return (text ?? "").Split('\n'); }
	}

	public class Button : Behaviour
	{
		[NonSerialized] UnityEvent click;
		/// <summary>A clone starts with no listeners added by scripts, as in Unity.</summary>
		public UnityEvent onClick { get { return click ?? (click = new UnityEvent()); } }
	}

	public class Scrollbar : Behaviour
	{
		float valueField;
		public float value { get { return valueField; } set { valueField = Math.Max(0f, Math.Min(1f, value)); } }
	}

	public class InputField : Behaviour
	{
		public string text = "";
		// The field being typed in: activating one leaves the one before, as the event system selects one at a time
		static InputField typing;

		public void ActivateInputField() { typing = this; }
		public void DeactivateInputField() { if (typing == this) typing = null; }

		/// <summary>Hosting: keyboard typing, which goes into the field being typed in (if it is shown).</summary>
		public static void Type(string typed)
		{
			if (typing != null && typing.enabled && typing.gameObject.activeInHierarchy) typing.text += typed;
		}
	}
}
