/// <summary>
/// Callback that receives a dialog window and an integer identifying one of its buttons.
/// </summary>
public delegate void DialogDelegate(DialogWindow dialog, int button);
