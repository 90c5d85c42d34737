/// <summary>
/// Callback given two strings that name the source and destination of a transition.
/// </summary>
public delegate void MenuTransitionDelegate(string source, string destination);
