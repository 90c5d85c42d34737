/*
 * Decrypts and hashes the configuration files that come inside downloaded bundles. Both AES
 * methods Base64-decode their text and decrypt it with AesManaged defaults, which are CBC mode
 * with PKCS7 padding. The key is the UTF-8 bytes of a literal prefix joined to
 * SFSAPICoreInternal.Instance.KPart(). DecryptString RSA-decrypts a small hash file with a key
 * held as XML. ConfigurationHash produces the MD5 text that SFSAPIDownloadedBundle.Unpack compares
 * with that decrypted hash before it trusts a configuration.
 */
using UnityEngine;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

public class AESDecryptor : MonoBehaviour {
	
	/// <summary>
	/// Reads the whole file as UTF-8 and decrypts it. The joined key string must give 16, 24 or 32
	/// UTF-8 bytes and the IV exactly 16, or setting them throws. Text that is not Base64 throws
	/// FormatException, and wrong padding throws CryptographicException; Unpack catches both.
	/// </summary>
	public static string DecryptConfiguration (string path) {
		
		string encrypedConfiguration = File.ReadAllText (path, Encoding.UTF8);

		UTF8Encoding utfEncoder = new UTF8Encoding ();
		AesManaged rijndaelCipher = new AesManaged();
		rijndaelCipher.Key = utfEncoder.GetBytes ("<AES_KEY_PREFIX>" + SFSAPICoreInternal.Instance.KPart());
		rijndaelCipher.IV = utfEncoder.GetBytes ("<AES_IV>");
		
		ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
		
		byte[] cipherText = Convert.FromBase64String( encrypedConfiguration );
		byte[] plainText = transform.TransformFinalBlock( cipherText, 0, cipherText.Length );
		
		string json = utfEncoder.GetString( plainText );
		
		return json;
	}
	
	/// <summary>
	/// Does the same work as DecryptConfiguration, but takes text already held in memory instead of
	/// a file path.
	/// </summary>
	public static string DecryptConfigurationText (string configurationText) {
		
		string encrypedConfiguration = configurationText;
		
		UTF8Encoding utfEncoder = new UTF8Encoding ();
		AesManaged rijndaelCipher = new AesManaged();
		rijndaelCipher.Key = utfEncoder.GetBytes ("<AES_KEY_PREFIX>" + SFSAPICoreInternal.Instance.KPart());
		rijndaelCipher.IV = utfEncoder.GetBytes ("<AES_IV>");
		
		ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
		
		byte[] cipherText = Convert.FromBase64String( encrypedConfiguration );
		byte[] plainText = transform.TransformFinalBlock( cipherText, 0, cipherText.Length );
		
		string json = utfEncoder.GetString( plainText );
		
		return json;
	}
	
	/// <summary>
	/// Strips tabs and line breaks before the Base64 decode. It then decrypts with PKCS#1 v1.5
	/// padding (false means no OAEP), so the file must hold exactly one RSA block.
	/// </summary>
	public static string DecryptString(string path)
	{
		string inputString = Regex.Replace( File.ReadAllText (path), "\\t|\\n|\\r", string.Empty);
		
		//secret key to secure the input string
		string securityKey = "<RSA_PRIVATE_KEY_XML>";
		
		var inputByteArray= Convert.FromBase64String(inputString);

		//process for decryption
		var sRsa = new RSACryptoServiceProvider();
		sRsa.FromXmlString(securityKey);
		var outputByteArray = sRsa.Decrypt(inputByteArray, false);
		var outputString = Encoding.UTF8.GetString(outputByteArray);
		return outputString;
	}
	
	/// <summary>
	/// Hashes the file's text re-encoded as UTF-8, not its raw bytes, and returns 32 lowercase hex
	/// digits. For example, bytes 0xAB 0x01 become "ab01". The decrypted hash file must use the
	/// same format to match.
	/// </summary>
	public static string ConfigurationHash(string path){

		string encrypedConfiguration = File.ReadAllText (path, Encoding.UTF8);
		UTF8Encoding utfEncoder = new UTF8Encoding ();
		byte[] bytesToHash = utfEncoder.GetBytes(encrypedConfiguration);

		//Hash using MD5
		byte[] hashedMD5Encoding = ((HashAlgorithm) CryptoConfig.CreateFromName("MD5")).ComputeHash(bytesToHash);
		//Get the resulting hex string
		string hashedMD5=  BitConverter.ToString(hashedMD5Encoding).Replace("-", string.Empty).ToLower();  


		return hashedMD5;
		
	}
}
