/*
 * Holds one downloaded bundle: its description text and zip bytes. The constructor splits the
 * description into tokens and takes the bundle name from them. Unpack extracts the zip into
 * persistentDataPath and records asset names. If an encrypted configuration exists there, it
 * decrypts it, checks its MD5 against the RSA-decrypted hash file, and registers the configuration
 * ID as an image prefix. Process clears the asset names and then calls onFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using MiniJSON;

public class SFSAPIDownloadedBundle{
	private string name = string.Empty;
	private string path = string.Empty;
	private string[] splittedBundleDescription;
	private Stream zippedBytestream;
	
	private List<string> assetFileNames = new List<string>();
	
	private string configurationPath = string.Empty;
	private int configurationNumber = -1;
	private bool unpacked = false;
	
	public List<string> AssetFileNames{
		get{
			return assetFileNames;
		}
	}
	
	public string ConfigurationPath{
		get{
			return configurationPath;
		}
	}
	
	public string Name
	{
		get {
			return name;
		}
	}
	
	public string Unpacked{
		get{
			return unpacked.ToString();
		}
	}
	
	public SFSAPIDownloadedBundle(string description, byte[] zippedBundlesBytestream){		
		// StringSplitOptions.None keeps empty tokens, so a trailing newline leaves an empty last
		// token. That makes Length - 2 the last real token, and the name is the text before its
		// first '.'; for example, "card.png" gives "card".
		splittedBundleDescription = description.Split(new []{"\r\n", "\n" , " "},StringSplitOptions.None);
		
		name = splittedBundleDescription[splittedBundleDescription.Length-2].Split('.')[0];		
		path = Application.persistentDataPath;
		
		zippedBytestream = new MemoryStream(zippedBundlesBytestream) as Stream;		
		zippedBundlesBytestream = null;
	}
	
	public bool Unpack(){	
		bool success = FileHelper.UnzipStream(zippedBytestream, path);
		zippedBytestream.Close();
		zippedBytestream.Dispose();
		GC.SuppressFinalize(zippedBytestream);
		
		zippedBytestream = null;
		if (success) {
			// Reads the description as six-token records, each starting with a file name. For
			// example, 13 tokens give records at 0 and 6, and the name is taken before the first
			// '.'.
			for(int i = 0; i < splittedBundleDescription.Length - 1; i+=6)
			{							
				string assetFileName = splittedBundleDescription[i].Split('.')[0];
				assetFileNames.Add(assetFileName);
			}

			unpacked = true;
				
				
		}


		if (success) {
			string json = string.Empty;
			string encryptedConfigPath = Application.persistentDataPath + "/" + MainParser.ConfigurationEncryptedFileName;
			string md5path = Application.persistentDataPath + "/" + MainParser.ConfigurationMD5FileName;
			
			string configHash = string.Empty;
			string fileHash = string.Empty;
			
			if (File.Exists (encryptedConfigPath)) {
		
				try {
					json = AESDecryptor.DecryptConfiguration (encryptedConfigPath);
				} catch (Exception e) {
					// A configuration that can't be decrypted (the key's placeholder parts) leaves the bundle unpacked in error.
					TDebug.LogError ("Configuration error - " + e.Message);
					return false;
				}

				// Decryption runs before the hash check, so a hash mismatch still returns false
				// after the JSON has been decrypted.
				configHash = AESDecryptor.ConfigurationHash (encryptedConfigPath);

				if (File.Exists (md5path) && !string.IsNullOrEmpty(configHash)) {
					fileHash = AESDecryptor.DecryptString (md5path);
			
					if (fileHash != configHash) {
						TDebug.LogError ("Configuration error - MD5 hash file");
						return false;
					} 
				
				} else {
					TDebug.LogError ("Configuration error. MD5 hash file missing.");
					return false;
				}
			} 

			// With no encrypted configuration, json stays empty and prefixes are added only if
			// deserializing yields a dictionary with "configurationId". A value that is not an
			// integer makes int.Parse throw.
			var result = (Dictionary<string,object>) Json.Deserialize (json);
			if (result != null && result.ContainsKey ("configurationId")) {
				configurationNumber = int.Parse (result ["configurationId"].ToString ());
	
				AvatarManager imageManager = UnityEngine.Object.FindObjectOfType (typeof(AvatarManager)) as AvatarManager;
				imageManager.SmallAvatarManager.AddPrefix (configurationNumber + "-");
				imageManager.BigAvatarManager.AddPrefix (configurationNumber + "-"); 
				
				SkillImageManager si = UnityEngine.Object.FindObjectOfType (typeof(SkillImageManager)) as SkillImageManager;
				si.SkillManager.AddPrefix (configurationNumber + "-");
				si.SmallSkillManager.AddPrefix (configurationNumber + "-");
				
				CardImageManager ci = UnityEngine.Object.FindObjectOfType (typeof(CardImageManager)) as CardImageManager;
				ci.SmallImageManager.AddPrefix (configurationNumber + "-");
				ci.BigImageManager.AddPrefix (configurationNumber + "-");
			}
		}

		return success;

		
	}	
	
	/// <summary>
	/// The loop has no effect on state; only clearing the names and the callback matter.
	/// </summary>
	public void Process(ActionDelegate onFinish, int configurationID)
	{				
		foreach (string assetFileName in assetFileNames) {

			if (assetFileName.Contains ("configuration")) {
				continue;
			}
		}			
		
		assetFileNames.Clear();
		assetFileNames = new List<string>(); 
		
		if(onFinish != null)
		{
			onFinish();
		}	
		
	}
}
