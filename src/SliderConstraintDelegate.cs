/// <summary>
/// Takes a value with its min and max and returns an adjusted float.
/// </summary>
public delegate float SliderConstraintDelegate(float value, float min, float max);
