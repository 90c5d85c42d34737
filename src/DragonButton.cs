/// <summary>
/// The special events that the game's buttons send to their menu (Button's SPECIAL_EVENT values).
/// </summary>
public static class DragonButton
{
	public enum Action
	{
		/// <summary>The button was released over itself: a click.</summary>
		ButtonUp = Button.SPECIAL_EVENT_CLICK
	}
}
