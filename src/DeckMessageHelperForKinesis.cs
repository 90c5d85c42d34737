/*
 * Builds the CardList message describing the device player's deck for the current game, along with
 * skill helpers that the Crafting and Decrafting messages reuse. Each hero is compared with its
 * catalog copy from CardsInterface. Skills the deck copy carries beyond the catalog ones are
 * reported as added skills, and the catalog's first skill is the primary skill. The game type is
 * mapped to the short codes used in the stream.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;

public class DeckMessageHelperForKinesis
{
	private const string GAME_TYPE_CASUAL = "MC";              //this names should comply with names in Kinesis messages struct
	private const string GAME_TYPE_FRIEND = "MF";
	private const string GAME_TYPE_FUF = "SF";
	private const string GAME_TYPE_EVENT = "ME";
	private const string GAME_TYPE_MISSION = "S";
	private const string GAME_TYPE_RANKING = "MR";
	private const string GAME_TYPE_UNSUPPORTED = "unsupported";

	public DeckMessageHelperForKinesis ()
	{
	}

	public static JSONNode prepareMessageFromDeck(GameManager game){

		// Only the device player's cards are reported, taken from the game options indexed by
		// DevicePlayer.
		CardData[] cards = game.Options.Cards[ game.Options.DevicePlayer ];
		JSONClass data = new JSONClass ();

		JSONArray card_list = new JSONArray ();

		foreach(CardData c in cards){
			JSONClass single_card = new JSONClass ();
			
			single_card ["id"] = new JSONData (c.Id);

			if (c.Type == CardType.Hero) {
			
				
				JSONArray skill_list_for_single_card = new JSONArray ();
				foreach (Skill s in get_added_skills_from_hero(c)) {
					skill_list_for_single_card [-1] = new JSONData (s.Id);
				}
				// The skill_list key is omitted for heroes with no added skills, whereas the
				// Crafting and Decrafting messages always write their skill arrays.
				if (skill_list_for_single_card.Count != 0)
					single_card ["skill_list"] = skill_list_for_single_card;
				
				single_card ["primary_skill_id"] = new JSONData (get_primary_skill (c));

			}
			
			card_list [-1] = single_card;
		}
		
		data ["card_list"] = card_list;

		// A Casual game that has a TourmentEventGameComponent is reported as an event ("ME").
		// Game types not listed here give "unsupported".
		data ["game_mode"] = translateGameTypeName(game);

		data.Merge (StandardUserInfoForKinesisMessage.prepareUserInfo ());

		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.CardBalance, 
		                                                  BasicKinesisMessage.KinesisMessageTypes.CardList, 
		                                                  data);
	}

	/// <summary>
	/// Returns the id of the catalog hero's first skill. It returns -1 when the card is not a hero
	/// or when the catalog hero has no skills.
	/// </summary>
	public static int get_primary_skill(CardData hero){
		if (hero.Type == CardType.Hero) {
			CardData real_hero_card  = CardsInterface.GetCardById (hero.Id);
			if (real_hero_card.Skills.Count > 0)
				return real_hero_card.Skills [0].Id;
			else{
				return -1;
				}
		}else
			return -1;
	}

	/// <summary>
	/// Matches skills by Id only, keeping the hero's own order. For a hero carrying skills 4, 7 and
	/// 9 whose catalog copy has only 4, the result is 7 then 9. Non-hero cards give an empty list.
	/// </summary>
	public static List<Skill> get_added_skills_from_hero(CardData hero){
		if (hero.Type == CardType.Hero) {
			List<Skill> skill_list = new List<Skill> ();
			CardData real_hero_card  = CardsInterface.GetCardById (hero.Id);
			bool onList;
			
			foreach (Skill hero_s in hero.Skills) {
				onList = false;
				foreach (Skill real_hero_s in real_hero_card.Skills) {
					if(hero_s.Id == real_hero_s.Id){
						onList = true;
						break;
					}

				}
				if (!onList)
					skill_list.Add (hero_s);
				
			}
			return skill_list;
		}
		else
		
			return new List<Skill>();
	}


	private static string translateGameTypeName(GameManager game){
		switch (game.Options.CurrentGameType) {
		case GameType.Casual:
			if(game.GetComponent<TourmentEventGameComponent>() != null){
				return GAME_TYPE_EVENT;
			}else
				return GAME_TYPE_CASUAL;
		case GameType.Friend:
			return GAME_TYPE_FRIEND;
		case GameType.FUF:
			return GAME_TYPE_FUF;
		case GameType.Mission:
			return GAME_TYPE_MISSION;
		case GameType.Ranking:
			return GAME_TYPE_RANKING;
		default:
			return GAME_TYPE_UNSUPPORTED;
		}
	}


}
