using UnityEngine;

/// <summary>
/// A prefab component pool whose copies are named name_0, name_1... in the order they are made, so each
/// is found by a name of its own.
/// </summary>
public class UniqueNameElementPool<T> : PrefabComponentPool<T> where T : Component
{
	private readonly string name;
	private int created;

	public UniqueNameElementPool(GameObject original, Transform root, string name)
		: base(original, root)
	{
		this.name = name;
	}

	protected override T CreateElement()
	{
		T element = base.CreateElement();
		element.gameObject.name = name + "_" + created++;
		return element;
	}
}
