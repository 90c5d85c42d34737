/*
 * Maps string flag names to the FUF_Status booleans of a user for reading and writing. The
 * overloads without a user act on the current user.
 */
using UnityEngine;

public static class FUF_Helper
{
	public static bool GetBool(string parameter)
	{
		return GetBool(UserInterface.CurrentUser, parameter);
	}
	
	public static bool GetBool(User user, string parameter)
	{
		// An unknown name reads as false.
		switch (parameter)
		{
			case "FUF_SKILL_USED_THIRD_MISSION":
				return user.FUF_Status.WasSkillUsedThirdMission;
			case "FUF_WAS_MINIZOOM_OPEN":
				return user.FUF_Status.WasMinizoomOpen;
			case "FUF_USER_TRY_USE_SKILL_FIRST_ROUND":
				return user.FUF_Status.UserTriedToUseSkillInFirstRound;
			case "FUF_USER_TRY_USE_USED_SKILL":
				return user.FUF_Status.UserTriedUseUsedSkill;
			case "FUF_USER_TRY_USE_TWO_SKILLS":
				return user.FUF_Status.UserTriedToUseTwoSkills;
		}
		return false;
	}
	
	public static void SetBool(string parameter, bool value)
	{
		SetBool(UserInterface.CurrentUser, parameter, value);
	}
	
	public static void SetBool(User user, string parameter, bool value)
	{
		// An unknown name is ignored and nothing is written.
		switch (parameter)
		{
		case "FUF_SKILL_USED_THIRD_MISSION":
			user.FUF_Status.WasSkillUsedThirdMission = value;
			break;
			
		case "FUF_WAS_MINIZOOM_OPEN":
			user.FUF_Status.WasMinizoomOpen = value;
			break;
			
		case "FUF_USER_TRY_USE_SKILL_FIRST_ROUND":
			user.FUF_Status.UserTriedToUseSkillInFirstRound = value;
			break;

		case "FUF_USER_TRY_USE_USED_SKILL":
			user.FUF_Status.UserTriedUseUsedSkill = value;
			break;
			
		case "FUF_USER_TRY_USE_TWO_SKILLS":
			user.FUF_Status.UserTriedToUseTwoSkills = value;
			break;
		}
	}
}
