/*
 * Makes the object that shows one reward in reward tables, carousels and windows. The Rewards
 * prefab carries this component and a template for each look of reward. GetAward makes an empty
 * root named "Award_<kind>" (tables look for "Booster", "_Card" and "_Pick" in it), puts under it a
 * copy of the template for the award's type at that type's scale, a Counter text with the amount
 * or count (empty under a feature, for its name), and a shadow at ShadowYPosition, and gives it an
 * AwardHolder. Card rewards show a card taken from CardManager's pool, as the first child, with a
 * Circle behind it; the tables hand the card back when they clear the reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameRewardsCreator : MonoBehaviour
{
	public GameObject GoldTemplate;
	public GameObject ShardsTemplate;
	/// <summary>Its copy is the BoosterImage child of the reward; its material takes the booster's art.</summary>
	public GameObject BoosterTemplate;
	public GameObject GoldDoublerTemplate;
	/// <summary>Card backs, shown for random cards and for card picks not picked yet.</summary>
	public GameObject RandomCardsTemplate;
	/// <summary>Its sprite is set to "feature_&lt;feature id&gt;".</summary>
	public tk2dSprite FeatureTemplate;
	public GameObject CircleTemplate;
	public TextMeshWrapper CounterTemplate;
	/// <summary>Its renderer is off; GetAward turns it on for the shadows it places.</summary>
	public GameObject ShadowTemplate;

	public Vector3 GoldScale = Vector3.one;
	public Vector3 ShardsScale = Vector3.one;
	public Vector3 CardScale = Vector3.one;
	public Vector3 BoosterScale = Vector3.one;
	public Vector3 GoldDoublerScale = Vector3.one;
	public Vector3 RandomCardsScale = Vector3.one;
	/// <summary>Scale of the circle behind a card, relative to the card.</summary>
	public float cardsCircleScale = 1f;
	/// <summary>Local position of a reward's shadow; far away puts it out of sight.</summary>
	public Vector3 ShadowYPosition;
	/// <summary>Local offset of the gold art in its reward.</summary>
	public Vector3 goldShift;
	/// <summary>Local offset of the shards (diamonds) art in its reward.</summary>
	public Vector3 DiamondOffset;
	/// <summary>Rewards start transparent, for a show animation to fade them in.</summary>
	public bool PrepareForShowAnimation = true;

	public GameObject GetAward(AwardData awards, int index)
	{
		return GetAward(awards.Awards[index]);
	}

	public GameObject GetAward(Award award)
	{
		GameObject root = new GameObject("Award_" + award.Type);
		GameObject art = null;
		string counter = null;
		switch (award.Type)
		{
			case AwardType.Gold:
				art = AddArt(root, GoldTemplate, GoldScale, goldShift);
				counter = award.parameters[0].ToString();
				break;
			case AwardType.Shard:
				art = AddArt(root, ShardsTemplate, ShardsScale, DiamondOffset);
				counter = award.parameters[0].ToString();
				break;
			case AwardType.ShardAndGold:
				AddArt(root, GoldTemplate, GoldScale, goldShift);
				art = AddArt(root, ShardsTemplate, ShardsScale, DiamondOffset);
				break;
			case AwardType.Booster:
				art = AddArt(root, BoosterTemplate, BoosterScale, Vector3.zero);
				art.name = "BoosterImage";
				art.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("Boosters/" + award.parameters[0]);
				counter = Count(award.parameters.Count);
				break;
			case AwardType.GoldDoubler:
				art = AddArt(root, GoldDoublerTemplate, GoldDoublerScale, Vector3.zero);
				break;
			case AwardType.Feature:
				art = AddArt(root, FeatureTemplate.gameObject, Vector3.one, Vector3.zero);
				art.GetComponent<tk2dSprite>().SetSprite("feature_" + award.parameters[0]);
				counter = string.Empty; // the text under it, which the caller fills with the feature's name
				break;
			case AwardType.Card:
				// Built either from cards or from card ids.
				List<CardData> cards = award.cards.Count > 0 ? award.cards : award.GetCardFromReward();
				art = AddCard(root, cards[0]);
				counter = Count(cards.Count);
				break;
			case AwardType.CardPick:
				root.name = "Award_Pick";
				art = award.parameters.Count > 2 ? AddCard(root, award.GetCardFromReward()[0]) : AddArt(root, RandomCardsTemplate, RandomCardsScale, Vector3.zero);
				counter = Count(award.parameters[0]);
				break;
			case AwardType.RandomCard:
				art = AddArt(root, RandomCardsTemplate, RandomCardsScale, Vector3.zero);
				counter = Count(award.parameters.Count / 4);
				break;
		}
		if (counter != null)
		{
			TextMeshWrapper text = Instantiate(CounterTemplate);
			text.name = "Counter";
			text.transform.parent = root.transform;
			text.Text = counter;
			PositionHelper.AdjustElement(text.gameObject, PositionHelper.Top, art, PositionHelper.Bottom, Axis.X, Axis.Y);
		}
		GameObject shadow = GetShadow();
		shadow.GetComponent<Renderer>().enabled = true;
		shadow.transform.parent = root.transform;
		shadow.transform.localPosition = ShadowYPosition;
		root.AddComponent<AwardHolder>().Initialize(award, this);
		if (PrepareForShowAnimation)
		{
			GameObjectHelper.SetVisibilityRecursively(root, 0f);
		}
		return root;
	}

	/// <summary>A copy of the shadow template, its renderer still off.</summary>
	public GameObject GetShadow()
	{
		GameObject shadow = Instantiate(ShadowTemplate);
		shadow.name = "Shadow";
		return shadow;
	}

	private static GameObject AddArt(GameObject root, GameObject template, Vector3 scale, Vector3 offset)
	{
		GameObject art = Instantiate(template);
		art.name = template.name;
		art.SetActive(true);
		art.transform.parent = root.transform;
		art.transform.localPosition = offset;
		art.transform.localScale = scale;
		return art;
	}

	private GameObject AddCard(GameObject root, CardData data)
	{
		Card card = CardManager.Instance.PopCard();
		card.Initialize(data);
		card.transform.parent = root.transform;
		card.transform.localPosition = Vector3.zero;
		card.transform.localScale = CardScale;
		GameObject circle = Instantiate(CircleTemplate);
		circle.name = "Circle";
		circle.transform.parent = card.transform;
		circle.transform.localPosition = new Vector3(0, 0, 0.01f);
		circle.transform.localScale = Vector3.one * cardsCircleScale;
		return card.gameObject;
	}

	/// <summary>"x3" for three; nothing for a single one.</summary>
	private static string Count(int count)
	{
		return count > 1 ? "x" + count : null;
	}
}
