/// <summary>
/// Callback type that takes no arguments and returns a boolean result.
/// </summary>
public delegate bool BoolDelegate();
