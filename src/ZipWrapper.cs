using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Reads one zip archive: lists its files and unpacks single entries. The archive is opened for
/// each call.
/// </summary>
public class ZipWrapper
{
	private string zipPath;

	public ZipWrapper(string zipPath)
	{
		this.zipPath = zipPath;
	}

	/// <summary>The names of the file entries, folders left out, as stored: "assets/a.txt".</summary>
	public List<string> GetAllFiles()
	{
		List<string> files = new List<string>();
		using (ZipFile zipFile = new ZipFile(zipPath))
		{
			foreach (ZipEntry entry in zipFile)
			{
				if (entry.IsFile)
				{
					files.Add(entry.Name);
				}
			}
		}
		return files;
	}

	/// <summary>Writes the entry entryName to the file targetPath, making its folder.</summary>
	public void Unpack(string entryName, string targetPath)
	{
		using (ZipFile zipFile = new ZipFile(zipPath))
		{
			ZipEntry entry = zipFile.GetEntry(entryName);
			string directory = Path.GetDirectoryName(targetPath);
			if (directory.Length > 0)
			{
				Directory.CreateDirectory(directory);
			}
			using (Stream input = zipFile.GetInputStream(entry))
			using (FileStream output = File.Create(targetPath))
			{
				StreamUtils.Copy(input, output, new byte[4096]);
			}
		}
	}
}
