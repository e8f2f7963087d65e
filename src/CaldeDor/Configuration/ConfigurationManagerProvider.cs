using System;
using System.Configuration;
using System.Globalization;

namespace CaldeDor.Configuration
{
	/// <summary>
	/// A configuration provider that works on the native ConfigurationManager from the .Net Framework.
	/// </summary>
	public class ConfigurationManagerProvider : IConfigurationProvider
	{
		#region Member Variables
		private readonly CultureInfo _culture;
		#endregion Member Variables

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationManagerProvider"/> class.
		/// </summary>
		/// <param name="culture">The culture.</param>
		public ConfigurationManagerProvider(CultureInfo culture)
		{
			_culture = culture;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationManagerProvider"/> class using the InvariantCulture
		/// </summary>
		public ConfigurationManagerProvider() : this(CultureInfo.InvariantCulture)
		{
		}
		#endregion

		#region Culture
		/// <summary>
		/// The culture against which type conversions will be performed.
		/// </summary>
		public CultureInfo Culture
		{
			get { return _culture; }
		}
		#endregion

		#region Get calls

		/// <summary>
		/// Gets the app setting.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="parameters">Optional parameters used when looking up the requested key.</param>
		/// <returns></returns>
		public virtual string AppSetting(string key, IAdvancedConfigurationParameters parameters = null)
		{
			return ConfigurationManager.AppSettings[key];
		}

		/// <summary>
		/// Gets the connection string.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="parameters">Optional parameters used when looking up the requested key.</param>
		/// <returns></returns>
		public virtual string ConnectionString(string key, IAdvancedConfigurationParameters parameters = null)
		{
			return ConfigurationManager.ConnectionStrings[key].ConnectionString;
		}
		#endregion Get calls

		#region Set calls

		/// <summary>
		/// Saves the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		/// <param name="section">The section.</param>
		/// <param name="parameters">Optional parameters used when looking up the requested key.</param>
		/// <returns></returns>
		public bool Save(string key, string value, ConfigurationSections section, IAdvancedConfigurationParameters parameters = null)
		{
			var cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			switch (section)
			{
				case ConfigurationSections.AppSetting:
					var appSettingsSection = cfg.AppSettings;
					if (appSettingsSection.Settings[key] != null)
						appSettingsSection.Settings[key].Value = value;
					else
						appSettingsSection.Settings.Add(key, value);
					break;
				case ConfigurationSections.ConnectionString:
					var connectionStrings = cfg.ConnectionStrings;
					if (connectionStrings.ConnectionStrings[key] != null)
						connectionStrings.ConnectionStrings[key].ConnectionString = value;
					else
						connectionStrings.ConnectionStrings.Add(new ConnectionStringSettings(key, value));
					break;
				default:
					throw new ArgumentOutOfRangeException("section");
			}
			cfg.Save(ConfigurationSaveMode.Modified);
			return true;
		}
		#endregion Set calls

		/// <summary>
		/// Gets a configuration section.
		/// </summary>
		/// <param name="sectionName">Name of the configuration section to get.</param>
		/// <returns>Returns an object representing the requested configuration section.</returns>
		public object GetSection(string sectionName)
		{
			Ensure.Argument.NotNullOrEmpty(sectionName, "sectionName");
			return ConfigurationManager.GetSection(sectionName);
		}
	}
}
