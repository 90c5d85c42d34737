/*
 * Wraps the list of all skills; Clone returns a new collection holding a Skill.Clone copy of each
 * skill in the same order.
 */
using System.Collections.Generic;

public class SkillsCollection
{
    public List<Skill> AllSkills;

    public SkillsCollection()
    {
        AllSkills = new List<Skill>();
    }

    public SkillsCollection Clone()
    {
        var clone = new SkillsCollection();
        clone.AllSkills = new List<Skill>(AllSkills.Count);
        for (int i = 0; i < AllSkills.Count; ++i)
        {
            clone.AllSkills.Add(AllSkills[i].Clone());
        }
        return clone;
    }
}
