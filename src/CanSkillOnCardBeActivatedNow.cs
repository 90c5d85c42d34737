/// <summary>
/// Predicate type over a single card that returns true or false.
/// </summary>
public delegate bool CanSkillOnCardBeActivatedNow(Card card);
