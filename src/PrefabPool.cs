using UnityEngine;

/// <summary>
/// A pool of copies of a prefab. Copies are made under root and kept there, inactive, while in the pool;
/// a copy handed out is active and, when a parent is given, moved under it.
/// </summary>
public class PrefabPool : AbstractPool<GameObject>
{
	private readonly GameObject prefab;
	private readonly Transform root;
	private readonly Transform parent;

	public PrefabPool(GameObject prefab, Transform root, Transform parent = null)
	{
		this.prefab = prefab;
		this.root = root;
		this.parent = parent;
	}

	protected override GameObject CreateElement()
	{
		GameObject copy = (GameObject)Object.Instantiate(prefab);
		copy.transform.parent = root;
		return copy;
	}

	protected override void OnPop(GameObject element)
	{
		element.SetActive(true);
		if (parent != null)
		{
			element.transform.parent = parent;
		}
	}

	protected override void OnPush(GameObject element)
	{
		element.SetActive(false);
		element.transform.parent = root;
	}

	protected override void DestroyElement(GameObject element)
	{
		Object.Destroy(element);
	}
}
