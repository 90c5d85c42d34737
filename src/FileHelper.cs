using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

public static class FileHelper
{
	/// <summary>
	/// The key under which a bundle stores the asset of a path: the MD5 of the path's UTF-8 bytes
	/// as 32 lower-case hex digits, the same for the same path every time.
	/// </summary>
	public static string EncryptPath(string path)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(path));
			StringBuilder builder = new StringBuilder(hash.Length * 2);
			for (int i = 0; i < hash.Length; i++)
			{
				builder.Append(hash[i].ToString("x2"));
			}
			return builder.ToString();
		}
	}

	/// <summary>Unpacks the archive at zipPath into targetFolder; false when that fails.</summary>
	public static bool UnzipFile(string zipPath, string targetFolder)
	{
		try
		{
			using (FileStream stream = File.OpenRead(zipPath))
			{
				return UnzipStream(stream, targetFolder);
			}
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Unpacks the archive read from stream into targetFolder, keeping the entries' folders; false
	/// when the archive cannot be read or a file cannot be written. Entries whose path would lead
	/// out of targetFolder are skipped. The stream is left open for the caller.
	/// </summary>
	public static bool UnzipStream(Stream stream, string targetFolder)
	{
		string root = Path.GetFullPath(targetFolder);
		if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
		{
			root += Path.DirectorySeparatorChar;
		}

		try
		{
			using (ZipInputStream zipStream = new ZipInputStream(stream))
			{
				zipStream.IsStreamOwner = false;
				byte[] buffer = new byte[4096];
				ZipEntry entry;
				while ((entry = zipStream.GetNextEntry()) != null)
				{
					string fullPath = Path.GetFullPath(Path.Combine(root, entry.Name));
					if (!fullPath.StartsWith(root, StringComparison.Ordinal))
					{
						continue;
					}

					if (entry.IsDirectory)
					{
						Directory.CreateDirectory(fullPath);
						continue;
					}

					Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
					using (FileStream output = File.Create(fullPath))
					{
						StreamUtils.Copy(zipStream, output, buffer);
					}
				}
			}
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
