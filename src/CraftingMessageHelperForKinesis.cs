/*
 * Builds a Crafting message for the CardBalance stream for a hero card and the mercenary card used
 * on it; a non-hero card yields null.
 */
using System;
using SimpleJSON;

public class CraftingMessageHelperForKinesis
{
	public CraftingMessageHelperForKinesis ()
	{
	}

	public static JSONNode prepareMessageForCrafting(CardData hero, CardData mercenary){

		if (hero.Type != CardType.Hero)
			return null;

		// crafting_lvl starts at 1 and gains one for each skill the hero carries beyond its
		// catalog definition, so a hero with two added skills reports 3.
		int crafting_level = 1;

		JSONClass data = new JSONClass ();
		JSONArray skill_list = new JSONArray ();
		CardData real_hero_card = CardsInterface.GetCardById (hero.Id);

		foreach (Skill s in DeckMessageHelperForKinesis.get_added_skills_from_hero(hero)) {
			skill_list [-1] = new JSONData (s.Id);
			crafting_level++;
		}

		data ["skill_list"] = skill_list;

		data ["primary_skill_id"] = new JSONData(DeckMessageHelperForKinesis.get_primary_skill (hero));
		
		// Only the mercenary's first skill is reported.
		data ["skill_id"] = new JSONData (mercenary.Skills [0].Id);
		data ["card_id"] = new JSONData (hero.Id);
		data ["crafting_lvl"] = new JSONData (crafting_level);

		data.Merge (StandardUserInfoForKinesisMessage.prepareUserInfo ());



		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.CardBalance, 
			BasicKinesisMessage.KinesisMessageTypes.Crafting, 
			data);
	}




}
