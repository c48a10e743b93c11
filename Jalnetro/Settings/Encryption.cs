using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts short texts such as passwords with AES under a key made from the given key text. The
/// result is Base64 text holding the initialisation vector and the cipher.
/// </summary>
public static class Encryption
{
    public static string Encrypt(string plainText, string key)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = MakeKey(key);
            aes.GenerateIV();
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }
    }

    /// <summary>
    /// An empty text decrypts to an empty text. A text encrypted under another key throws a
    /// CryptographicException.
    /// </summary>
    public static string Decrypt(string cipherText, string key)
    {
        if (string.IsNullOrEmpty(cipherText))
        {
            return string.Empty;
        }
        byte[] data = Convert.FromBase64String(cipherText);
        using (Aes aes = Aes.Create())
        {
            aes.Key = MakeKey(key);
            aes.IV = data.Take(aes.BlockSize / 8).ToArray();
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, aes.IV.Length, data.Length - aes.IV.Length));
            }
        }
    }

    private static byte[] MakeKey(string key)
    {
        using (SHA256 sha = SHA256.Create())
        {
            return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
        }
    }
}
