using System;

/// <summary>
/// The file name of a sheet of texts (Sheet members carry it).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SheetFileAttribute : Attribute
{
	public string FileName { get; private set; }

	public SheetFileAttribute(string filename)
	{
		FileName = filename;
	}
}
