using System;
using System.Security.Cryptography;
using System.Text;

namespace PRINETOR.Freight.Common
{
    /// <summary>
    /// Symmetric encryption of short texts such as saved passwords: AES-256 keyed by the SHA-256
    /// of the key text, a fresh IV in front of the cipher text, the whole given as Base64.
    /// </summary>
    public static class Encryption
    {
        public static string Encrypt(string text, string key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = KeyBytes(key);
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var plain = Encoding.UTF8.GetBytes(text);
                    var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    var output = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(output, 0);
                    cipher.CopyTo(output, aes.IV.Length);
                    return Convert.ToBase64String(output);
                }
            }
        }

        /// <summary>
        /// Throws a CryptographicException when the key is not the one the text was encrypted with.
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            var input = Convert.FromBase64String(text);
            using (var aes = Aes.Create())
            {
                aes.Key = KeyBytes(key);
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(input, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(input, iv.Length, input.Length - iv.Length));
                }
            }
        }

        private static byte[] KeyBytes(string key)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
            }
        }
    }
}
