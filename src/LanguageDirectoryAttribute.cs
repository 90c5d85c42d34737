using System;

/// <summary>
/// The folder of a language's text files (Language members carry it).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LanguageDirectoryAttribute : Attribute
{
	public string Directory { get; private set; }

	public LanguageDirectoryAttribute(string directory)
	{
		Directory = directory;
	}
}
