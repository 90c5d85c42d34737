/*
 * Applies a mission's disable flags once, when the game starts, by deactivating GUI objects. These
 * are the multiplier, both avatars' health text and background, each child of both avatars' right
 * bars, the value text of each player's three table slots, and both stack slots.
 */
using UnityEngine;

/// <summary>
/// Hides parts of the game GUI at game start, as set by the mission's FUF_DisableElements; disabled skill
/// activations are not offered to the device player.
/// </summary>
public class FUF_GameComponent : GameComponent
{
	/// <summary>
	/// The same FUF_DisableElements object held by the mission's FUF_Data; it is read only at game
	/// start.
	/// </summary>
	private FUF_DisableElements toDisable;
	public FUF_GameComponent(FUF_DisableElements toDisable)
	{
		this.toDisable = toDisable;
	}
	
	public override void OnGameStarted(GameManager game, int startingPlayer, bool specifiedInitialState)
	{
		if (toDisable.HideMultiplierOnBegin)
		{
			GameGui.Instance.Multiplier.gameObject.SetActive(false);
		}
		
		if (toDisable.DisableAvatarsHP)
		{
			GameGui.Instance.OpponentAvatar.HealthValueText.gameObject.SetActive(false);
			GameGui.Instance.PlayerAvatar.HealthValueText.gameObject.SetActive(false);
			GameGui.Instance.OpponentAvatar.HealthBackground.SetActive(false);
			GameGui.Instance.PlayerAvatar.HealthBackground.SetActive(false);
		}
		
		// The right bars of both avatars are emptied, while the filter below covers only the
		// device player's interface.
		if (toDisable.DisableSkillsActivations)
		{
			for (int i = 0; i < GameGui.Instance.PlayerAvatar.RightBar.transform.childCount; i++)
				(GameGui.Instance.PlayerAvatar.RightBar.transform.GetChild(i)).gameObject.SetActive(false);
			
			for (int i = 0; i < GameGui.Instance.OpponentAvatar.RightBar.transform.childCount; i++)
				(GameGui.Instance.OpponentAvatar.RightBar.transform.GetChild(i)).gameObject.SetActive(false);
			
			// A tap on a table card offers no skill either.
			game.Options.Interfaces[game.Options.DevicePlayer].SetChoiceFilter(delegate(GameManager g, PlayerChoiceInfo info) {
				return info.Subtype != ChoiceSubtype.SkillActivation;
			});
		}
		
		if (toDisable.DisableSlotValues)
		{
			// Two players with three table slots each are assumed.
			for (int p = 0; p < 2; p++)
			{
			    for (int n = 0; n < 3; n++)
				{
					GameGuiSlot slot = GameGui.Instance.Players[p].TableSlots[n];
					slot.ValueText.gameObject.SetActive(false);
				}
			}
		}
		
		if (toDisable.DisableStacks)
		{
			GameGui.Instance.Players[0].StackSlot.gameObject.SetActive(false);
			GameGui.Instance.Players[1].StackSlot.gameObject.SetActive(false);
		}
	}
	
	public override GameComponent Clone()
	{
		return null;
	}
	
}
