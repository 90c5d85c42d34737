/// <summary>
/// Eight game kinds, from Mission at zero to StubMutiplayer at seven.
/// </summary>
public enum GameType
{
	Mission,
	Casual,
	Ranking,
	Friend,
	FUF,
	Test,
	Stub,
	StubMutiplayer
}
