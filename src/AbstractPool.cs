using System.Collections.Generic;

/// <summary>
/// Keeps returned objects for reuse: Pop hands out a kept one, or a new one from CreateElement when none
/// is left, and Push takes one back. Clear destroys the kept ones.
/// </summary>
public abstract class AbstractPool<T>
{
	private readonly Stack<T> free = new Stack<T>();

	public T Pop()
	{
		T element = free.Count > 0 ? free.Pop() : CreateElement();
		OnPop(element);
		return element;
	}

	public void Push(T element)
	{
		OnPush(element);
		free.Push(element);
	}

	/// <summary>Destroys the objects kept in the pool; those handed out are left alone.</summary>
	public void Clear()
	{
		foreach (T element in free)
		{
			DestroyElement(element);
		}
		free.Clear();
	}

	protected abstract T CreateElement();

	/// <summary>Runs on each object handed out, new or reused.</summary>
	protected virtual void OnPop(T element)
	{
	}

	/// <summary>Runs on each object given back.</summary>
	protected virtual void OnPush(T element)
	{
	}

	protected virtual void DestroyElement(T element)
	{
	}
}
