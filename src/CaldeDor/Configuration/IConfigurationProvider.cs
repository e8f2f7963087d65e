/*
 * Reads and writes application settings and connection strings, optionally from another
 * configuration location.
 */
using System.Configuration;
using System.Globalization;

namespace CaldeDor.Configuration
{
    public interface IConfigurationProvider
    {
        CultureInfo Culture { get; }
        /// <summary>
        /// Parameters default to null, so callers may leave them out.
        /// </summary>
        string AppSetting(string key, IAdvancedConfigurationParameters parameters = null);
        string ConnectionString(string key, IAdvancedConfigurationParameters parameters = null);
        /// <summary>
        /// The section argument decides whether the key is written as an app setting or as a
        /// connection string.
        /// </summary>
        bool Save(string key, string value, ConfigurationSections section, IAdvancedConfigurationParameters parameters = null);
        object GetSection(string sectionName);
    }
}
