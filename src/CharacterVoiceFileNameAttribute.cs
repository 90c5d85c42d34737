using System;

/// <summary>
/// The token of a character's voice files (CharacterVoice members carry it).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CharacterVoiceFileNameAttribute : Attribute
{
	public string FileName { get; private set; }

	public CharacterVoiceFileNameAttribute(string filename)
	{
		FileName = filename;
	}
}
