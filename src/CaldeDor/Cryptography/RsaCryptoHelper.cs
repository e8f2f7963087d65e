using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using CaldeDor.Extensions;

namespace CaldeDor.Cryptography
{
    public static class RsaCryptoHelper
    {
        public static string GetStringFromResource(string resourcefileName)
        {
            var filePath = GlobalConstants.EmbededResources + resourcefileName;
            var r = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath));
            var fileStr = r.ReadToEnd();
            r.Close();
            return fileStr;
        }

        /// <summary>
        /// Gets the crypto provider.
        /// </summary>
        /// <param name="keyFileName">Name of the key file.</param>
        /// <returns></returns>
        private static RSACryptoServiceProvider GetCryptoProvider(string keyFileName)
        {
            var cryptoProvider = new RSACryptoServiceProvider(new CspParameters { Flags = CspProviderFlags.UseMachineKeyStore });
            cryptoProvider.FromXmlString(GetStringFromResource(keyFileName));
            return cryptoProvider;
        }

        /// <summary>
        /// Encrypts the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        public static byte[] Encrypt(string text)
        {
            RSACryptoServiceProvider cryptoProvider = GetCryptoProvider(GlobalConstants.Security.Puk);
            return cryptoProvider.Encrypt(Encoding.Unicode.GetBytes(text), false);
        }

        /// <summary>
        /// Decrypts the specified encrypted bytes.
        /// </summary>
        /// <param name="encryptedBytes">The encrypted bytes.</param>        
        public static string Decrypt(byte[] encryptedBytes)
        {
            RSACryptoServiceProvider cryptoProvider = GetCryptoProvider(GlobalConstants.Security.Prk);
            byte[] decryptedBytes = cryptoProvider.Decrypt(encryptedBytes, false);
            return Encoding.Unicode.GetString(decryptedBytes);
        }

        /// <summary>
        /// Gets the decoded connection string.
        /// </summary>
        /// <param name="originalConnectionString">The string containing the original connection string.</param>
        /// <param name="hashedPassword">The string containing the hashed password.</param>
        public static string GetDecodedConnectionString(string originalConnectionString, string hashedPassword)
        {
            if (hashedPassword.IsNullOrTrimEmpty())
                return originalConnectionString;

            if (!originalConnectionString.EndsWith(";"))
                originalConnectionString += ";";

            byte[] passwordBytes = System.Convert.FromBase64String(hashedPassword);
            return originalConnectionString + "pwd=" + Decrypt(passwordBytes);
        }
    }
}
