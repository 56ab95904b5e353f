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
		string encryptedString = _crypt.encrypt (originalString, keyV1, initVectorV1);
		byte[] readBytes = System.Convert.FromBase64String(encryptedString); 
		string hexStr3 = System.BitConverter.ToString(readBytes);    
		hexStr3 = hexStr3.Replace("-",string.Empty);  
		string hexStr4 = System.BitConverter.ToString(Encoding.UTF8.GetBytes(keyV1));  
		hexStr4 = hexStr4.Replace("-", string.Empty);  

		// Decrypted using CryptLib.decrypt
		string decryptedString = _crypt.decrypt (encryptedString, keyV1, initVectorV1);
	}
}
