using System.Collections.Generic;
using System.IO;

/// <summary>
/// Builds the configuration's skills (each of the skill class of its mechanics, ParameterSkill.Create) and registers
/// each with SkillsInterface. Like card ids, the configuration's
/// skill ids start at 1 and the game's at 0.
/// </summary>
public class SkillsParser
{
	/// <summary>Every element must be a Dictionary&lt;string, object&gt; holding every key read.</summary>
	public void Parse(List<object> skillsData)
	{
		foreach (Dictionary<string, object> skillData in skillsData)
		{
			SkillsInterface.AddSkill(ParseJSONSkill(skillData));
		}
	}

	private Skill ParseJSONSkill(Dictionary<string, object> skillData)
	{
		Skill skill = ParameterSkill.Create(skillData);
		skill.Id = int.Parse(skillData["skillId"].ToString()) - 1;
		skill.MechanicsId = (MechanicsId)int.Parse(skillData["mechanicsId"].ToString());
		skill.Activation = (ParameterActivation)int.Parse(skillData["activation"].ToString());
		skill.RiskValue = int.Parse(skillData["riskValue"].ToString());
		skill.NameID = int.Parse(skillData["googleDocsTitleId"].ToString());
		skill.DescriptionID = int.Parse(skillData["googleDocsDescId"].ToString());
		// "skills/x.png" becomes "x", as for the cards' art.
		skill.IconName = Path.GetFileNameWithoutExtension(skillData["graphic"].ToString());
		return skill;
	}
}
