using UnityEngine;

/// <summary>
/// An input field: its text is shown on Label (as stars when Hidden, for a password). The focused field, the one
/// tapped last (Focus), takes the text typed on the device's keyboard (Input.inputString); a backspace removes the
/// last character.
/// </summary>
public class TextInputField : InputFieldTextProvider
{
	public static TextInputField Focused;

	public TextMeshWrapper Label;
	public bool Hidden;

	private string text = string.Empty;

	public override string Text
	{
		get { return text; }
		set
		{
			text = value;
			Label.Text = Hidden ? new string('*', text.Length) : text;
		}
	}

	public void Focus()
	{
		Focused = this;
	}

	void Update()
	{
		if (Focused != this)
		{
			return;
		}
		foreach (char c in Input.inputString)
		{
			if (c == '\b')
			{
				Text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
			}
			else if (c != '\n' && c != '\r')
			{
				Text = text + c;
			}
		}
	}

	public override void wrapLines(float maxLineLength, int maxTextLines, float wordWrapLimit)
	{
		TextHelper.WrapLines(Label, maxLineLength, maxTextLines, wordWrapLimit);
	}

	/// <summary>Shows the end of the text that fits in the length, as a field scrolled to its last character.</summary>
	public override void moveAndHide(float maxLineLength)
	{
		while (Label.Text.Length > 0 && PositionHelper.GetSize(Label.gameObject).x > maxLineLength)
		{
			Label.Text = Label.Text.Substring(1);
		}
	}

	public override void EndWithDotsIfNeeded(float maxLineLength)
	{
		TextHelper.EndWithDotsIfNeeded(Label, maxLineLength);
	}
}
