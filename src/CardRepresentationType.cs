/// <summary>
/// Three card representations, with Game as the default zero value.
/// </summary>
public enum CardRepresentationType
{
	Game,
	View3D,
	GameBig
}
