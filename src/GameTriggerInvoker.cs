using System.Collections.Generic;

/// <summary>
/// Watches the game's messages for the moments of its triggers (the ones IsTriggerMatching takes
/// from the mission's actions) and runs each trigger through GameManager.RunTrigger.
/// </summary>
public abstract class GameTriggerInvoker : GameComponent
{
	protected List<GameTrigger> triggers = new List<GameTrigger>();

	public abstract bool IsTriggerMatching(GameTrigger trigger);

	/// <summary>Takes the trigger when it is one of this invoker's kind.</summary>
	public void AddTrigger(GameTrigger trigger)
	{
		if (IsTriggerMatching(trigger))
			triggers.Add(trigger);
	}

	public override GameComponent Clone()
	{
		GameTriggerInvoker copy = (GameTriggerInvoker)MemberwiseClone();
		copy.triggers = new List<GameTrigger>(triggers);
		return copy;
	}
}
