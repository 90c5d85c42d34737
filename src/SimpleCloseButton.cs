/*
 * Builds a close button entirely in code. Create makes the object under parent, adds an optional
 * background sprite and then the cross as children, and calls GenerateTouchbox. AnimateStateChange
 * later tints only the cross: grey while pressed, white in every other state.
 */
using UnityEngine;

/// <summary>
/// A close button: a cross sprite, optionally on a round background, that darkens while pressed and sends
/// Button's click (2) when tapped.
/// </summary>
public class SimpleCloseButton : Button
{
	private tk2dSprite cross;

	public static SimpleCloseButton Create(Transform parent, bool withBackground)
	{
		SimpleCloseButton button = new GameObject("SimpleCloseButton").AddComponent<SimpleCloseButton>();
		button.transform.parent = parent;
		button.transform.localPosition = Vector3.zero;
		if (withBackground)
		{
			// The 0.01 local z sets the background just behind the cross, which sits at z 0.
			button.Sprite("Background", "close_button_background", new Vector3(0f, 0f, 0.01f));
		}
		button.cross = button.Sprite("Cross", "close_button", Vector3.zero);
		button.GenerateTouchbox();
		return button;
	}

	public void SetScale(Vector3 scale)
	{
		transform.localScale = scale;
	}

	public override void AnimateStateChange(ButtonState state, float time)
	{
		cross.color = state == ButtonState.Pressed ? new Color(0.7f, 0.7f, 0.7f, 1f) : Color.white;
	}

	private tk2dSprite Sprite(string name, string spriteName, Vector3 localPosition)
	{
		tk2dSprite sprite = new GameObject(name).AddComponent<tk2dSprite>();
		sprite.transform.parent = transform;
		sprite.transform.localPosition = localPosition;
		sprite.SetSprite(spriteName);
		// Both sprites are forced to 0.3 by 0.3 units. SetScale resizes the whole button through
		// its own local scale.
		sprite.dimensions = new Vector2(0.3f, 0.3f);
		sprite.Build();
		return sprite;
	}
}
