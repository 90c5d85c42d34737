/*
 * Builds a Forge message for the CardBalance stream with the forged card's id and the bars value,
 * merged with the standard user info fields.
 */
using SimpleJSON;

public class ForgeMessageHelperForKinesis
{
	public ForgeMessageHelperForKinesis ()
	{
	}

	public static JSONNode prepareMessageForForge(CardData cardToForge, int bars){
		JSONClass data = new JSONClass ();
		
		data ["card_id"] = new JSONData (cardToForge.Id);
		data ["bars"] = new JSONData (bars);

		data.Merge (StandardUserInfoForKinesisMessage.prepareUserInfo ());
		
		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.CardBalance, 
		                                                  BasicKinesisMessage.KinesisMessageTypes.Forge, 
		                                                  data);
	}




}
