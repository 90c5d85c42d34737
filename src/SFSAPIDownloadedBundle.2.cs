/*
 * Wraps one downloaded bundle: a whitespace-split description and the zipped bytes. Unpack unzips
 * the archive into the persistent data folder and collects asset names. It then checks the
 * configuration file's MD5 against a stored hash, and registers the configuration ID as a
 * file-name prefix on all image managers. Process later clears the asset list and calls back. The
 * constructor must run first, and Unpack releases the stream, so Unpack can run only once.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using P3;
using Prime31;

public class SFSAPIDownloadedBundle {

    private bool unpacked = false;

    private string name = string.Empty;
    public string Name {
        get { return this.name; }
    }

    /// <summary>
    /// Returns the flag as text, True or False.
    /// </summary>
    public string Unpacked {
        get { return this.unpacked.ToString(); }
    }

    private string[] splittedBundleDescription = null;
    private Stream zippedBytestream = null;
    private string path = string.Empty;

    private string configurationPath = string.Empty;
    public string ConfigurationPath {
        get { return this.configurationPath; }
    }

    private int configurationNumber = -1;
    private List<string> assetFileNames = new List<string>();
    public List<string> AssetFileNames {
        get { return this.assetFileNames; }
    }

    public SFSAPIDownloadedBundle(string description, byte[] zippedBundlesBytestream) {
        // None keeps empty tokens, so a trailing newline leaves an empty last token; the name then
        // comes from the final word, cut at its first dot. A description with fewer than two
        // tokens throws here.
        splittedBundleDescription = description.Split(new string[] { "\r\n", "\n", " " }, StringSplitOptions.None);
        name = splittedBundleDescription[splittedBundleDescription.Length - 2].Split(new char[] { '.' })[0];

        path = Application.persistentDataPath;

        // The stream reads over the byte array the caller passed in.
        zippedBytestream = new MemoryStream(zippedBundlesBytestream);
        zippedBundlesBytestream = null;
    }


    public bool Unpack() {
        // Extracts into Application.persistentDataPath, the same folder
        // DeletePersistentFolderBundlesAndConfiguration cleans.
        bool success = FileHelper.UnzipStream(zippedBytestream, path);

        // The stream is released whatever the unzip result, so a second Unpack call would hit a
        // null stream.
        zippedBytestream.Close();
        zippedBytestream.Dispose();
        GC.SuppressFinalize(zippedBytestream);
        zippedBytestream = null;

        if (success) {
            // Takes every sixth token as an asset name, cut at its first dot: tokens 0, 6 and 12
            // for an 18-token description.
            for (int i = 0; i < splittedBundleDescription.Length - 1; i = i + 6) {
                string assetFileName = splittedBundleDescription[i].Split(new char[] { '.' })[0];
                assetFileNames.Add(assetFileName);
            }
            unpacked = true;
        }

        if (success) {
            // health check - load configuration file
            string jsonMap = string.Empty;
            string pathConfigEncrypted = Application.persistentDataPath + "/" + MainParser.ConfigurationEncryptedFileName;
            string pathConfig = Application.persistentDataPath + "/" + MainParser.ConfigurationFileName;
            string pathMD5 = Application.persistentDataPath + "/" + MainParser.ConfigurationMD5FileName;

            string configHashMD5 = string.Empty;
            string decriptedMD5 = string.Empty;
            // When no encrypted configuration was unpacked, jsonMap stays empty and the MD5 check
            // is skipped.
            if (File.Exists(pathConfigEncrypted)) {
                jsonMap = AESDecryptor.DecryptConfiguration(pathConfigEncrypted);
                configHashMD5 = AESDecryptor.ConfigurationHash(pathConfigEncrypted);

                // Fails if the MD5 file is missing, the computed hash is empty, or the decrypted
                // hash differs; the files stay unzipped and unpacked stays true.
                if (File.Exists(pathMD5) && !string.IsNullOrEmpty(configHashMD5)) {
                    decriptedMD5 = AESDecryptor.DecryptString(pathMD5);
                    if (decriptedMD5 != configHashMD5) {
                        TDebug.LogError("Configuration error - MD5 hash file");
                        return false;
                    }
                }
                else {
                    TDebug.LogError("Configuration error. MD5 hash file missing.");
                    return false;
                }
            }

            Dictionary<string, object> downloadedConfiguration = (Dictionary<string, object>)MiniJSON.Json.Deserialize(jsonMap);
            if (downloadedConfiguration != null && downloadedConfiguration.ContainsKey("configurationId")) {
                // int.Parse throws when configurationId is not an integer string.
                configurationNumber = int.Parse(downloadedConfiguration["configurationId"].ToString());
                // The same six prefix registrations as SFSAPIBundleDownloader.Awake, here with the
                // bundle's own configuration number, so images named like 718-x can be found.
                AvatarManager managerAvatar = UnityEngine.Object.FindObjectOfType(typeof(AvatarManager)) as AvatarManager;
                managerAvatar.SmallAvatarManager.AddPrefix(configurationNumber + "-");
                managerAvatar.BigAvatarManager.AddPrefix(configurationNumber + "-");

                SkillImageManager managerSkill = UnityEngine.Object.FindObjectOfType(typeof(SkillImageManager)) as SkillImageManager;
                managerSkill.SkillManager.AddPrefix(configurationNumber + "-");
                managerSkill.SmallSkillManager.AddPrefix(configurationNumber + "-");

                CardImageManager managerCard = UnityEngine.Object.FindObjectOfType(typeof(CardImageManager)) as CardImageManager;
                managerCard.SmallImageManager.AddPrefix(configurationNumber + "-");
                managerCard.BigImageManager.AddPrefix(configurationNumber + "-");
            }
        }
        return success;
    }


    public void Process(ActionDelegate onFinish, int configurationID) {
        foreach (string objectsFileName in assetFileNames) {
            if (objectsFileName.Contains("configuration")) {
                continue;
            }
        }
        // Empties the name list, then invokes onFinish synchronously, which lets
        // ProcessDownloadedBundle move straight on to the next bundle.
        assetFileNames.Clear();
        assetFileNames = new List<string>();

        if (onFinish != null)
            onFinish();
    }
}
