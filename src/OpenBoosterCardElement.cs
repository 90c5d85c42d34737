using UnityEngine;

/// <summary>
/// A card of an opened booster, in the booster's table: the card (drawn face down until shown), its glow, flame and
/// masks, its counter, its particles, and the "new card" marks that AnimateNewCard shows on a card the player did not
/// have before.
/// </summary>
public class OpenBoosterCardElement : DynamicTableElement
{
	public Card AttachedCard;
	public tk2dSprite Glow;
	public GameObject Flame;
	public GameObject AwersMask;
	public GameObject RewersMask;
	public GameObject CardCounter;
	public ParticleGroup Particles;
	public ParticleGroup ShownParticles;
	public GameObject NewCardFrame;
	public GameObject NewCardGlow;
	public GameObject NewCardIcon;
	public TextMeshWrapper NewCardText;

	/// <summary>Whether the player had no card like it before this booster.</summary>
	public bool IsCardNew;

	/// <summary>True once the card has been turned face up.</summary>
	public bool IsShown;

	/// <summary>Shows the marks of a new card and calls onFinish.</summary>
	public void AnimateNewCard(ActionDelegate onFinish)
	{
		NewCardFrame.SetActive(true);
		NewCardGlow.SetActive(true);
		NewCardIcon.SetActive(true);
		NewCardText.gameObject.SetActive(true);
		if (onFinish != null)
		{
			onFinish();
		}
	}
}
