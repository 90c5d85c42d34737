/// <summary>
/// A pair of values.
/// </summary>
public class Tuple<T1, T2>
{
	/// <summary>
	/// Set only in the constructor, so never reassigned afterwards.
	/// </summary>
	public T1 Item1 { get; private set; }
	public T2 Item2 { get; private set; }

	public Tuple(T1 item1, T2 item2)
	{
		Item1 = item1;
		Item2 = item2;
	}
}

public static class Tuple
{
	/// <summary>
	/// Infers both types: Create(3, 5) gives Tuple&lt;int, int&gt;.
	/// </summary>
	public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
	{
		return new Tuple<T1, T2>(item1, item2);
	}
}
