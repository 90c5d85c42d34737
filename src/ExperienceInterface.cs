/// <summary>
/// The experience curve: how much experience a player has gathered on reaching each level.
/// </summary>
public static class ExperienceInterface
{
	/// <summary>Each level costs this much more experience than the one before it.</summary>
	private const long ExperienceStep = 100;

	/// <summary>
	/// The experience at which level is reached: 0 up to level 1, then 100, 200, 300... more per level, so level
	/// 2 takes 100, level 3 takes 300 and level 20 takes 19000.
	/// </summary>
	public static long ExperienceForLevel(int level)
	{
		if (level <= 1)
		{
			return 0;
		}
		return ExperienceStep * level * (level - 1) / 2;
	}
}
