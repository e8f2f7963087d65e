using System;
using CaldeDor.Cryptography;
using CaldeDor.Extensions;

namespace CaldeDor.Configuration
{
	/// <summary>
	/// Handles encrypted configuration sections.
	/// </summary>
	public static class ConfigurationReader
	{
		/// <summary>
		/// Gets an unencrypted connection string.
		/// </summary>
		/// <param name="key">The connection string key.</param>
		/// <param name="encryptedSettingNameTail">The name of the key that ends the encrypted setting.</param>
		/// <returns></returns>
		public static string GetConnectionString(string key, string encryptedSettingNameTail)
		{
			var provider = new ConfigurationManagerProvider();
			var connectionString = provider.ConnectionString(key);
			var hash = provider.AppSetting(key + encryptedSettingNameTail);

			if (connectionString.Contains("pwd=", StringComparison.OrdinalIgnoreCase))
			{	// Connectionstring is not encrypted
				return connectionString;
			}
			return RsaCryptoHelper.GetDecodedConnectionString(connectionString, hash);
		}
	}
}
