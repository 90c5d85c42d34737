/// <summary>
/// Returns an int on demand from whatever method is assigned.
/// </summary>
public delegate int RandomValueDelegate();
