/*
 * Builds a Decrafting message for the CardBalance stream for a hero card. It records the hero's
 * primary skill, every added skill it carries (skill_all), the skills being removed (skill_list)
 * and the card id. A non-hero card is logged and yields null.
 */
using System;
using SimpleJSON;

public class DecraftingMessageHelperForKinesis
{
	public DecraftingMessageHelperForKinesis ()
	{
	}

	public static JSONNode prepareMessageForDecrafting(CardData card, Skill[] skillsToDecraft){
		if (card.Type != CardType.Hero) {
			TDebug.LogError("trying to make decrafting message for Kinesis based on non-hero card! canceling...");
			return null;
			}

		JSONClass data = new JSONClass ();
		JSONArray skill_list_all = new JSONArray ();
		JSONArray skill_list = new JSONArray ();


		CardData real_hero_card  = CardsInterface.GetCardById (card.Id);
		data ["primary_skill_id"] = new JSONData (DeckMessageHelperForKinesis.get_primary_skill (card));

		foreach (Skill s in DeckMessageHelperForKinesis.get_added_skills_from_hero(card)) {
			skill_list_all [-1] = new JSONData (s.Id);
		}

		data ["skill_all"] = skill_list_all;

		// skillsToDecraft is written as given, with no check that its skills are among the added
		// ones listed in skill_all.
		foreach (Skill s in skillsToDecraft) {
			skill_list [-1] = new JSONData (s.Id);
		}

		data ["skill_list"] = skill_list;
		data ["card_id"] = new JSONData (card.Id);

		data.Merge (StandardUserInfoForKinesisMessage.prepareUserInfo ());
		
		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.CardBalance, 
		                                                  BasicKinesisMessage.KinesisMessageTypes.Decrafting, 
		                                                  data);

	}


}
