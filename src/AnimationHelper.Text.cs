/// <summary>
/// The part of AnimationHelper that counts numbers on texts (shared/copies.md: neither copy holds it).
/// </summary>
public static partial class AnimationHelper
{
	/// <summary>
	/// Counts the number on the text from the one it shows to value over time seconds, then calls onFinish. The
	/// number is written after the sign (a space writes none), in groups of three digits when grouped.
	/// </summary>
	public static void ChangeTextToValue(float time, float stepTime, int value, TextMeshWrapper text, ActionDelegate onFinish, bool grouped, char sign, float scale)
	{
		int from;
		int.TryParse(text.Text.TrimStart('+', '-', ' ').Replace(",", string.Empty).Replace(" ", string.Empty), out from);
		string prefix = sign == ' ' ? string.Empty : sign.ToString();
		TransformManagerHelper.AnimateFloat(from, value, time, (float shown) =>
		{
			int number = UnityEngine.Mathf.RoundToInt(shown);
			text.Text = prefix + (grouped ? TextHelper.ValueTo3GroupedString(number) : number.ToString());
		}, onFinish);
	}
}
