using System;

/// <summary>
/// The message dialog: a title, a text and one or two buttons. The handler gets the dialog and the number of the
/// pressed button, from 1: 1 is the first (OK, Yes), 2 the second (Cancel, No).
/// </summary>
public class DialogBox : DialogWindow
{
	public enum ahh
	{
		One = 1,
		Two = 2,
	}

	public enum ab
	{
		One = 1,
		Two = 2,
	}

	public enum ResultOptions
	{
		Yes = 1,
		No = 2,
	}

	public TextMeshWrapper Title;
	public TextMeshWrapper Message;
	public Button[] Buttons;
	public TextMeshWrapper[] ButtonTexts;

	private DialogDelegate onButton;

	public static DialogBox Create()
	{
		return Create<DialogBox>("DialogBox");
	}

	public void Show(string title, string message, DialogDelegate onButton)
	{
		Show(title, message, onButton, ahh.Two);
	}

	public void Show(string title, string message, DialogDelegate onButton, ab buttons, bool modal = false)
	{
		Show(title, message, onButton, (ahh)(int)buttons, modal);
	}

	/// <summary>
	/// A shown dialog is always the top menu and takes all touches, so every dialog is modal.
	/// </summary>
	public void Show(string title, string message, DialogDelegate onButton, ahh buttons, bool modal = false)
	{
		Title.Text = title;
		Message.Text = message;
		TextHelper.WrapLines(Message, PositionHelper.GetSize(gameObject).x * 0.9f);
		this.onButton = onButton;
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].gameObject.SetActive(i < (int)buttons);
		}
		Open();
	}

	public void SetTextForButton(int index, string text)
	{
		ButtonTexts[index].Text = text;
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		int index = Array.IndexOf(Buttons, element as Button);
		if (index >= 0 && evt.Type == MenuEventType.Special && evt.SpecialValue == Button.SPECIAL_EVENT_CLICK && onButton != null)
		{
			onButton(this, index + 1);
		}
	}
}
