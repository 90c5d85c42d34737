/// <summary>
/// Generic callback that takes one input of type T and returns nothing.
/// </summary>
public delegate void ActionDelegate<T>(T input);
