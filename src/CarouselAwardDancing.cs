/*
 * Fills one carousel cell with its rewards. Each award id gets an empty wrapper object named after
 * the created award, placed along the row with a shadow beneath it, and the award itself is
 * parented inside. Cards found in awards are collected in cardsToPush, and cells holding a Card or
 * GoldDoubler gain a transparent touch box the size of the cell. DoClear removes the touch box,
 * returns the cards to CardManager, unloads booster textures and destroys the wrappers.
 * cardsToPush is never created here, so it must be assigned before the first DoInitialize.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarouselAwardDancing : DynamicTableHorizontalCarouselAlikeElement
{
	public List<GameObject> Rewards;

	public GameRewardsCreator creator;

	public List<Card> cardsToPush;

	public Vector3 sizeOfRowAndColumn;

	public int rewardCount;

	/// <summary>
	/// Holds only the last shadow made; earlier shadows are children of their wrappers and are
	/// destroyed with them.
	/// </summary>
	private GameObject shadow;

	protected override void DoInitialize(DynamicTableElementData data)
	{
		AwardTableData awardTableData = data as AwardTableData;
		Rewards = new List<GameObject>();
		rewardCount = awardTableData.awardsIds.Length;
		for (int i = 0; i < awardTableData.awardsIds.Length; i++)
		{
			GameObject realObject = new GameObject();
			GameObject award = creator.GetAward(new AwardData(new Award[1] { AwardsInterface.GetAwardById(awardTableData.awardsIds[i]) }), 0);
			realObject.name = award.name;
			Rewards.Add(realObject);
			Rewards[i].transform.parent = base.transform;
			// Reassigned on every pass, so the last reward's wrapper ends up as the resizable
			// object.
			base.ResizableObject = Rewards[i].transform;
			// Offsets each wrapper from the cell center. With two rewards and a cell width
			// fraction of 0.22, slot 0 sits at (0.25 - 0.5) * 0.22 = -0.055 of the camera width.
			Rewards[i].transform.localPosition = new Vector3((GetNextRewardPositon(i) - 0.5f) * sizeOfRowAndColumn.x * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x, 0f, 0f);
			SetUpShadow(i);
			Card componentInChildren = award.GetComponentInChildren<Card>();
			if (componentInChildren != null)
			{
				cardsToPush.Add(componentInChildren);
			}
			if (AwardsInterface.GetAwardById(awardTableData.awardsIds[i]).Type == AwardType.Card || AwardsInterface.GetAwardById(awardTableData.awardsIds[i]).Type == AwardType.GoldDoubler)
			{
				// The touch box is added once per element and resized on later passes, always to
				// the cell's fraction of the camera size.
				ProcedurallyAnimatedButton procedurallyAnimatedButton = base.gameObject.GetComponent<ProcedurallyAnimatedButton>();
				if (procedurallyAnimatedButton == null)
				{
					procedurallyAnimatedButton = base.gameObject.AddComponent<ProcedurallyAnimatedButton>();
				}
				procedurallyAnimatedButton.TouchBoxWidth = sizeOfRowAndColumn.x * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x;
				procedurallyAnimatedButton.TouchBoxHeight = sizeOfRowAndColumn.y * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y;
				procedurallyAnimatedButton.IsTransparent = true;
			}
			award.transform.parent = realObject.transform;
			award.transform.localPosition = Vector3.zero;
		}
	}

	private void SetUpShadow(int i)
	{
		shadow = creator.GetShadow();
		shadow.GetComponent<Renderer>().enabled = true;
		shadow.transform.parent = Rewards[i].transform;
		// Shadow width eases from 1.6 to 1.3 cell widths between the 3:4 and 9:16 aspect ratios,
		// its height is 0.07 of the row, and it sits just below the wrapper's center.
		PositionHelper.AdjustSize(shadow, MainMenuManager.Instance.MenuCamera, new Vector3(ConvertHelper.LerpBetween(1.6f, 1.3f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * sizeOfRowAndColumn.x, 0.07f * sizeOfRowAndColumn.y), Axis.X, Axis.Y);
		shadow.transform.localPosition = new Vector3(0f, ConvertHelper.LerpBetween(-0.496f, -0.56f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0f);
	}

	private float GetNextRewardPositon(int i = 0)
	{
		if (rewardCount == 2)
		{
			if (i == 0)
			{
				return 0.25f;
			}
			return 0.75f;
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

	protected override void DoClear()
	{
		Object.Destroy(shadow);
		ProcedurallyAnimatedButton button = base.gameObject.GetComponent<ProcedurallyAnimatedButton>();
		if (button != null)
		{
			// Removed immediately, so a DoInitialize in the same frame finds no button and adds a
			// fresh one.
			Object.DestroyImmediate(button);
		}
		for (int i = 0; i < cardsToPush.Count; i++)
		{
			CardManager.Instance.PushCard(cardsToPush[i]);
		}
		for (int j = 0; j < Rewards.Count; j++)
		{
			// Rewards holds the wrapper objects, which are named after the award they hold.
			if (Rewards[j].name.Contains("Booster"))
			{
				// The image sits under the award child, whose name the wrapper copies, hence the
				// name-based path.
				ResourcesHelper.UnloadAsset(Rewards[j].transform.FindChild(Rewards[j].name + "/BoosterImage").GetComponent<Renderer>().material.mainTexture, false);
			}
			Object.Destroy(Rewards[j]);
		}
		cardsToPush.Clear();
		Rewards.Clear();
	}
}
