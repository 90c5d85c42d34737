/// <summary>
/// Names the three spatial axes, from X at zero to Z at two.
/// </summary>
public enum Axis
{
	X,
	Y,
	Z
}
