/*
 * Returns the 32-byte SHA-256 digest of text joined with salt: when encryptSalt is true the UTF-8
 * salt is prepended; otherwise the salt is Base64-decoded and appended.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CaldeDor.Cryptography
{
    public static class Sha256CryptoHelper
    {
        public static byte[] EncryptToSHA(string text, string salt, bool encryptSalt = true)
        {
            var encoding = new UTF8Encoding();
            var crypto = new SHA256CryptoServiceProvider();
            var fullText = encryptSalt ? encoding.GetBytes(salt + text) : encoding.GetBytes(text).Concat(Convert.FromBase64String(salt)).ToArray();
            return crypto.ComputeHash(fullText);
        }
    }
}
