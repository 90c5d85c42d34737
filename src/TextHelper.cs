using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Fits texts to a width, measured as the rendered width of the text's object: line breaks between words, or an end
/// cut off with dots. Also writes numbers with their digits in groups of three.
/// </summary>
public static class TextHelper
{
	/// <summary>1234567 gives "1 234 567"; the separator is a space unless another is given.</summary>
	public static string ValueTo3GroupedString(int value, char separator = ' ')
	{
		string digits = value.ToString(CultureInfo.InvariantCulture);
		int start = value < 0 ? 1 : 0;
		StringBuilder grouped = new StringBuilder(digits.Substring(0, start));
		for (int i = start; i < digits.Length; i++)
		{
			if (i > start && (digits.Length - i) % 3 == 0)
			{
				grouped.Append(separator);
			}
			grouped.Append(digits[i]);
		}
		return grouped.ToString();
	}

	public static void WrapLines(TextMeshWrapper text, float maxWidth, int maxLines = 0, float minCharacterSizePercent = 100f)
	{
		WrapLines(text.GetComponent<TextMesh>(), maxWidth, maxLines, minCharacterSizePercent);
	}

	/// <summary>
	/// Breaks the text between words so that no line is wider than maxWidth (a single word wider than that keeps a line
	/// of its own); the text's own line breaks stay. With maxLines above 0, a text that needs more lines is shrunk, one
	/// percent of its character size at a time, down to minCharacterSizePercent of it (100 shrinks nothing); what still
	/// does not fit goes on the last line.
	/// </summary>
	public static void WrapLines(TextMesh text, float maxWidth, int maxLines = 0, float minCharacterSizePercent = 100f)
	{
		string source = text.text;
		float characterSize = text.characterSize;
		List<string> lines = Wrap(text, source, maxWidth);
		for (int percent = 99; maxLines > 0 && lines.Count > maxLines && percent >= minCharacterSizePercent && percent > 0; percent--)
		{
			text.characterSize = characterSize * percent / 100f;
			lines = Wrap(text, source, maxWidth);
		}
		if (maxLines > 0 && lines.Count > maxLines)
		{
			lines[maxLines - 1] = string.Join(" ", lines.GetRange(maxLines - 1, lines.Count - maxLines + 1).ToArray());
			lines.RemoveRange(maxLines, lines.Count - maxLines);
		}
		text.text = string.Join("\n", lines.ToArray());
	}

	public static void EndWithDotsIfNeeded(TextMeshWrapper text, float maxWidth)
	{
		EndWithDotsIfNeeded(text.GetComponent<TextMesh>(), maxWidth);
	}

	/// <summary>A text wider than maxWidth loses characters from its end, and gets "...", until it fits.</summary>
	public static void EndWithDotsIfNeeded(TextMesh text, float maxWidth)
	{
		if (Width(text) <= maxWidth)
		{
			return;
		}
		string full = text.text;
		for (int length = full.Length - 1; length >= 0; length--)
		{
			text.text = full.Substring(0, length).TrimEnd() + "...";
			if (Width(text) <= maxWidth)
			{
				return;
			}
		}
	}

	private static List<string> Wrap(TextMesh text, string source, float maxWidth)
	{
		List<string> lines = new List<string>();
		foreach (string paragraph in source.Split('\n'))
		{
			string line = string.Empty;
			foreach (string word in paragraph.Split(' '))
			{
				string longer = line.Length == 0 ? word : line + " " + word;
				text.text = longer;
				if (line.Length > 0 && Width(text) > maxWidth)
				{
					lines.Add(line);
					line = word;
				}
				else
				{
					line = longer;
				}
			}
			lines.Add(line);
		}
		return lines;
	}

	private static float Width(TextMesh text)
	{
		return PositionHelper.GetSize(text.gameObject).x;
	}
}
