/*
 * Holds named int, float, Vector2 and Vector3 parameters in a list of weighted DataSet objects,
 * and for a given name returns the weighted average over every set that holds it. Each DataSet
 * keeps its entries in parallel serialized lists of names and values. Four lazily built
 * ValueModifier objects wrap those same lists with a dictionary for lookup, so edits made through
 * them land in the serialized lists. Sets can be turned into one encoded string and back, and can
 * run line-based text commands that add or overwrite entries. When the serialized lists change
 * outside the modifiers, NofityChanged must be called so the next access rebuilds the
 * dictionaries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MenuGraphicParameters : MonoBehaviour {

	[Serializable]
	public class DataSet {

		/// <summary>
		/// Each name list pairs index by index with the value list below it, and RecreateDictionary
		/// relies on the two having equal lengths and unique names.
		/// </summary>
		[SerializeField]
		private List<string> intNames = new List<string>();

		[SerializeField]
		private List<int> intValues = new List<int>();

		[SerializeField]
		private List<string> floatNames = new List<string>();

		[SerializeField]
		private List<float> floatValues = new List<float>();
		
		[SerializeField]
		private List<string> vector2Names = new List<string>();

		[SerializeField]
		private List<Vector2> vector2Values = new List<Vector2>();

		[SerializeField]
		private List<string> vector3Names = new List<string>();

		[SerializeField]
		private List<Vector3> vector3Values = new List<Vector3>();

		[SerializeField]
		private string state = string.Empty;

		/// <summary>
		/// Blend factor read by the getters on MenuGraphicParameters; it defaults to 1, so sets
		/// that are never given a weight count equally.
		/// </summary>
		[SerializeField]
		private float weight = 1;

		/// <summary>
		/// Unity does not serialize this field, so it is false again after the object is loaded,
		/// and Initialize then rebuilds the modifiers.
		/// </summary>
		private bool initialized;

		private ValueModifier<int> intModifier;
		private ValueModifier<float> floatModifier;
		private ValueModifier<Vector2> vector2Modifier;
		private ValueModifier<Vector3> vector3Modifier;

		public DataSet() {
		}

		/// <summary>
		/// Each accessor runs Initialize first, so callers never receive a null modifier.
		/// </summary>
		public ValueModifier<int> 		_int		{ get { Initialize();	return this.intModifier; } }
		public ValueModifier<float> 	_float		{ get { Initialize();	return this.floatModifier; } }
		public ValueModifier<Vector2> 	_vector2	{ get { Initialize();	return this.vector2Modifier; } }
		public ValueModifier<Vector3> 	_vector3	{ get { Initialize();	return this.vector3Modifier; } }
		
		public string State{
			get { return this.state; }
		}
		
		public float Weight {
			get { return this.weight; }
			set { this.weight = value; }
		}

		/// <summary>
		/// Drops the cached modifiers so the next accessor call rebuilds them from the serialized
		/// lists, for example after those lists were edited directly.
		/// </summary>
		public void NofityChanged() {
			this.initialized = false;
		}

		/// <summary>
		/// Wraps a name list and a value list with a dictionary for fast lookup; every change
		/// updates all three so they stay in step.
		/// </summary>
		public class ValueModifier<T> {

			private List<string> names = new List<string>();
			private List<T> values = new List<T>();
			private Dictionary<string, T> dict;
			private T defaultValue;

			public ValueModifier(List<string> names, List<T> values, T defaultValue) {
				// Keeps the caller's list references rather than copies, so changes made here
				// write through to the DataSet's serialized fields.
				this.names = names;
				this.values = values;
				this.defaultValue = defaultValue;
				this.RecreateDictionary();
			}

			/// <summary>
			/// Looks the name up through the dictionary and passes the default given at
			/// construction as the fallback for a missing name.
			/// </summary>
			public T Get(string name) {
				return this.dict.SafeGet(name, this.defaultValue);
			}
			
			public void Set(string name, T value) {
				if (this.dict.ContainsKey (name)) {	
					// The dictionary holds no index, so the matching list position is found by a
					// linear search.
					int index = this.names.FindIndex(s => s == name);
					this.values[index] = value;
					this.dict[name] = value;
				} else {
					this.names.Add(name);
					this.values.Add(value);
					this.dict.Add(name, value);
				}
			}
			
			public void Delete(string name) {
				if (this.dict.ContainsKey (name)) {	
					int index = this.names.FindIndex(s => s == name);
					this.names.RemoveAt(index);
					this.values.RemoveAt(index);
					this.dict.Remove(name);
				}
			}
			
			public bool Contains(string name) {
				return this.dict.ContainsKey(name);
			}

			public List<string> GetAllKeys() {
				return new List<string>(this.dict.Keys);
			}

			/// <summary>
			/// An empty set yields an empty string, which Deserialize reads back as an empty set;
			/// otherwise the result encodes two parts, the names and then the values turned to text
			/// by convert.
			/// </summary>
			public string Serialize(ConvertDelegate<T, string> convert) {
				if (this.names.Count == 0)
					return string.Empty;
				string[] sa = new string[] {
					StringEncoder.EncodeStringArray(this.names.ToArray()),
					StringEncoder.EncodeStringArray(ArrayHelper.ConvertArray<T, string>(this.values.ToArray(), convert))
				};
				return StringEncoder.EncodeStringArray(sa);
			}
			
			/// <summary>
			/// Clears the lists in place rather than replacing them, so they stay shared with the
			/// DataSet's serialized fields.
			/// </summary>
			public void Deserialize(string serialized, ConvertDelegate<string, T> convert) {
				this.names.Clear();
				this.values.Clear();
				if (serialized.Length > 0) {
					string[] sa = StringEncoder.DecodeStringArray(serialized);
					this.names.AddRange(new List<string>(StringEncoder.DecodeStringArray(sa[0])));
					this.values.AddRange(new List<T>(ArrayHelper.ConvertArray<string, T>(StringEncoder.DecodeStringArray(sa[1]), convert)));
				}
				// Also runs when the input was empty, so stale keys do not survive in the
				// dictionary.
				this.RecreateDictionary();
			}
			
			private void RecreateDictionary() {
				this.dict = new Dictionary<string, T>();
				for(int i = 0; i < this.names.Count; ++i) {
					// Dictionary.Add throws on a repeated name, so duplicate names in the lists
					// make construction fail.
					this.dict.Add(this.names[i], this.values[i]);
				}
			}

		}

		public static object GetDefaultValue(Type type) {
			if(type == typeof(int))
				return 0;
			if(type == typeof(float))
				return 0f;
			if(type == typeof(Vector2))
				return Vector2.zero;
			if(type == typeof(Vector3))
				return Vector3.zero;
			// Only the four supported types have defaults; any other type throws.
			throw new ArgumentException();
		}

		public static object Parse(Type t, string serialized) {
			if(t == typeof(int))
				return int.Parse(serialized);
			if(t == typeof(float))
				return float.Parse(serialized);
			if(t == typeof(Vector2) || t == typeof(Vector3)) {
				// Vector text is expected in a bracketed comma form such as (1,2) or (1,2,3): the
				// first and last characters are dropped and the rest is split on commas.
				string s = serialized.Substring(1, serialized.Length - 2);
				string[] sa = s.Split(new char[]{','});
				if(t == typeof(Vector2))
					return new Vector2(float.Parse(sa[0]), float.Parse(sa[1]));
				else
					return new Vector3(float.Parse(sa[0]), float.Parse(sa[1]), float.Parse(sa[2]));
			}
			throw new ArgumentException();
		}

		public Dictionary<string, Type> GetKeys()
		{
			this.Initialize();
			Dictionary<string, Type> dict = new Dictionary<string, Type>();
			List<string> keys;
			// Keys are gathered type by type in the order int, float, Vector2, Vector3, and each
			// name is mapped to the type whose modifier holds it.
			keys = this._int.GetAllKeys();
			for(int i = 0; i < keys.Count; ++i)
				dict.SetValue(keys[i], typeof(int));
			keys = this._float.GetAllKeys();
			for(int i = 0; i < keys.Count; ++i)
				dict.SetValue(keys[i], typeof(float));
			keys = this._vector2.GetAllKeys();
			for(int i = 0; i < keys.Count; ++i)
				dict.SetValue(keys[i], typeof(Vector2));
			keys = this._vector3.GetAllKeys();
			for(int i = 0; i < keys.Count; ++i)
				dict.SetValue(keys[i], typeof(Vector3));
			return dict;
		}

		public void SetValue(Type type, string name) {
			this.SetValue(type, name, GetDefaultValue(type));
		}

		/// <summary>
		/// The cast unboxes, so value must be a boxed instance of exactly that type; a type outside
		/// the four matches no branch and changes nothing.
		/// </summary>
		public void SetValue(Type type, string name, object value) {
			if(type == typeof(int))
				this._int.Set(name, (int)value);
			if(type == typeof(float))
				this._float.Set(name, (float)value);
			if(type == typeof(Vector2))
				this._vector2.Set(name, (Vector2)value);
			if(type == typeof(Vector3))
				this._vector3.Set(name, (Vector3)value);
		}

		/// <summary>
		/// A name counts as present if any one of the four typed modifiers holds it.
		/// </summary>
		public bool ContainsKey(string key) {
			this.Initialize();
			if(this._int.Contains(key))
				return true;
			if(this._float.Contains(key))
				return true;
			if(this._vector2.Contains(key))
				return true;
			if(this._vector3.Contains(key))
				return true;
			return false;
		}

		public void Delete(string key)
		{
			this.Initialize();
			// The name is removed from every type that holds it, and names that are absent are
			// ignored.
			this._int.Delete(key);
			this._float.Delete(key);
			this._vector2.Delete(key);
			this._vector3.Delete(key);
		}

		public string Serialize() {
			// The four parts are always written in this fixed order, and Deserialize reads them
			// back by position.
			string[] sa = new string[] {
				this._int.Serialize(x => x.ToString()),
				this._float.Serialize(x => x.ToString()),
				this._vector2.Serialize(x => StringEncoder.EncodeVector2(x)),
				this._vector3.Serialize(x => StringEncoder.EncodeVector3(x))
			};
			return StringEncoder.EncodeStringArray(sa);
		}

		/// <summary>
		/// Expects the four parts produced by Serialize, and each modifier is refilled from its own
		/// part.
		/// </summary>
		public void Deserialize(string serialized) {
			string[] sa = StringEncoder.DecodeStringArray(serialized);
			this._int.Deserialize(sa[0], x => int.Parse(x));
			this._float.Deserialize(sa[1], x => float.Parse(x));
			this._vector2.Deserialize(sa[2], x => (Vector2)StringEncoder.DecodeVector2(x));
			this._vector3.Deserialize(sa[3], x => StringEncoder.DecodeVector3(x));
		}

		public enum CommandError {
			NoError = 0
		}

		/// <summary>
		/// Each line has the form "type name=value" or "type name". For example, "float alpha=0.5"
		/// splits into float, alpha and 0.5 and sets alpha to 0.5, while "int count" sets count to
		/// 0. Spaces and = both act as separators, so any extra separator creates an empty piece
		/// that then fails to parse.
		/// </summary>
		public CommandError ExecuteCommand(string command) {
			string[] sa = command.Split(new char[] {'\n'});
			for(int i = 0; i < sa.Length; ++i) {
				// A failing line is only logged, so the lines after it still run.
				try {
					string[] sa2 = sa[i].Split(new char[] {' ', '='});
					Type t = null;
					if(sa2[0] == "int") t = typeof(int);
					if(sa2[0] == "float") t = typeof(float);
					if(sa2[0] == "Vector2") t = typeof(Vector2);
					if(sa2[0] == "Vector3") t = typeof(Vector3);
					if(t != null) {
						object value = null;
						if(sa2.Length >= 3)
							value = Parse(t, sa2[2]);
						if(value == null)
							this.SetValue(t, sa2[1]);
						else
							this.SetValue(t, sa2[1], value);
					} else
						if(sa[i].Trim().Length > 0)
							throw new ArgumentException("Wrong command");
				} 
				catch(Exception) {
					Debug.LogError("Error on command: " + sa[i]);
				}
			}
			return CommandError.NoError;
		}

		/// <summary>
		/// Builds the modifiers only when they are missing or NofityChanged has cleared the cache.
		/// </summary>
		private void Initialize() {
			if(this.initialized && this.intModifier != null && this.floatModifier != null && this.vector2Modifier != null && this.vector3Modifier != null)
				return;
			this.intModifier = new ValueModifier<int>(this.intNames, this.intValues, 0);
			this.floatModifier = new ValueModifier<float>(this.floatNames, this.floatValues, 0F);
			this.vector2Modifier = new ValueModifier<Vector2>(this.vector2Names, this.vector2Values, Vector2.zero);
			this.vector3Modifier = new ValueModifier<Vector3>(this.vector3Names, this.vector3Values, Vector3.zero);
			this.initialized = true;
		}

	}

	/// <summary>
	/// Sets blended by the getters below; a set only contributes to the names it holds.
	/// </summary>
	public List<DataSet> Data;

	/// <summary>
	/// Computes the weighted mean over the sets that hold the name in float and then rounds it.
	/// Example: value 2 at weight 1 and value 6 at weight 3 give (2 + 18) / 4 = 5.
	/// </summary>
	public int GetInt(string name) {
		float val = 0f;
		float weightAccum = 0f;
		int setsContained = 0;
		for (int i = 0; i < this.Data.Count; ++i) {
			if(this.Data[i]._int.Contains(name)) {
				val += this.Data[i]._int.Get(name) * this.Data[i].Weight;
				weightAccum += this.Data[i].Weight;
				++setsContained;
			}
		}
		// When the name is missing from every set, this logs an error and returns zero instead of
		// throwing.
		if(setsContained == 0) {
			Debug.LogError("No parameter " + name);
			return 0;
		}
		return Mathf.RoundToInt(val / weightAccum);
	}

	/// <summary>
	/// Uses the same weighted mean as GetInt without rounding; for example, 0.2 and 0.8 at weight 1
	/// each give 0.5.
	/// </summary>
	public float GetFloat(string name) {
		float val = 0f;
		float weightAccum = 0f;
		int setsContained = 0;
		for (int i = 0; i < this.Data.Count; ++i) {
			if(this.Data[i]._float.Contains(name)) {
				val += this.Data[i]._float.Get(name) * this.Data[i].Weight;
				weightAccum += this.Data[i].Weight;
				++setsContained;
			}
		}
		if(setsContained == 0) {
			Debug.LogError("No parameter " + name);
			return 0f;
		}
		return val / weightAccum;
	}

	public Vector2 GetVector2(string name) {
		Vector2 val = Vector2.zero;
		float weightAccum = 0f;
		int setsContained = 0;
		for (int i = 0; i < this.Data.Count; ++i) {
			if(this.Data[i]._vector2.Contains(name)) {
				// Vectors are blended component by component using the same weights.
				val += this.Data[i]._vector2.Get(name) * this.Data[i].Weight;
				weightAccum += this.Data[i].Weight;
				++setsContained;
			}
		}
		if(setsContained == 0) {
			Debug.LogError("No parameter " + name);
			return Vector2.zero;
		}
		return val / weightAccum;
	}

	public Vector3 GetVector3(string name) {
		Vector3 val = Vector3.zero;
		float weightAccum = 0f;
		int setsContained = 0;
		for (int i = 0; i < this.Data.Count; ++i) {
			if(this.Data[i]._vector3.Contains(name)) {
				// Uses the same blend as GetVector2, applied to all three components.
				val += this.Data[i]._vector3.Get(name) * this.Data[i].Weight;
				weightAccum += this.Data[i].Weight;
				++setsContained;
			}
		}
		if(setsContained == 0) {
			Debug.LogError("No parameter " + name);
			return Vector3.zero;
		}
		return val / weightAccum;
	}

}
