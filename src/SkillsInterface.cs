/// <summary>
/// The skills that the configuration defines. Cards of the configuration hold these skills themselves; a card of the
/// player holds clones, whose state and choices change in a match.
/// </summary>
public static class SkillsInterface
{
	private static SkillsCollection skills = new SkillsCollection();

	/// <summary>Adds the skill, or replaces the one with its Id, so parsing the configuration again updates it.</summary>
	public static void AddSkill(Skill skill)
	{
		skills.AllSkills.RemoveAll(s => s.Id == skill.Id);
		skills.AllSkills.Add(skill);
	}

	/// <summary>The skill with this id, or null when the configuration has none.</summary>
	public static Skill GetSkillById(int id)
	{
		return skills.AllSkills.Find(s => s.Id == id);
	}
}
