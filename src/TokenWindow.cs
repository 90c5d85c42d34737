using UnityEngine;

/// <summary>
/// The login window that the tutorial book's Login button opens: the player's email or nick (Name) and password
/// log in to an account made before (LogIn), or the password is mailed to the email (SendPassword). Its view's
/// fields and buttons set Name and Password and call LogIn, SendPassword and Hide: a tap on a field focuses it for the
/// keyboard.
/// </summary>
public class TokenWindow : DialogWindow
{
	public string Name = string.Empty;
	public string Password = string.Empty;

	public TextInputField NameField;
	public TextInputField PasswordField;
	public Button LoginButton;
	public Button RecoveryButton;
	public Button CloseButton;

	public static TokenWindow Create(Transform parent)
	{
		TokenWindow window = Create<TokenWindow>("TokenWindow");
		window.name = "TokenWindow";
		window.transform.parent = parent;
		window.gameObject.SetActive(false);
		return window;
	}

	/// <summary>Shows the window in the middle of the menu camera.</summary>
	public void Show()
	{
		gameObject.SetActive(true);
		PositionHelper.AdjustElement(gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });
		Open();
	}

	/// <summary>Closes the window back to the menu under it and frees it.</summary>
	public new void Hide()
	{
		MainMenuManager.Instance.RemoveMenu(GetComponent<TouchMenuManager>());
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (evt.Type != MenuEventType.Special || evt.SpecialValue != Button.SPECIAL_EVENT_CLICK)
		{
			return;
		}
		TextInputField field = element.GetComponent<TextInputField>();
		if (field != null)
		{
			field.Focus();
		}
		Name = NameField.Text;
		Password = PasswordField.Text;
		if (element == LoginButton)
		{
			LogIn();
		}
		else if (element == RecoveryButton)
		{
			SendPassword();
		}
		else if (element == CloseButton)
		{
			Hide();
		}
	}

	/// <summary>
	/// A Name with '@' logs in by email, any other by nick; on success the window closes with the account's
	/// profile loaded and the start goes on as after its own login (the book or the city), and a refusal is told in a dialog.
	/// </summary>
	public void LogIn()
	{
		ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode> onFinish = delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode)
		{
			Loading.Instance.Hide(this);
			if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL)
			{
				Hide();
				StartMenu.ShowTutorialBookToNewPlayer();
			}
			else
			{
				Tell("The login failed (" + errorCode + ").");
			}
		};
		Loading.Instance.Show(this);
		if (Name.Contains("@"))
		{
			LoginManager.LogInByEmail(Name, Password, onFinish);
		}
		else
		{
			LoginManager.LogInByNick(Name, Password, onFinish);
		}
	}

	/// <summary>Asks the server to mail the password of the account with the email in Name.</summary>
	public void SendPassword()
	{
		Loading.Instance.Show(this);
		LoginManager.SendRecoveryPassword(Name, delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode)
		{
			Loading.Instance.Hide(this);
			Tell(errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL ? "The password went to " + Name + "." : "No account has the email " + Name + ".");
		});
	}

	private void Tell(string message)
	{
		(MainMenuManager.Instance.dialogs[1] as DialogBox).Show("Login", message, (DialogWindow dialog, int button) => dialog.Hide(), DialogBox.ahh.One);
	}
}
