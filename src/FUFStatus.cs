/// <summary>
/// The player's progress through the first user flow (the tutorial book): the next mission, whether the flow is
/// finished, whether a faction was chosen, and the hints that FUF_Helper reads and sets by name.
/// </summary>
public class FUFStatus
{
	public int NextMission;
	public bool IsFinished;
	public bool WasFactionChoosen;
	public bool WasSkillUsedThirdMission;
	public bool WasMinizoomOpen;
	public bool UserTriedToUseSkillInFirstRound;
	public bool UserTriedUseUsedSkill;
	public bool UserTriedToUseTwoSkills;
}
