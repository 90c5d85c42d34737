using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Walks and changes whole hierarchies of objects. Children are visited depth first, each object
/// before its children, in the order of the transform.
/// </summary>
public static class GameObjectHelper
{
	/// <summary>
	/// Every object under obj (and obj itself when includeSelf) that passes condition; inactive
	/// objects and their children only when includeInactive.
	/// </summary>
	public static List<GameObject> GetAllChildren(GameObject obj, bool includeInactive, bool includeSelf, Predicate<GameObject> condition)
	{
		List<GameObject> result = new List<GameObject>();
		if (includeSelf)
		{
			CollectObjects(obj, includeInactive, condition, result);
		}
		else
		{
			foreach (Transform child in obj.transform)
			{
				CollectObjects(child.gameObject, includeInactive, condition, result);
			}
		}
		return result;
	}

	/// <summary>
	/// The T components of obj (when includeSelf) and of every object under it; inactive objects
	/// and their children only when includeInactive.
	/// </summary>
	public static List<T> GetAllComponentsInChildren<T>(GameObject obj, bool includeInactive = false, bool includeSelf = true)
	{
		List<T> result = new List<T>();
		List<GameObject> objects = GetAllChildren(obj, includeInactive, includeSelf, null);
		for (int i = 0; i < objects.Count; i++)
		{
			result.AddRange(objects[i].GetComponents<T>());
		}
		return result;
	}

	/// <summary>The first T found going up from obj itself through its parents, or null.</summary>
	public static T GetComponentInAncestor<T>(this GameObject obj) where T : Component
	{
		for (Transform t = obj.transform; t != null; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>The names from the root down to obj, joined by '/': "Root/Child/Leaf".</summary>
	public static string GetFullPathName(GameObject obj)
	{
		StringBuilder builder = new StringBuilder(obj.name);
		for (Transform t = obj.transform.parent; t != null; t = t.parent)
		{
			builder.Insert(0, '/');
			builder.Insert(0, t.name);
		}
		return builder.ToString();
	}

	public static void SetActiveRecursively(GameObject obj, bool active)
	{
		obj.SetActive(active);
		foreach (Transform child in obj.transform)
		{
			SetActiveRecursively(child.gameObject, active);
		}
	}

	public static void SetLayerRecursively(this GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	/// <summary>Gives the material of every renderer in the hierarchy the render queue.</summary>
	public static void SetTheSameRenderQueue(int queue, GameObject obj)
	{
		Renderer renderer = obj.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.material.renderQueue = queue;
		}
		foreach (Transform child in obj.transform)
		{
			SetTheSameRenderQueue(queue, child.gameObject);
		}
	}

	/// <summary>Sets the alpha of the object's colour; an object that holds no colour is left alone.</summary>
	public static void SetVisibility(GameObject obj, float alpha)
	{
		ColorHelper.GetColorDelegate getColor;
		ColorHelper.SetColorDelegate setColor;
		ColorHelper.RetrieveGetAndSetDelegates(obj, out getColor, out setColor);
		if (setColor == null)
		{
			return;
		}
		Color color = getColor();
		color.a = alpha;
		setColor(color);
	}

	public static void SetVisibilityRecursively(GameObject obj, float alpha)
	{
		SetVisibility(obj, alpha);
		foreach (Transform child in obj.transform)
		{
			SetVisibilityRecursively(child.gameObject, alpha);
		}
	}

	private static void CollectObjects(GameObject obj, bool includeInactive, Predicate<GameObject> condition, List<GameObject> result)
	{
		if (!includeInactive && !obj.activeInHierarchy)
		{
			return;
		}
		if (condition == null || condition(obj))
		{
			result.Add(obj);
		}
		foreach (Transform child in obj.transform)
		{
			CollectObjects(child.gameObject, includeInactive, condition, result);
		}
	}
}
