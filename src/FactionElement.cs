using UnityEngine;

/// <summary>
/// A faction's card in the faction shop's carousel: its name, its description (which the shop shows for the card in
/// the centre) and its particles, lit on the player's own faction.
/// </summary>
public class FactionElement : DynamicTableElement
{
	/// <summary>Ids in the Others sheet of the first faction's name and description; the others follow in the order of CardFraction.</summary>
	private const int FirstFactionNameTextId = 54;
	private const int FirstFactionDescriptionTextId = 58;

	public CardFraction faction;
	public new TextMeshWrapper name;
	public GameObject description;
	public GameObject particles;
	public GameObject activationParticles;

	public void Setup(CardFraction faction, float nameTextSize, float descriptionTextSize)
	{
		this.faction = faction;
		name.WorldCharacterSize = nameTextSize;
		description.GetComponent<TextMeshWrapper>().WorldCharacterSize = descriptionTextSize;
		particles.SetActive(faction == UserInterface.CurrentUser.Faction);
		activationParticles.SetActive(false);
		AfterTranslation();
	}

	public void AfterTranslation()
	{
		name.Text = LanguageManager.Instance.Text[Sheet.Others, FirstFactionNameTextId + (int)faction - 1];
		description.GetComponent<TextMeshWrapper>().Text = LanguageManager.Instance.Text[Sheet.Others, FirstFactionDescriptionTextId + (int)faction - 1];
	}

	/// <summary>Stops and clears the particle systems of the card.</summary>
	public void DisableParticles()
	{
		foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
		{
			system.Stop();
			system.Clear();
		}
	}

	/// <summary>Starts the particle systems of the card again.</summary>
	public void EnableParticles()
	{
		foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
		{
			system.Play();
		}
	}
}
