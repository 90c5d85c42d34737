/// <summary>
/// Nine languages, each marked with an attribute holding a two-letter directory code, such as pt
/// for Brazilian.
/// </summary>
public enum Language
{
	[LanguageDirectory("en")]
	English,

	[LanguageDirectory("pl")]
	Polish,

	[LanguageDirectory("fr")]
	French,

	[LanguageDirectory("es")]
	Spanish,

	[LanguageDirectory("de")]
	German,

	[LanguageDirectory("it")]
	Italian,

	[LanguageDirectory("pt")]
	Brazilian,

	[LanguageDirectory("ru")]
	Russian,

	[LanguageDirectory("tr")]
	Turkish
}
