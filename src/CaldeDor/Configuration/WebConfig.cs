using System;
using System.Configuration;

namespace CaldeDor.Configuration
{
	/// <summary>
	/// Class for reading values in the appsettings section.
	/// </summary>
	[Obsolete("Use DraririxConfig class")]
	public class WebConfig
	{
		/// <summary>
		/// Gets whether or not the configuration is configured to be in dev mode
		/// </summary>
		[Obsolete("Use DraririxConfig class")]
		public static bool IsDevelopment
		{
			get
			{
				return (ConfigurationManager.AppSettings[GlobalConstants.ConfigurationKeys.IsDevelopment] ?? "false").ToLower() == "true";
			}
		}

		/// <summary>
		/// Gets whether or not the configuration is configured to use the database repository
		/// </summary>
		[Obsolete("Use DraririxConfig class")]
		public static bool UseDbRepository
		{
			get
			{
				return (ConfigurationManager.AppSettings["UseDbRepository"] ?? "false").ToLower() == "true";
			}
		}

		/// <summary>
		/// Gets the connection string to where the settings are stored
		/// </summary>
		[Obsolete("Use DraririxConfig class")]
		public static string SettingsStorageConnectionString
		{
			get { return ConfigurationManager.AppSettings["SettingsStorage"]; }
		}

		/// <summary>
		/// The basket caching configuration string.
		/// </summary>
		[Obsolete("Use DraririxConfig class")]
		public static string BasketCachingConnectionString
		{
			get { return ConfigurationManager.AppSettings["BasketCaching"]; }
		}

		/// <summary>
		/// Gets whether or not the system is configured to use https
		/// </summary>
		[Obsolete("Use DraririxConfig class")]
		public static bool UseHttps
		{
			get
			{
				return (ConfigurationManager.AppSettings["UseHttps"] ?? "false").ToLower() == "true";
			}
		}
	}
}
