using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using PelroVo;

/// <summary>
/// Sets the fields tagged with CardBalanceField from the configuration's balance values.
/// </summary>
public static class BalanceHelper
{
	public enum FieldStatus
	{
		/// <summary>Every value given for the field was read.</summary>
		Parsed,
		/// <summary>The configuration holds no value for the field, which keeps its own.</summary>
		Missing,
		/// <summary>A value could not be read as the field's type; that value keeps its own.</summary>
		Incorrect,
		/// <summary>The field is neither an int, a float, a string nor a list of these.</summary>
		UnsupportedType
	}

	/// <summary>
	/// Sets each field of target whose CardBalanceField type is in fieldTypes from values (key to a number or its text).
	/// A list field holds the indices MinIndex to MaxIndex: key + (index + Offset) sets one, an index with no key keeps the
	/// list's value, or DefaultValue past its end. Delta is added to each value read. Returns each field's status by key.
	/// </summary>
	public static Dictionary<string, FieldStatus> Parse(object target, Dictionary<string, object> values, FieldType[] fieldTypes)
	{
		var statuses = new Dictionary<string, FieldStatus>();
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var attribute = (CardBalanceField)Attribute.GetCustomAttribute(field, typeof(CardBalanceField));
			if (attribute == null || Array.IndexOf(fieldTypes, attribute.Type) < 0)
			{
				continue;
			}

			Type listType = field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)
				? field.FieldType.GetGenericArguments()[0] : null;
			if (!IsSupported(listType ?? field.FieldType))
			{
				statuses[attribute.Key] = FieldStatus.UnsupportedType;
			}
			else if (listType == null)
			{
				object value;
				if (!values.TryGetValue(attribute.Key, out value))
				{
					statuses[attribute.Key] = FieldStatus.Missing;
				}
				else if (!TryRead(value, field.FieldType, attribute, out value))
				{
					statuses[attribute.Key] = FieldStatus.Incorrect;
				}
				else
				{
					field.SetValue(target, value);
					statuses[attribute.Key] = FieldStatus.Parsed;
				}
			}
			else
			{
				statuses[attribute.Key] = ParseList(target, field, listType, values, attribute);
			}
		}
		return statuses;
	}

	/// <summary>"{KEY: Status, ...}" for a log line.</summary>
	public static string ToSimpleStringDebug(this Dictionary<string, FieldStatus> statuses)
	{
		var builder = new StringBuilder("{");
		foreach (var status in statuses)
		{
			if (builder.Length > 1)
			{
				builder.Append(", ");
			}
			builder.Append(status.Key).Append(": ").Append(status.Value);
		}
		return builder.Append("}").ToString();
	}

	private static FieldStatus ParseList(object target, FieldInfo field, Type itemType, Dictionary<string, object> values, CardBalanceField attribute)
	{
		int minIndex = Convert.ToInt32(attribute.GetOption(Option.MinIndex, 0));
		int maxIndex = Convert.ToInt32(attribute.GetOption(Option.MaxIndex, -1));
		int offset = Convert.ToInt32(attribute.GetOption(Option.Offset, 0));
		object defaultValue = Convert.ChangeType(attribute.GetOption(Option.DefaultValue, 0), itemType, CultureInfo.InvariantCulture);

		IList list = (IList)field.GetValue(target) ?? (IList)Activator.CreateInstance(field.FieldType);
		bool anyFound = false;
		bool anyIncorrect = false;
		for (int i = minIndex; i <= maxIndex; i++)
		{
			while (list.Count <= i)
			{
				list.Add(defaultValue);
			}
			object value;
			if (values.TryGetValue(attribute.Key + (i + offset), out value))
			{
				anyFound = true;
				if (TryRead(value, itemType, attribute, out value))
				{
					list[i] = value;
				}
				else
				{
					anyIncorrect = true;
				}
			}
		}
		field.SetValue(target, list);
		return anyIncorrect ? FieldStatus.Incorrect : anyFound ? FieldStatus.Parsed : FieldStatus.Missing;
	}

	private static bool IsSupported(Type type)
	{
		return type == typeof(int) || type == typeof(float) || type == typeof(string);
	}

	private static bool TryRead(object value, Type type, CardBalanceField attribute, out object result)
	{
		string text = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		result = null;
		if (type == typeof(string))
		{
			result = text;
			return true;
		}
		if (type == typeof(int))
		{
			int number;
			if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				return false;
			}
			result = number + Convert.ToInt32(attribute.GetOption(Option.Delta, 0));
			return true;
		}
		float real;
		if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
		{
			return false;
		}
		result = real + Convert.ToSingle(attribute.GetOption(Option.Delta, 0f));
		return true;
	}
}
