using System.Collections.Generic;

/// <summary>
/// Packs cards into int arrays for the profile and the messages of a match, and unpacks them. A list starts with
/// its flags (1: each card carries its value; 2: each skill carries its state); then each card gives its id, its
/// value when flagged, its number of skills and, for each skill, its id and its state when flagged. An unpacked
/// card is its configured card (CardsInterface, by the id less the hero clone bits) with the packed id and skills.
/// The format of profiles before version 1 holds only the card ids.
/// </summary>
public static class PlayerInfoHelper
{
	private const int WITH_VALUES = 1;
	private const int WITH_SKILL_STATES = 2;

	/// <summary>A null card packs to an empty array, which UnpackCard reads back as null.</summary>
	public static int[] PackCard(CardData card)
	{
		return card == null ? new int[0] : PackCardList(new CardData[] { card });
	}

	public static CardData UnpackCard(int[] data, CardFraction faction)
	{
		return data.Length == 0 ? null : UnpackCardList(data, faction)[0];
	}

	/// <summary>
	/// withValues keeps each card's value, which depends on its owner's faction, for a player of another faction
	/// to read; without it the reader values the cards for the faction it gives.
	/// </summary>
	public static int[] PackCardList(CardData[] cards, bool withValues = false, bool withSkillStates = false)
	{
		int flags = (withValues ? WITH_VALUES : 0) | (withSkillStates ? WITH_SKILL_STATES : 0);
		List<int> data = new List<int>();
		data.Add(flags);
		foreach (CardData card in cards)
		{
			data.Add(card.Id);
			if (withValues)
			{
				data.Add(card.Value);
			}
			data.Add(card.Skills.Count);
			foreach (Skill skill in card.Skills)
			{
				data.Add(skill.Id);
				if (withSkillStates)
				{
					data.Add((int)skill.SkillState);
				}
			}
		}
		return data.ToArray();
	}

	/// <summary>
	/// Cards packed without their values are valued for faction (the owner's). oldFormat reads a list of card ids,
	/// as profiles before version 1 hold them.
	/// </summary>
	public static CardData[] UnpackCardList(int[] data, CardFraction faction = CardFraction.None, bool oldFormat = false)
	{
		List<CardData> cards = new List<CardData>();
		if (oldFormat)
		{
			foreach (int id in data)
			{
				CardData card = CreateCard(id);
				card.Value = card.GetCardValue(faction);
				cards.Add(card);
			}
			return cards.ToArray();
		}

		int flags = data[0];
		int position = 1;
		while (position < data.Length)
		{
			CardData card = CreateCard(data[position++]);
			int value = (flags & WITH_VALUES) != 0 ? data[position++] : 0;
			int skillCount = data[position++];
			card.Skills = new List<Skill>(skillCount);
			for (int i = 0; i < skillCount; ++i)
			{
				Skill skill = SkillsInterface.GetSkillById(data[position++]).Clone();
				if ((flags & WITH_SKILL_STATES) != 0)
				{
					skill.SkillState = (Skill.State)data[position++];
				}
				card.Skills.Add(skill);
			}
			card.Value = (flags & WITH_VALUES) != 0 ? value : card.GetCardValue(faction);
			cards.Add(card);
		}
		return cards.ToArray();
	}

	private static CardData CreateCard(int id)
	{
		CardData card = CardsInterface.GetCardById(id & ~CardData.HeroCloneMask).Clone();
		card.Id = id;
		return card;
	}
}
