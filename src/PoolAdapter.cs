/// <summary>
/// A pool made of delegates: create makes a new object; onPop, onPush and onDestroy (each may be null) run
/// when an object is handed out, given back and destroyed by Clear.
/// </summary>
public class PoolAdapter<T> : AbstractPool<T>
{
	private readonly System.Func<T> create;
	private readonly ActionDelegate<T> onPop;
	private readonly ActionDelegate<T> onPush;
	private readonly ActionDelegate<T> onDestroy;

	public PoolAdapter(System.Func<T> create, ActionDelegate<T> onPop, ActionDelegate<T> onPush, ActionDelegate<T> onDestroy)
	{
		this.create = create;
		this.onPop = onPop;
		this.onPush = onPush;
		this.onDestroy = onDestroy;
	}

	protected override T CreateElement()
	{
		return create();
	}

	protected override void OnPop(T element)
	{
		if (onPop != null)
		{
			onPop(element);
		}
	}

	protected override void OnPush(T element)
	{
		if (onPush != null)
		{
			onPush(element);
		}
	}

	protected override void DestroyElement(T element)
	{
		if (onDestroy != null)
		{
			onDestroy(element);
		}
	}
}
