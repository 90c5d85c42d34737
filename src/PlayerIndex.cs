/// <summary>
/// Whose side a message means: the device's seat (0), the other seat (1), or both.
/// </summary>
public enum PlayerIndex
{
	Local,
	External,
	Any
}
