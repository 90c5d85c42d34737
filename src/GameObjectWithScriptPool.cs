using UnityEngine;

/// <summary>
/// A pool of new, empty objects under root, each carrying a T2 script, handed out as T1.
/// </summary>
public class GameObjectWithScriptPool<T1, T2> : PrefabComponentPool<T1> where T1 : Component where T2 : T1
{
	private readonly Transform root;

	public GameObjectWithScriptPool(Transform root)
		: base(null, root)
	{
		this.root = root;
	}

	protected override T1 CreateElement()
	{
		GameObject go = new GameObject(typeof(T2).Name);
		go.SetActive(false);
		go.transform.parent = root;
		return go.AddComponent<T2>();
	}
}
