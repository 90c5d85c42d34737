/// <summary>
/// Four compass-corner orientations, plus clockwise or counterclockwise rotation direction.
/// </summary>
public enum Orientation {
	NW, SW, NE, SE
}

public enum RotateDirection {
	Clockwise, Counterclockwise
}
