/// <summary>
/// Takes number 0 if it is game.Options.Players[0], else 1, sets the opponent to the other, then
/// calls the DoInitialize hook.
/// </summary>
public class Player : GameListenerAdapter
{
	public Player ()
	{
	}

	public int PlayerNumber { get; private set; }
	public int OpponentNumber { get; private set; }

	public override void Initialize(GameManager game)
	{
		if (this == game.Options.Players[0])
		{
			PlayerNumber = 0;
			OpponentNumber = 1;
		}
		else
		{
			PlayerNumber = 1;
			OpponentNumber = 0;
		}

		DoInitialize(game);
    }

    protected virtual void DoInitialize(GameManager game)
    {
    }
}
