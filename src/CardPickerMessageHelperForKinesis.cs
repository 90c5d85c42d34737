/*
 * Builds a CardPick message for the CardBalance stream from the claimed card's id and a reward id,
 * merged with the standard user info fields.
 */
using SimpleJSON;

public class CardPickerMessageHelperForKinesis
{
	public CardPickerMessageHelperForKinesis ()
	{
	}

	public static JSONNode prepareMessage(CardData claimed_card, int reward_id){
		JSONClass data = new JSONClass ();

		data ["skill_id"] = new JSONData (claimed_card.Id);
		data ["reward_id"] = new JSONData (reward_id);


		data.Merge (StandardUserInfoForKinesisMessage.prepareUserInfo ());

		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.CardBalance, 
			BasicKinesisMessage.KinesisMessageTypes.CardPick, 
			data);

	}






 
}
