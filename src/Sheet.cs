/// <summary>
/// Names each string sheet, with a SheetFile attribute on every member giving the file that backs
/// it. Members take implicit values in order, Advices at 0 through Command at 20, so inserting or
/// reordering members changes any stored number. TextRarityMode separates regular from rare text.
/// </summary>
public enum Sheet
{
	[SheetFile("strings_advices")]
	Advices,
	[SheetFile("strings_chapters")]
	Chapters,
	[SheetFile("strings_cards")]
	Cards,
	[SheetFile("strings_events")]
	Events,
	[SheetFile("strings_gameplay")]
	Gameplay,
	[SheetFile("strings_interface")]
	Interface,
	[SheetFile("strings_notifications")]
	Notifications,
	[SheetFile("strings_others")]
	Others,
	[SheetFile("strings_quests")]
	Quests,
	[SheetFile("strings_skills")]
	Skills,
	[SheetFile("strings_talkingheads")]
	TalkingHeads,
	[SheetFile("strings_textwindows")]
	TextWindows,
	[SheetFile("strings_tips")]
	Tips,
	[SheetFile("strings_quiz")]
	Quiz,
	[SheetFile("strings_missions")]
	Missions,
	[SheetFile("strings_unknown")]
	Unknown,
	[SheetFile("strings_booster")]
	Booster,
	[SheetFile("strings_avatars")]
	Avatars,
	[SheetFile("strings_help")]
	Help,
	/// <summary>
	/// The file name says hard_currency while the member is just Currency.
	/// </summary>
	[SheetFile("strings_hard_currency")]
	Currency,
	/// <summary>Formatting texts (101: the digit-group separator).</summary>
	[SheetFile("strings_command")]
	Command,
}

public enum TextRarityMode
{
	Regular,
	Rare,
}
