/// <summary>
/// A single pause kind, TIME, which is also the default zero value.
/// </summary>
public enum LuaScriptPauseType
{
	TIME
}
