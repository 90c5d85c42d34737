/// <summary>
/// Generic interpolation between two values of type T, driven by a float time.
/// </summary>
public delegate T LerpDelegate<T>(T from, T to, float time);
