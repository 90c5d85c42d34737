/// <summary>
/// A text of a sheet, named by the sheet and the text's id, as an offer names the texts of its window.
/// </summary>
public class SheetTextId
{
	public Sheet Sheet;
	public int Id;

	public SheetTextId(Sheet sheet, int id)
	{
		Sheet = sheet;
		Id = id;
	}
}
