/*
 * Checks RSA round-tripping of a non-ASCII string, then reads a connection string through an
 * encrypted configuration provider, and pins down how a decrypted password is appended to a
 * connection string.
 */
using System;
using CaldeDor.Configuration;
using CaldeDor.Cryptography;
using Xunit;

namespace CaldeDor.Tests
{
    public class EncryptedConfigTests
    {
        [Fact]
        public void Encrypted_Config()
        {
            Assert.Equal("pa55 wörd", RsaCryptoHelper.Decrypt(RsaCryptoHelper.Encrypt("pa55 wörd")));

            // DraririxConfig.Provider is static and shared, so the original is saved and put back
            // in finally, even when the assertion fails.
            var previous = DraririxConfig.Provider;
            try
            {
                DraririxConfig.Provider = new EncryptedConfigurationManagerProvider("Hash");
                Assert.Equal("server=db.local;uid=app;pwd=Secret1", DraririxConfig.ConnectionStrings.GetString("Db"));
            }
            finally
            {
                DraririxConfig.Provider = previous;
            }
        }

        [Fact]
        public void GetDecodedConnectionString_AppendsPasswordOrKeepsString()
        {
            // The hash is the Base64 of the encrypted password. A trailing ";" on the input is not
            // doubled, and a whitespace-only hash leaves the string as it was.
            var hash = Convert.ToBase64String(RsaCryptoHelper.Encrypt("x"));
            Assert.Equal("a=1;pwd=x", RsaCryptoHelper.GetDecodedConnectionString("a=1", hash));
            Assert.Equal("a=1;pwd=x", RsaCryptoHelper.GetDecodedConnectionString("a=1;", hash));
            Assert.Equal("a=1", RsaCryptoHelper.GetDecodedConnectionString("a=1", " "));
        }

        [Fact]
        public void ConnectionStringWithPassword_ComesBackUnchanged()
        {
            // The expected value already holds a PWD entry, written in upper case, and the call
            // returns it unchanged.
            Assert.Equal("server=db.local;uid=app;PWD=open", ConfigurationReader.GetConnectionString("Plain", "Hash"));
        }
    }
}
