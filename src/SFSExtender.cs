using System;
using System.Text;
using Sfs2X.Entities.Data;

/// <summary>
/// Puts strings and arrays into an SFSObject as encoded UTF strings, and reads them back: a string goes as the
/// Base64 of its UTF-8 bytes, so any character survives the server; an array goes as its StringEncoder text, encoded
/// the same way. A missing key reads as null.
/// </summary>
public static class SFSExtender
{
	public static void PutAndEncodeString(this ISFSObject obj, string key, string value)
	{
		obj.PutUtfString(key, Convert.ToBase64String(Encoding.UTF8.GetBytes(value)));
	}

	public static string GetAndDecodeString(this ISFSObject obj, string key)
	{
		string encoded = obj.GetUtfString(key);
		return encoded == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
	}

	public static void PutAndEncodeIntArray(this ISFSObject obj, string key, int[] values)
	{
		obj.PutAndEncodeString(key, StringEncoder.EncodeIntArray(values));
	}

	public static int[] GetAndDecodeIntArray(this ISFSObject obj, string key)
	{
		string decoded = obj.GetAndDecodeString(key);
		return decoded == null ? null : StringEncoder.DecodeIntArray(decoded);
	}

	public static void PutAndEncodeStringArray(this ISFSObject obj, string key, string[] values)
	{
		obj.PutAndEncodeString(key, StringEncoder.EncodeStringArray(values));
	}

	public static string[] GetAndDecodeStringArray(this ISFSObject obj, string key)
	{
		string decoded = obj.GetAndDecodeString(key);
		return decoded == null ? null : StringEncoder.DecodeStringArray(decoded);
	}
}
