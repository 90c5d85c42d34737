/// <summary>
/// Battle stages in order: before the battle, three duels, then after it.
/// </summary>
public enum BattlePhase
{
	BeforeBattle,
	Duel1,
	Duel2,
	Duel3,
	AfterBattle
}
