/// <summary>
/// Anchor sides for voices, and whether they queue, block or stay permanent.
/// </summary>
public enum VoiceAnchor
{
	Auto,
	Upper,
	Bottom,
	Left,
	Right,
}

public enum VoiceType
{
	Queued,
	Blocking,
	Permanent,
	PermanentQueued,
}
