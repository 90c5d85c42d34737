using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loading screen. Show(owner, executor, content) keeps it up until every owner that showed it has hidden
/// it; the executor at the given index draws it and gets the content.
/// </summary>
public class Loading : MonoBehaviour
{
	/// <summary>
	/// Names an executor index: menu loadings use the executor at index 3.
	/// </summary>
	public enum LoadingSource
	{
		menu = 3,
	}

	public static Loading Instance { get; private set; }

	public Camera LoadingCamera;

	public LoadingExecutor[] Executors;

	private readonly List<object> owners = new List<object>();

	private LoadingExecutor current;

	public bool IsEnabled
	{
		get { return owners.Count > 0; }
	}

	void Awake()
	{
		Instance = this;
		foreach (LoadingExecutor executor in new HashSet<LoadingExecutor>(Executors))
		{
			executor.Initialize();
		}
	}

	public void Show(object owner, LoadingSource source, object content)
	{
		Show(owner, (int)source, content);
	}

	public void Show(object owner, int executor = 0, object content = null)
	{
		if (!owners.Contains(owner))
		{
			owners.Add(owner);
		}

		if (current != Executors[executor])
		{
			if (current != null)
			{
				current.OnThisLoadingHidden();
			}
			current = Executors[executor];
			current.OnThisLoadingShown();
		}

		if (content != null)
		{
			current.OnContentChanged(content);
		}
	}

	public void Hide(object owner)
	{
		owners.Remove(owner);
		if (owners.Count == 0 && current != null)
		{
			current.OnThisLoadingHidden();
			current = null;
		}
	}

	/// <summary>After a change of language: the executors put their texts in the new language.</summary>
	public void AfterTranslation(Language language)
	{
		foreach (LoadingExecutor executor in new HashSet<LoadingExecutor>(Executors))
		{
			executor.AfterTranslation(language);
		}
	}

	/// <summary>Shows the loading screen in a mode (the executor of that index).</summary>
	public void Show(object owner, LoadingMode mode)
	{
		Show(owner, (int)mode, null);
	}
}
