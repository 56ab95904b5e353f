// Stand-in for the CryptLib AES library (the original cannot be had here).
using System;
using System.Security.Cryptography;
using System.Text;

public class CryptLib
{
    public string encrypt(string plainText, string key, string iv)
    {
        using (Aes aes = Create(key))
        {
            byte[] data = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(aes.EncryptCbc(data, IvBytes(iv)));
        }
    }

    public string decrypt(string cipherText, string key, string iv)
    {
        using (Aes aes = Create(key))
        {
            byte[] data = Convert.FromBase64String(cipherText);
            return Encoding.UTF8.GetString(aes.DecryptCbc(data, IvBytes(iv)));
        }
    }

    private static Aes Create(string key)
    {
        Aes aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        return aes;
    }

    private static byte[] IvBytes(string iv)
    {
        byte[] bytes = new byte[16];
        if (Convert.TryFromBase64String(iv, bytes, out int written) && written == 16)
        {
            return bytes;
        }
        return Encoding.UTF8.GetBytes(iv);
    }
}
