/*
 * Encrypts UTF-8 text to Base64 and back with a pass phrase. Create derives both key and IV from
 * the phrase, so the same phrase and text always give the same output. Decrypt needs the exact
 * phrase used to encrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Jalsano.Framework
{
    /// <summary>
    /// Encrypts text with a pass phrase (Rijndael, key and IV derived from the phrase), as Base64.
    /// </summary>
    public static class RijndaelManagedEncryptDecrypt
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Jalsano.TDS");

        public static string Encrypt(string text, string passPhrase)
        {
            using (RijndaelManaged rijndael = Create(passPhrase))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(rijndael.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string Decrypt(string text, string passPhrase)
        {
            using (RijndaelManaged rijndael = Create(passPhrase))
            {
                // Input that is not valid Base64 throws FormatException here.
                byte[] bytes = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(rijndael.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static RijndaelManaged Create(string passPhrase)
        {
            // PBKDF2 with the fixed salt and 1000 rounds; the first 32 bytes become a 256-bit key,
            // the next 16 the 128-bit IV.
            Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(passPhrase, Salt, 1000);
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Key = derived.GetBytes(32);
            rijndael.IV = derived.GetBytes(16);
            return rijndael;
        }
    }
}
