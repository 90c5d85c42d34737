using System;
using System.Collections.Generic;
using UnityEngine;

namespace ST
{
	/// <summary>
	/// Keeps named states of one value (a colour, say) of every object of a hierarchy: save the
	/// values as they are under one name, derive another state from it, and put any state back.
	/// Only objects that pass the condition are kept.
	/// </summary>
	public class ValueSaver<T>
	{
		private Func<GameObject, T> getter;
		private Action<GameObject, T> setter;
		private Predicate<GameObject> condition;
		private Dictionary<string, Dictionary<GameObject, T>> states = new Dictionary<string, Dictionary<GameObject, T>>();

		public ValueSaver(Func<GameObject, T> getter, Action<GameObject, T> setter, Predicate<GameObject> condition)
		{
			this.getter = getter;
			this.setter = setter;
			this.condition = condition;
		}

		/// <summary>True for an object whose renderer has a material.</summary>
		public static bool HasMaterial(GameObject obj)
		{
			Renderer renderer = obj.GetComponent<Renderer>();
			return renderer != null && renderer.sharedMaterial != null;
		}

		/// <summary>Saves under state the value of root and of every object under it, inactive ones too.</summary>
		public void SaveRecursively(string state, GameObject root)
		{
			Dictionary<GameObject, T> values = new Dictionary<GameObject, T>();
			foreach (GameObject obj in GameObjectHelper.GetAllChildren(root, true, true, condition))
			{
				values[obj] = getter(obj);
			}
			states[state] = values;
		}

		/// <summary>Makes state to from state from, each value passed through change.</summary>
		public void TransformAllValuesToOtherState(string from, string to, Func<GameObject, T, T> change)
		{
			Dictionary<GameObject, T> values = new Dictionary<GameObject, T>();
			foreach (KeyValuePair<GameObject, T> pair in states[from])
			{
				values[pair.Key] = change(pair.Key, pair.Value);
			}
			states[to] = values;
		}

		/// <summary>Gives every saved object its value of state.</summary>
		public void LoadAll(string state)
		{
			foreach (KeyValuePair<GameObject, T> pair in states[state])
			{
				setter(pair.Key, pair.Value);
			}
		}

		internal Dictionary<GameObject, T> GetState(string state)
		{
			return states[state];
		}

		internal void SetValue(GameObject obj, T value)
		{
			setter(obj, value);
		}
	}
}
