/*
 * Keeps a serial key and an encrypted, machine-tied copy of it in PlayerPrefs, along with the
 * string tools around it. Init loads both entries into static fields and writes defaults on first
 * run. RegisterGame formats a serial, appends the MD5 of the processor type, encrypts the result
 * with a PBKDF2-derived Rijndael key and stores both strings. EncryptKeyPHP and DecryptKeyPHP are
 * a separate pair that prefix a salted MD5 to the Base64 serial and check it on the way back. The
 * HTTP, random string, MD5, XOR and Base64 helpers are static and keep no state.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

public class CoreDRM {

	/// <summary>
	/// Cached copies of the PlayerPrefs entries "key" and "hashkey"; they are filled only once Init
	/// has run.
	/// </summary>
	private static string key = string.Empty;
	private static string hashkey = string.Empty;

	//encryption
	private static string passPhrase = "PASSPHRASE_PLACEHOLDER";        // can be any string
	private static string salt = "SALT_PLACEHOLDER"; 			  // Salt value
	/// <summary>
	/// Its ASCII bytes become the CBC IV, which must match the 16-byte block size; with any other
	/// length, creating the encryptor or decryptor throws.
	/// </summary>
	private static string initVector = "IV_PLACEHOLDER16";                      // must be 16 bytes
	private const int iterations = 3; 
	/// <summary>
	/// A size in bits: EncryptKey divides it by 8, so 256 asks PBKDF2 for a 32-byte key.
	/// </summary>
	private const int size = 256;

	private static bool initialized = false;
	
	public static void Init(){
		
		Debug.Log ("DRM started.");
		
		// First run is detected by the missing "hashkey" entry, and both entries are written so
		// the reads below always find a value.
		if(PlayerPrefs.HasKey("hashkey") == false){
			PlayerPrefs.SetString("key", "0000-0000-0000-0000");
			PlayerPrefs.SetString("hashkey", "not-registered");
		}
		
		key = PlayerPrefs.GetString("key");
		// A stored value of fewer than two characters is swapped for a fixed filler string.
		if(key.Length < 2){
			key = ")))))))";
		}
		
		hashkey = PlayerPrefs.GetString("hashkey");
		if(hashkey.Length < 2){
			hashkey = "ggggggggggggg";
		}
		
		initialized = true;
		
	}
	// Use this for initialization
	void Start () {
		
		

	}
	
	// Update is called once per frame
	void Update () {
	
		
		
		
	}
	
	public static bool  Connect(string path){
		
		
		
		return false;
	}
	
	/// <summary>
	/// Sends parameters as an ASCII form-encoded POST body and returns the trimmed response text,
	/// or null when no response can be read.
	/// </summary>
	public static string HttpSendAndReceive(string uri,string parameters)
	  {
	    // parameters: name1=value1&name2=value2	
		
		
	    WebRequest webRequest = WebRequest.Create(uri);
	    webRequest.ContentType = "application/x-www-form-urlencoded";
	    webRequest.Method = "POST";
	    byte[] bytes = Encoding.ASCII.GetBytes(parameters);
	    Stream os = null;
			
	
	    // A WebException while sending is only logged; the method still goes on to request the
	    // response.
	    try  { // send the Post
		      webRequest.ContentLength = bytes.Length;   //Count bytes to send
		      os = webRequest.GetRequestStream();
		      os.Write (bytes,0,bytes.Length);         //Send it
		} catch (WebException ex)  {
		      UnityEngine.Debug.LogError("HttpPost: Request error - " + ex.Message);
		} finally  {
		      if (os != null) {
		          // Closing the request stream ends the body before GetResponse is called.
		          os.Close();
			  }
		}
		
	 	    
		
	
	    try  {
		      // GetResponse throws WebException on failures such as an error status; the handler
		      // below logs it and the method returns null.
		      WebResponse webResponse = webRequest.GetResponse();
		      if(webResponse == null)
			      return null;
			  	var sr = new StreamReader(webResponse.GetResponseStream());
		      string wwwText = sr.ReadToEnd().Trim();
			  return wwwText;
	
		} catch (WebException ex)  {
			UnityEngine.Debug.LogError("HttpPost: Response error - " + ex.Message);
		}
	    return null;
	  }
	
	/// <summary>
	/// Joins random file names with their dots removed until the text is long enough, then cuts it
	/// to length. Each name gives 11 letters or digits, so length 20 takes two names (22
	/// characters) trimmed to 20. A length of 0 returns an empty string, and a negative length
	/// throws in Substring.
	/// </summary>
	public static string RandString(int length) {
     	string x = Path.GetRandomFileName();
     	x = x.Replace (".","");
 

	     while(x.Length<length) {
	     	x = x + Path.GetRandomFileName();
	     	x = x.Replace (".","");
	     } 
	     x = x.Substring(0,length);
     return x;
	}
	
	/// <summary>
	/// Derives keySize/8 bytes from the passphrase and salt with PBKDF2, encrypts the UTF-8 text
	/// with Rijndael in CBC mode under the ASCII IV, and returns Base64. DecryptKey restores the
	/// text only with the same passphrase, salt, iteration count, IV and size.
	/// </summary>
	private static string EncryptKey(string inputText, string passPhrase, string saltValue, int passwordIterations, string initVector, int keySize) {
		
		byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
		byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);
		byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(inputText);
		Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase,  saltValueBytes, passwordIterations);
		byte[] keyBytes = password.GetBytes(keySize / 8);
		RijndaelManaged symmetricKey = new RijndaelManaged();
		symmetricKey.Mode = CipherMode.CBC;
		ICryptoTransform encryptor =
		symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
		MemoryStream memoryStream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(memoryStream,encryptor, CryptoStreamMode.Write);
		cryptoStream.Write(plainTextBytes,0,plainTextBytes.Length);
		// Writes the padded final block; without it the ciphertext would lack its last block.
		cryptoStream.FlushFinalBlock();
		byte[] cipherTextBytes = memoryStream.ToArray();
		memoryStream.Close();
		cryptoStream.Close();
		string cipherText = System.Convert.ToBase64String(cipherTextBytes);
			
		string kstr = "0000-0000-0000-0000";
		int bo = (int)kstr[4];
		bo = bo ^ 129;
		
		UnityEngine.Debug.Log((char)(bo));
		
		return cipherText;

	}
	
	/// <summary>
	/// Reverses EncryptKey, returning an empty string on any exception, for example bad Base64 or a
	/// padding error from a wrong key.
	/// </summary>
	private static string DecryptKey(string inputText, string passPhrase, string saltValue, int passwordIterations, string initVector, int keySize) {
	
		try {
			byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
			byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);
			byte[] cipherTextBytes = Convert.FromBase64String(inputText);
			
			Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase,  saltValueBytes, passwordIterations);
			
			byte[] keyBytes = password.GetBytes(keySize / 8);
			
			RijndaelManaged symmetricKey = new RijndaelManaged();
			symmetricKey.Mode = CipherMode.CBC;
			
			ICryptoTransform decryptor =
			symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
			
			MemoryStream memoryStream =
			new MemoryStream(cipherTextBytes);
			CryptoStream cryptoStream =
			new CryptoStream(memoryStream, decryptor,CryptoStreamMode.Read);
			// Padded plaintext is never longer than its ciphertext, so this buffer is large
			// enough; only decryptedByteCount bytes are turned into text.
			byte[] plainTextBytes = new byte[cipherTextBytes.Length];
			int decryptedByteCount = cryptoStream.Read(plainTextBytes,0,plainTextBytes.Length);
			
			memoryStream.Close();
			cryptoStream.Close();
			string plainText = System.Text.Encoding.UTF8.GetString(plainTextBytes, 0,decryptedByteCount);
			return plainText;
		} catch(System.Exception) {
			
			return string.Empty;
			
		}
	}

	/// <summary>
	/// Needs a serial of at least 12 characters, or Substring throws. "ABCD1234EFGH5678" becomes
	/// "ABCD-1234-EFGH-5678", and everything from the 13th character on goes into the last group.
	/// </summary>
	public static void RegisterGame(string serial){
				
		string part1 = serial.Substring(0,4);
		string part2 = serial.Substring(4,4);
		string part3 = serial.Substring(8,4);
		string part4 = serial.Substring(12);
		string fullKeyStr = part1 + "-" + part2 + "-" + part3 + "-" + part4;
		
		// Appending the MD5 of SystemInfo.processorType ties the stored ciphertext to this
		// machine's processor type; the result is EncryptKey's Base64 output.
		string encryptedKeyXOR = EncryptKey( fullKeyStr + FastMD5(SystemInfo.processorType), passPhrase, salt, 3, initVector, size);
		
		PlayerPrefs.SetString("key", fullKeyStr);
		PlayerPrefs.SetString("hashkey", encryptedKeyXOR);
		
		
	}

	
	
	/// <summary>
	/// Returns 32 hex digits of a salted double MD5 followed by the Base64 of the serial, so
	/// DecryptKeyPHP can split at index 32; for example, the serial "AB" ends in "QUI=".
	/// </summary>
	public static string EncryptKeyPHP(string serial_key)
	{
		string serialkey = FastMD5(FastMD5(serial_key) + serial_key + "HASH_SALT_PLACEHOLDER");
		
		return serialkey + EncodeTo64(serial_key);
	}
	
	/// <summary>
	/// Decodes the part after the 32-character prefix, recomputes the hash from it and returns the
	/// serial only when the hash equals the prefix, otherwise an empty string; input shorter than
	/// 32 characters throws in Substring.
	/// </summary>
	public static string DecryptKeyPHP(string encrypted_key){
		//get key
		string entkey = encrypted_key.Substring(0, 32);
		
		//get encoded str
		string serial_key = DecodeFrom64(encrypted_key.Substring(32));
		
		//compare decrypted serialkey with encoded one
		string serialkey = FastMD5(FastMD5(serial_key) + serial_key + "HASH_SALT_PLACEHOLDER");
		
		if(entkey != serialkey){
			return string.Empty;
		}
		
		return serial_key;
	}
	
	/// <summary>
	/// Unlike DecodeFrom64, it does not catch errors, so invalid Base64 throws.
	/// </summary>
	private static string Base64DecodeSTR(string input)
	{
		byte[] decbuff = System.Convert.FromBase64String(input);
		return System.Text.Encoding.ASCII.GetString(decbuff);
	}

	/// <summary>
	/// Hashes the ASCII bytes, so non-ASCII characters become '?' first, and returns 32 lowercase
	/// hex digits, two per byte.
	/// </summary>
	public static string FastMD5(string input)
	{
		MD5 md5 = MD5.Create();
	    byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
	    byte[] hash = md5.ComputeHash(inputBytes);

	    StringBuilder sb = new StringBuilder();
	    for (int i = 0; i < hash.Length; i++)
	    {
	        sb.Append(hash[i].ToString("x2").ToLower());
	   }

	    string retval = sb.ToString();
	    return retval;
	}
	

	/// <summary>
	/// XORs each character with hash; applying it twice with the same character gives back the
	/// input.
	/// </summary>
	public static string XOR1(string input, char hash){
			
		StringBuilder buffer = new StringBuilder(input);
		
		StringBuilder outBuff = new StringBuilder(input.Length);
		
		for(int i=0;i<input.Length;i++){
			
			char c = buffer[i];
			c ^= hash;
			
			outBuff.Append(c);
		}
		
		
		return outBuff.ToString();
	}
	
	/// <summary>
	/// Returns an empty string on any exception; non-ASCII characters become '?', so DecodeFrom64
	/// cannot restore them.
	/// </summary>
	public static string EncodeTo64(string toEncode) {
	        
		try
		{
		            byte[] toEncodeAsBytes
		                  = System.Text.Encoding.ASCII.GetBytes(toEncode);
		            string returnValue
		                  = System.Convert.ToBase64String(toEncodeAsBytes);
		            return returnValue;
		} catch(System.Exception){
		           
				return string.Empty;
		}
	}
	
	/// <summary>
	/// Returns an empty string instead of throwing when the input is not valid Base64.
	/// </summary>
	public static string DecodeFrom64(string encodedData) {
	
	    try {
	            byte[] encodedDataAsBytes;
	            encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
	            string retVal =
	               System.Text.Encoding.ASCII.GetString(encodedDataAsBytes);
	            return retVal;
	
	     } catch(System.Exception) {
	        
			return string.Empty;
			}
	}
}
