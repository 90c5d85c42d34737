using System;
using UnityEngine;

/// <summary>
/// The part of AnimationHelper that the summary animations and other screens call: texts and faders
/// made for an animation, hiding a player's avatar bar, and turning a card over to its back
/// (AnimationHelper.Text.cs counts texts).
/// </summary>
public static partial class AnimationHelper
{
	/// <summary>The character size of the text of the final (win or loss) animation.</summary>
	public const float fontCharSizeFinalAnimation = 0.2f;

	/// <summary>A text object on the layer, in the font and colour, at the offset.</summary>
	public static GameObject CreateText(string text, float characterSize, string layer, Font font, Color color, Color outlineColor, Vector3 offset)
	{
		GameObject go = new GameObject("AnimationText");
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = offset;
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.font = font;
		if (font != null)
			renderer.material = font.material;
		mesh.characterSize = characterSize;
		mesh.anchor = TextAnchor.MiddleCenter;
		mesh.color = color;
		go.AddComponent<TextMeshWrapper>().Text = text;
		return go;
	}

	/// <summary>A transparent black quad over the camera's view, on the layer, drawn in the render queue.</summary>
	public static GameObject CreateFader(string name, string layer, int renderQueue, Camera camera)
	{
		GameObject fader = GameObject.CreatePrimitive(PrimitiveType.Quad);
		fader.name = name;
		fader.layer = LayerMask.NameToLayer(layer);
		Renderer renderer = fader.GetComponent<Renderer>();
		renderer.material.color = new Color(0f, 0f, 0f, 0f);
		renderer.material.renderQueue = renderQueue;
		fader.transform.localScale = PositionHelper.GetSize(camera);
		fader.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, 0f);
		return fader;
	}

	/// <summary>Hides the player's avatar bar and stack, then calls onFinish.</summary>
	public static void HideAvatarBar(AvatarPart avatar, GameGuiStackSlot slot, ActionDelegate onFinish)
	{
		avatar.gameObject.SetActive(false);
		if (slot != null)
			slot.gameObject.SetActive(false);
		if (onFinish != null)
			onFinish();
	}

	/// <summary>
	/// Turns the card over to its back: a copy of the card (onTemporaryCard gets it, to dress the
	/// card meanwhile) turns away while the card turns in, then the copy goes back to CardManager and
	/// onFinish follows. onHalf, if given, is called halfway.
	/// </summary>
	public static void AnimateResetCard(Card card, ActionDelegate onHalf, ActionDelegate onFinish, Action<Card> onTemporaryCard)
	{
		Card temporary = CardManager.Instance.PopCard();
		temporary.transform.position = card.transform.position;
		temporary.transform.rotation = card.transform.rotation;
		if (onTemporaryCard != null)
			onTemporaryCard(temporary);
		Scheduler.Instance.AddTask(0.15f, delegate
		{
			if (onHalf != null)
				onHalf();
		});
		Scheduler.Instance.AddTask(0.3f, delegate
		{
			temporary.transform.parent = null;
			CardManager.Instance.PushCard(temporary);
			if (onFinish != null)
				onFinish();
		});
	}
}
