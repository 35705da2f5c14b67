/*
 * Encrypts strings with AES into Base64 and back, and hashes strings with SHA-256 into bytes or
 * uppercase hex. Both the encrypt and decrypt methods configure AES identically: CBC mode, PKCS7
 * padding, the same fixed 16-byte IV, and a key taken from the UTF-8 bytes of the key string. A
 * value decrypts only when both sides use that setup and the same key. Empty or null text returns
 * an empty string in both directions.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WelmeVex.Platform.Utility
{
    public class Encryption
    {
        public static string AesEncrypt(string key, string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";

            Aes aes = Aes.Create();

            aes.KeySize = 256;
            aes.BlockSize = 128;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // Assigning Key replaces the 256-bit KeySize set above with the key's own length. The
            // key string must therefore encode to 16, 24 or 32 UTF-8 bytes, or the setter throws;
            // a 32-character ASCII key keeps AES-256.
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.IV = new byte[16];

            var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

            byte[] encrypted = null;
            using (var ms = new MemoryStream())
            {
                using (var cryptostream = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    byte[] vs = Encoding.UTF8.GetBytes(text);
                    cryptostream.Write(vs, 0, vs.Length);
                }
                // Read only after the CryptoStream is disposed, because disposal writes the final
                // padded block. ToArray still works on the MemoryStream that the CryptoStream has
                // closed.
                encrypted = ms.ToArray();
            }

            return Convert.ToBase64String(encrypted);
        }

        public static string AesDecrypt(string key, string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";

            Aes aes = Aes.Create();

            aes.KeySize = 256;
            aes.BlockSize = 128;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.IV = new byte[16];

            var decryptor = aes.CreateDecryptor();

            byte[] decrypted = null;

            using (var ms = new MemoryStream())
            {
                using (var cryptostream = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                {
                    // Throws FormatException for text that is not Base64. A wrong key typically
                    // surfaces as a CryptographicException when the padding is checked as the
                    // stream closes.
                    byte[] vs = Convert.FromBase64String(text);
                    cryptostream.Write(vs, 0, vs.Length);
                }
                decrypted = ms.ToArray();
            }

            return Encoding.UTF8.GetString(decrypted);
        }

        public static byte[] GetHash(string inputString)
        {
            return SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        /// <summary>
        /// Renders the 32-byte digest as 64 uppercase hex characters, two per byte via X2.
        /// </summary>
        public static string GetHashString(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in GetHash(inputString))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }
    }
}
