/*
 * Sits on each reward object that GameRewardsCreator makes. It keeps the award shown and the
 * creator that made it, the reward's slot in its table cell, the key of its pooled card in that
 * cell (-1 for none), and the card-pick button under the reward.
 */
using UnityEngine;

public class AwardHolder : MonoBehaviour
{
	public int slot;
	public int cardId = -1;
	/// <summary>Set for the awards of a tier; GetAward returns it instead of the award shown.</summary>
	public Award overridenAward;

	private Award award;
	private GameRewardsCreator creator;
	private RectangleButton button;

	public void Initialize(Award award, GameRewardsCreator creator)
	{
		this.award = award;
		this.creator = creator;
	}

	public Award GetAward()
	{
		return overridenAward ?? award;
	}

	public GameRewardsCreator GetCreator()
	{
		return creator;
	}

	/// <summary>
	/// Sets the text, colour and state of the card-pick button, first creating it under the reward:
	/// it is named "pick", the name DailyQuestTab opens the card picker for. hide turns the button off.
	/// </summary>
	public void ChangeMyButtonState(string text, ProcedurallyColoredButton.ColorSet color, ButtonState state = ButtonState.Active, bool hide = false)
	{
		if (button == null)
		{
			// The reward's bottom, leaving out its shadow (the daily track pushes it far away).
			Bounds? parts = null;
			foreach (Renderer part in GetComponentsInChildren<Renderer>())
				if (part.name != "Shadow") { Bounds b = parts ?? part.bounds; b.Encapsulate(part.bounds); parts = b; }
			Bounds reward = parts ?? new Bounds(transform.position, Vector3.zero);
			Vector3 bottom = new Vector3(reward.center.x, reward.min.y, reward.center.z);
			button = RectangleButton.Create(transform, color, RectangleButton.Size.M);
			button.name = "pick";
			PositionHelper.Move(button.gameObject, bottom - PositionHelper.GetPosition(button.gameObject, PositionHelper.GetCompoundSize, PositionHelper.GetCompoundCenter, PositionHelper.Top), Axis.X, Axis.Y);
		}
		button.SetColor(color);
		button.SetText(text);
		button.ChangeState(state);
		button.gameObject.SetActive(!hide);
	}
}
