using UnityEngine;

/// <summary>
/// The effects played as a booster's cards are shown, prefabs of the "Particles" asset group carrying an
/// OpenBoosterShowCardEffect: one for all the cards at once and one for each facture of a card shown alone.
/// </summary>
public class OpenBoosterParticles
{
	private const string Group = "Particles";

	private static OpenBoosterParticles instance;

	public static OpenBoosterParticles Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new OpenBoosterParticles();
			}
			return instance;
		}
	}

	public GameObject OpenBoosterShowAllCards { get { return Prefab("OpenBoosterShowAllCards"); } }
	public GameObject OpenBoosterShowBronzeCard { get { return Prefab("OpenBoosterShowBronzeCard"); } }
	public GameObject OpenBoosterShowSilverCard { get { return Prefab("OpenBoosterShowSilverCard"); } }
	public GameObject OpenBoosterShowGoldCard { get { return Prefab("OpenBoosterShowGoldCard"); } }
	public GameObject OpenBoosterShowHeroCard { get { return Prefab("OpenBoosterShowHeroCard"); } }

	private static GameObject Prefab(string name)
	{
		return DynamicAssetsManager.Instance.Assets[Group].Load<GameObject>(name);
	}
}
