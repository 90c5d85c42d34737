/// <summary>
/// Small option sets, one enum each; several are separate False/True pairs, and Off acts as a
/// disabled choice for comparison and element.
/// </summary>
public enum ParameterComparison
{
	Greater, Smaller, Off,
	/// <summary>
	/// Bigger shares Greater's value, so the two names are the same member.
	/// </summary>
	Bigger = Greater
}

public enum ParameterResult
{
	Win, Loss, Draw, All
}

public enum ParameterRandom
{
	False, True
}

public enum ParameterOwner
{
	Player, Enemy, All
}

public enum ParameterScope
{
	This, Neighbour, Other, All, Ally
}

public enum ParameterTurnToAsh
{
	False, True
}

public enum ParameterBurn
{
	False, True
}

public enum ParameterChoose
{
	False, True
}

public enum ParameterActivation
{
	Manual, Passive, Instant, Scroll, None, BeforeBattle, OnTrigger
}

public enum ParameterElement
{
	Ash, Fire, Water, Wood, Off
}
