/// <summary>
/// Three cutout shapes plus None, which comes last with value three.
/// </summary>
public enum CutoutShape
{
	Rectangle,
	Triangle,
	Circle,
	None
}
