/*
 * On start, encrypts a fixed message with CryptLib under a key and a base64 initialization vector,
 * turns the ciphertext and the key's UTF-8 bytes into uppercase hex strings without dashes, then
 * decrypts the ciphertext with the same key and vector; every result stays in a local.
 */
using UnityEngine;
using System.Text;

public class AesCSharp : MonoBehaviour {

	void Start () {
		string initVectorV1 = "4QesEr03HwE5H1C+ICw7SA==";
		// Key
		string keyV1 = "YOUR_32_CHARACTER_AES_KEY_HERE__";
		string originalString = "Meet me at the secret location at 8pm";
		// Encrypt using CryptLib.encrypt
		CryptLib _crypt=new CryptLib();
		// encrypt must return base64 text, because the next line decodes it with FromBase64String,
		// which throws on anything else.
		string encryptedString = _crypt.encrypt (originalString, keyV1, initVectorV1);
		byte[] readBytes = System.Convert.FromBase64String(encryptedString); 
		string encryptedHex = System.BitConverter.ToString(readBytes);    
		// BitConverter.ToString gives pairs like "4A-1F", so removing the dashes leaves plain hex.
		encryptedHex = encryptedHex.Replace("-",string.Empty);  
		string keyHex = System.BitConverter.ToString(Encoding.UTF8.GetBytes(keyV1));  
		keyHex = keyHex.Replace("-", string.Empty);  

		// Decrypted using CryptLib.decrypt
		string decryptedString = _crypt.decrypt (encryptedString, keyV1, initVectorV1);
	}
}
