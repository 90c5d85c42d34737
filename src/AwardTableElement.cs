/*
 * Builds and tears down one reward cell of a dynamic table from an AwardTableData. DoInitialize
 * first sets the background, points label and claim button through SetState. It then creates one
 * reward object per award id, lays the rewards out across the cell, and records any cards in
 * cardsToPush under a sequence number shared by all instances. DoClear undoes this and hands the
 * cards back to CardManager, and ReplaceRewardAtSlot swaps a single slot in place. ClaimReward
 * claims the daily-quest tier keyed by the cell's points, then clears and re-initializes the cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using P31RestKit.Signals;
using UnityEngine;

public class AwardTableElement : DynamicTableElement
{
	public List<GameObject> Rewards;

	public AwardExtraContent AditionalContent;

	public GameRewardsCreator creator;

	public AwardElementOverlay Background;

	public Vector3 sizeOfRowAndColumn;

    public Dictionary<int, Card> cardsToPush = new Dictionary<int, Card>();

    /// <summary>
    /// Static, so card keys stay distinct across every AwardTableElement; it only grows, and the
    /// first key handed out is 1.
    /// </summary>
    private static int cardNumberSequence = 0;

	public int rewardCount;

	public RectangleButton ClaimButton;

	protected override void DoInitialize(DynamicTableElementData data)
	{
		AwardTableData awardTableData = data as AwardTableData;
        // A fresh dictionary per initialization; DoClear has already pushed and cleared the
        // previous one's cards.
        cardsToPush = new Dictionary<int, Card>();
		SetState(awardTableData);
		Rewards = new List<GameObject>();
		rewardCount = awardTableData.awardsIds.Length;
		for (int i = 0; i < rewardCount; i++)
		{
			Award award;
			// With a tier whose AwardsList is set, the award comes from that list at index i
			// rather than by id, so AwardsList needs at least awardsIds.Length entries; a separate
			// clone is kept on the holder as overridenAward.
			if (awardTableData.RewardsTier != null && awardTableData.RewardsTier.AwardsList != null)
			{
				award = awardTableData.RewardsTier.AwardsList[i].Clone();
				Rewards.Add(creator.GetAward(award));
				Rewards[i].GetComponent<AwardHolder>().overridenAward = award.Clone();
			}
			else
			{
				award = AwardsInterface.GetAwardById(awardTableData.awardsIds[i]);
				Rewards.Add(creator.GetAward(award));
			}
			Rewards[i].transform.parent = base.transform;
			Rewards[i].transform.localPosition = Vector3.zero;
			Rewards[i].GetComponent<AwardHolder>().slot = i;
			// A card inside the reward is stored under the next sequence number, which is also
			// written to the holder's cardId so ReplaceRewardAtSlot can find and push it later.
			Card componentInChildren = Rewards[i].GetComponentInChildren<Card>();
			if (componentInChildren != null)
			{
                cardNumberSequence++;
                cardsToPush.Add(cardNumberSequence, componentInChildren);
                Rewards[i].GetComponent<AwardHolder>().cardId = cardNumberSequence;
			}
			// Only CardPick awards of a daily tier get a pick button, driven by the tier's claim
			// and pick flags.
			if (awardTableData.RewardsTier != null && award.Type == AwardType.CardPick)
			{
				SetButtonState(Rewards[i].GetComponent<AwardHolder>(), awardTableData.RewardsTier.CanBeClaimed, awardTableData.RewardsTier.IsClaimed, awardTableData.RewardsTier.CanCardBePicked);
			}
			// Centers the reward on the background at a horizontal fraction from
			// GetNextRewardPositon and at 0.45 vertically; with three rewards, slot 0 goes to 0.2.
			PositionHelper.AdjustElement(Rewards[i], PositionHelper.Center, Background.Background.gameObject, new Vector3(GetNextRewardPositon(i), 0.45f, 0f), new Axis[2] { Axis.X, Axis.Y });
		}
	}

	/// <summary>
	/// Claimable or already claimed shows an active button with empty text and the last flag true;
	/// otherwise a pickable card gets an active button whose text depends on whether the award has
	/// fewer than 3 parameters, and anything else gets a nonactive button.
	/// </summary>
	private void SetButtonState(AwardHolder holder, bool canBeClaimed, bool isClaimed, bool canBePicked)
	{
		if (canBeClaimed || isClaimed)
		{
			holder.ChangeMyButtonState(string.Empty, ProcedurallyColoredButton.ColorSet.Red, ButtonState.Active, true);
		}
		else if (canBePicked)
		{
			if (holder.GetAward().parameters.Count < 3)
			{
				holder.ChangeMyButtonState(LanguageManager.Instance.Text[Sheet.Interface, 818], ProcedurallyColoredButton.ColorSet.Red, ButtonState.Active, false);
			}
			else
			{
				holder.ChangeMyButtonState(LanguageManager.Instance.Text[Sheet.Interface, 843], ProcedurallyColoredButton.ColorSet.Red, ButtonState.Active, false);
			}
		}
		else
		{
			holder.ChangeMyButtonState(LanguageManager.Instance.Text[Sheet.Interface, 818], ProcedurallyColoredButton.ColorSet.Red, ButtonState.Nonactive, false);
		}
	}

	protected override void DoClear()
	{
		for (int i = 0; i < Rewards.Count; i++)
		{
			// Children are reactivated first, since GetComponentInChildren without includeInactive
			// skips inactive objects and the button, card and counter below would otherwise be
			// missed.
			GameObjectHelper.SetActiveRecursively(Rewards[i], true);
			RectangleButton componentInChildren = Rewards[i].GetComponentInChildren<RectangleButton>();
			if (componentInChildren != null)
			{
				UnityEngine.Object.Destroy(componentInChildren.gameObject);
			}
			Transform transform = Rewards[i].transform.FindChild("Counter");
			if (transform != null)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			Card componentInChildren2 = Rewards[i].GetComponentInChildren<Card>();
			if (componentInChildren2 != null)
			{
				// The card is unparented before its reward is destroyed, so it survives the
				// Destroy and can be pushed back to CardManager below.
				componentInChildren2.gameObject.transform.parent = null;
				transform = componentInChildren2.transform.FindChild("Circle");
				if (transform != null)
				{
					UnityEngine.Object.Destroy(transform.gameObject);
				}
			}
			if (Rewards[i].name.Contains("Booster"))
			{
				// Booster rewards, recognized by name, free the texture of their BoosterImage
				// child before the object goes.
				ResourcesHelper.UnloadAsset(Rewards[i].transform.FindChild("BoosterImage").GetComponent<Renderer>().material.mainTexture, false);
			}
			UnityEngine.Object.Destroy(Rewards[i]);
		}
        foreach (KeyValuePair<int, Card> to in cardsToPush)
        {
            CardManager.Instance.PushCard(to.Value);
        }
		cardsToPush.Clear();
		Rewards.Clear();
	}

	/// <summary>
	/// The new reward takes the old one's parent and position with z set to -0.01. The old slot's
	/// button is destroyed, so the slot must hold a RectangleButton.
	/// </summary>
	public AwardHolder ReplaceRewardAtSlot(GameObject newReward, int slot)
	{
		newReward.transform.parent = Rewards[slot].transform.parent;
		newReward.transform.localPosition = this.Rewards[slot].transform.localPosition.getWithZ(-0.01f);
		newReward.GetComponent<AwardHolder>().slot = slot;
		UnityEngine.Object.Destroy(Rewards[slot].GetComponentInChildren<RectangleButton>().gameObject);
		AwardHolder component = Rewards[slot].GetComponent<AwardHolder>();
		// A tracked card is pushed back and dropped from cardsToPush, and its Circle child is
		// removed; a reward without a card id is destroyed outright.
		if (component.cardId != -1)
		{
			Transform transform = Rewards[slot].transform.GetChild(0).transform.FindChild("Circle");
			if (transform != null)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			CardManager.Instance.PushCard(cardsToPush[component.cardId]);
			cardsToPush.Remove(component.cardId);
		}
		else
		{
			UnityEngine.Object.Destroy(Rewards[slot]);
		}
        // The new reward is registered under a fresh sequence number, the same way DoInitialize
        // tracks cards.
        cardNumberSequence++;
        cardsToPush.Add(cardNumberSequence, newReward.GetComponentInChildren<Card>());
        newReward.GetComponent<AwardHolder>().cardId = cardNumberSequence;
        Rewards[slot] = newReward;
		return newReward.GetComponent<AwardHolder>();
	}

	public void ClaimReward()
	{
		DailyQuestRewardsTier value = null;
		// Tiers of the current cycle are keyed by points, and a cell whose Points match no tier
		// claims nothing.
		if (!DailyQuestInterface.GetCurrentRewardsCycle().RewardTiers.TryGetValue((Data as AwardTableData).Points, out value))
		{
			return;
		}
		// Posts the claim event with the tier index and cycle id as string pairs before the claim
		// request is made.
		SwrveEventsDictionary.TAVERN_DAILY_QUESTS_MILESTONE_CLAIMED.post(new Tuple<string, string>[2]
		{
			new Tuple<string, string>("tier", value.Index.ToString()),
			new Tuple<string, string>("cycle", DailyQuestInterface.GetCurrentRewardsCycle().Id.ToString())
		});
		DailyQuestInterface.ClaimRewardsTier(value, null, true, true, delegate
		{
			AwardTableData awardTableData = Data as AwardTableData;
			// State 1 gives the silver label and removes the claim button; the cell's rewards are
			// cleared and drawn anew.
			awardTableData.awardState = 1;
			DoClear();
			Initialize(awardTableData);
		});
	}

	/// <summary>
	/// Gives the horizontal fraction of the cell for reward i. Two rewards sit at 0.3 and 0.7, and
	/// three at 0.2, 0.5 and 0.8, with index 1 falling through to 0.5. Any other count puts each
	/// reward at 0.5.
	/// </summary>
	private float GetNextRewardPositon(int i = 0)
	{
		if (rewardCount == 2)
		{
			if (i == 0)
			{
				return 0.3f;
			}
			return 0.7f;
		}
		if (rewardCount == 3)
		{
			if (i == 0)
			{
				return 0.2f;
			}
			if (i == 2)
			{
				return 0.8f;
			}
		}
		return 0.5f;
	}

	private void SetState(AwardTableData realData)
	{
		// The background width is the per-reward size times the reward count; for example, x 0.2
		// with three ids gives 0.6.
		Background.Init(base.transform, (AwardElementOverlay.AwardState)realData.awardState, realData.isSpecial, MainMenuManager.Instance.MenuCamera, sizeOfRowAndColumn.withX(sizeOfRowAndColumn.x * (float)realData.awardsIds.Length));
		// Points of -1, the constructor default, hide the points label; otherwise the label's
		// color follows awardState: 2 is gold, 1 is silver, and anything else is beige.
		if (realData.Points != -1)
		{
			AditionalContent.gameObject.SetActive(true);
			AditionalContent.SetText(realData.Points, 2f, (realData.awardState == 2) ? TextMeshWrapper.ColorTable.Gold : ((realData.awardState == 1) ? TextMeshWrapper.ColorTable.Silver : TextMeshWrapper.ColorTable.Beige));
			AditionalContent.SetSpecial(realData.isSpecial ? LanguageManager.Instance.Text[Sheet.Interface, 788] : string.Empty);
			AditionalContent.FitToBox(Background.Background.gameObject);
		}
		else
		{
			AditionalContent.gameObject.SetActive(false);
		}
		// State 2 gets a claim button, and any other state removes an existing one.
		if (realData.awardState == 2)
		{
			CreateClaimButton();
		}
		else if (ClaimButton != null)
		{
			UnityEngine.Object.Destroy(ClaimButton.gameObject);
		}
	}

	private void CreateClaimButton()
	{
		// Built at most once per cell: a green medium button set to HiperActive, placed at z -0.2
		// over the rewards.
		if (ClaimButton == null)
		{
			ClaimButton = RectangleButton.Create(base.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.M);
			ClaimButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 826]);
			ClaimButton.ChangeState(ButtonState.HiperActive);
			ClaimButton.transform.localPosition = new Vector3(0f, 0f, -0.2f);
		}
	}
}
