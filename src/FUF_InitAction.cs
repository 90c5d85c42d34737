/// <summary>
/// Two initial actions: PLAYER_PUT_CARD at zero and AI_PUT_CARD at one.
/// </summary>
public enum FUF_InitAction
{
	PLAYER_PUT_CARD,
	AI_PUT_CARD
}
