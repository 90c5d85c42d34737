/// <summary>
/// How the loading screen shows: the executor of Loading that draws it.
/// </summary>
public enum LoadingMode
{
	/// <summary>Dims the menus while a short wait runs (the menu loading's executor).</summary>
	Dim = Loading.LoadingSource.menu
}
