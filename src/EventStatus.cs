/// <summary>
/// An event's status as past, present or future, with Unknown as the default zero.
/// </summary>
public enum EventStatus
{
	Unknown,
	Past,
	Present,
	Future
}
