using UnityEngine;

/// <summary>
/// The effects played as a booster's cards are shown: one for all the cards at once and one for each facture of a
/// card shown alone. Each is a prefab carrying an OpenBoosterShowCardEffect.
/// </summary>
public class OpenBoosterParticles : MonoBehaviour
{
	public static OpenBoosterParticles Instance { get; private set; }

	public GameObject OpenBoosterShowAllCards;
	public GameObject OpenBoosterShowBronzeCard;
	public GameObject OpenBoosterShowSilverCard;
	public GameObject OpenBoosterShowGoldCard;
	public GameObject OpenBoosterShowHeroCard;

	void Awake()
	{
		Instance = this;
	}
}
