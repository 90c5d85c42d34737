using UnityEngine;

/// <summary>The part of AnimationHelper that the tutorial book calls.</summary>
public static partial class AnimationHelper
{
	private const float ResetCardFadeTime = 0.5f;

	/// <summary>
	/// Turns a card to its back in a fade: a temporary copy of the card, with its front, is handed to onCopyMade (which
	/// lays it over the card, now showing its back) and fades out; then onCopyFaded gets it, it goes back to the pool,
	/// and onFinish follows. onStart, when given, runs first.
	/// </summary>
	public static void AnimateResetCard(Card card, ActionDelegate onStart, ActionDelegate onFinish, ActionDelegate<Card> onCopyMade, ActionDelegate<Card> onCopyFaded)
	{
		if (onStart != null)
		{
			onStart();
		}
		Card copy = CardManager.Instance.PopCard();
		copy.Initialize(card.Data);
		copy.gameObject.layer = card.gameObject.layer;
		copy.transform.position = card.transform.position;
		copy.transform.rotation = card.transform.rotation;
		onCopyMade(copy);
		TransformManagerHelper.AlphaTo(copy.gameObject, 0f, ResetCardFadeTime, delegate()
		{
			onCopyFaded(copy);
			CardManager.Instance.PushCard(copy);
			if (onFinish != null)
			{
				onFinish();
			}
		});
	}
}
