using UnityEngine;

/// <summary>
/// A pool of the T components of copies of a prefab. CreateElement makes an inactive copy under root;
/// a copy handed out is active and, when a parent is given, moved under it; a copy given back goes
/// inactive under root again.
/// </summary>
public class PrefabComponentPool<T> : AbstractPool<T> where T : Component
{
	private readonly GameObject original;
	private readonly Transform root;
	private readonly Transform parent;

	public PrefabComponentPool(GameObject original, Transform root, Transform parent = null)
	{
		this.original = original;
		this.root = root;
		this.parent = parent;
	}

	protected override T CreateElement()
	{
		GameObject copy = (GameObject)Object.Instantiate(original);
		copy.SetActive(false);
		copy.transform.parent = root;
		return copy.GetComponent<T>();
	}

	protected override void OnPop(T element)
	{
		element.gameObject.SetActive(true);
		if (parent != null)
		{
			element.transform.parent = parent;
		}
	}

	protected override void OnPush(T element)
	{
		element.gameObject.SetActive(false);
		element.transform.parent = root;
	}

	protected override void DestroyElement(T element)
	{
		Object.Destroy(element.gameObject);
	}
}
