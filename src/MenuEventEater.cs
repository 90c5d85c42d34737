/// <summary>
/// Takes the presses inside its touch box and does nothing with them, so that the elements behind it get
/// none; made transparent, it lets them through.
/// </summary>
public class MenuEventEater : MenuElement
{
	public override bool CheckEvent(MenuEvent e)
	{
		return e.Type == MenuEventType.Press && IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y);
	}
}
