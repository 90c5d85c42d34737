using UnityEngine;

/// <summary>
/// A match in play. The skills take it as the match they look into (Skill.GetSkillRange, Skill.GetAlertId); the
/// match itself comes with the matches issue.
/// </summary>
public class GameManager : MonoBehaviour
{
}
