using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts, by sheet and id. Each sheet of a language is a text file in Resources,
/// "Languages/&lt;directory&gt;/&lt;sheet file&gt;", one text per line: line N is text N, and "\n" in a line is a
/// line break.
/// </summary>
public class LanguageManager
{
	public class Texts
	{
		private readonly LanguageManager manager;

		public Texts(LanguageManager manager)
		{
			this.manager = manager;
		}

		/// <summary>
		/// An id past the end of the sheet gives an empty text.
		/// </summary>
		public string this[Sheet sheet, int id]
		{
			get
			{
				List<string> lines = manager.GetSheet(sheet);
				return id >= 0 && id < lines.Count ? lines[id] : string.Empty;
			}
		}

		public string this[Sheet sheet, uint id]
		{
			get { return this[sheet, (int)id]; }
		}

		public string this[SheetTextId textId]
		{
			get { return this[textId.Sheet, textId.Id]; }
		}
	}

	private static LanguageManager instance;

	private readonly Dictionary<Sheet, List<string>> sheets = new Dictionary<Sheet, List<string>>();

	private Language currentLanguage = Language.English;

	public static LanguageManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LanguageManager();
			}
			return instance;
		}
	}

	public Texts Text { get; private set; }

	private LanguageManager()
	{
		Text = new Texts(this);
	}

	/// <summary>
	/// Setting it drops the texts of the former language; they are read again on use. On a change of language the
	/// language items in the scene show their texts in the new one, and the language change listeners are told.
	/// </summary>
	public Language CurrentLanguage
	{
		get { return currentLanguage; }
		set
		{
			Language oldLanguage = currentLanguage;
			currentLanguage = value;
			sheets.Clear();
			if (value != oldLanguage)
			{
				foreach (LanguageItem item in UnityEngine.Object.FindObjectsOfType<LanguageItem>())
				{
					item.OnLanguageChanged(oldLanguage, value);
				}
				foreach (LanguageChangeListener listener in UnityEngine.Object.FindObjectsOfType<LanguageChangeListener>())
				{
					listener.OnLanguageChanged(oldLanguage, value);
				}
			}
		}
	}

	public static string GetLanguageShortName(Language language)
	{
		return Attribute<LanguageDirectoryAttribute>(language).Directory;
	}

	public int GetTextCount(Sheet sheet)
	{
		return GetSheet(sheet).Count;
	}

	private List<string> GetSheet(Sheet sheet)
	{
		List<string> lines;
		if (!sheets.TryGetValue(sheet, out lines))
		{
			lines = new List<string>();
			TextAsset file = Resources.Load<TextAsset>("Languages/" + GetLanguageShortName(currentLanguage) + "/" + Attribute<SheetFileAttribute>(sheet).FileName);
			if (file != null)
			{
				foreach (string line in file.text.Replace("\r", string.Empty).TrimEnd('\n').Split('\n'))
				{
					lines.Add(line.Replace("\\n", "\n"));
				}
			}
			sheets.Add(sheet, lines);
		}
		return lines;
	}

	private static T Attribute<T>(Enum value) where T : Attribute
	{
		return (T)value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(T), false)[0];
	}
}
