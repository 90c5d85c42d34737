/*
 * Builds a Lottery message for the CardBalance stream listing the ids of the drawn cards, merged
 * with the standard user info fields.
 */
using SimpleJSON;
using System.Collections.Generic;

public class LotteryMessageHelperForKinesis
{
	public LotteryMessageHelperForKinesis ()
	{
	}
	
	public static JSONNode prepareMessageForLottery(List<CardData> cardList){

		// An empty list is logged and yields null, which makes KinesisWrapper drop any batch that
		// contains it.
		if (cardList.Count == 0) {
			TDebug.LogError("trying to make Lottery message for Kinesis based with empty cart list...");
			return null;
		}
		
		JSONClass data = new JSONClass ();
		JSONArray card_list = new JSONArray ();

		foreach(CardData card in cardList){
			card_list [-1] = new JSONData (card.Id);
		}

		data ["card_list"] = card_list;
		data.Merge (StandardUserInfoForKinesisMessage.prepareUserInfo ());
		
		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.CardBalance, 
		                                                  BasicKinesisMessage.KinesisMessageTypes.Lottery, 
		                                                  data);
	}

}
