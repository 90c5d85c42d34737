/// <summary>
/// Fifteen trigger points, from BeforeGameStarted at zero to Message at fourteen, numbered by their
/// declared order.
/// </summary>
public enum GameTriggerType
{
	BeforeGameStarted,
	BeforeCardPut,
	BeforeDuel,
	AfterCardPut,
	BeforeSkill,
	OnBeginRound,
	AfterBeginRound,
	OnEndRound,
	ManualActivationFailed,
	AfterCardsRandom,
	Periodic,
	MinizoomOpen,
	MinizoomClosed,
	SkillArgumentSelection,
	Message
}
