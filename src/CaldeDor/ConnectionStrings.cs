namespace CaldeDor
{
    /// <summary>
    /// Class for reading values in the connectionstrings section that are based on the <see cref="DraririxConfig.Provider"/> configured configuration provider.
    /// </summary>
    public class ConnectionStrings : CachableConfiguration
    {
        public string GetString(string key, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            if (!DraririxConfig.UseCache)
                return DraririxConfig.InternalProvider.ConnectionString(key, parameters);

            return GetCached<string>(key, k => DraririxConfig.InternalProvider.ConnectionString(key, parameters));
        }

        public bool SetString(string key, string value, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            var saved = DraririxConfig.InternalProvider.Save(key, value, Configuration.ConfigurationSections.ConnectionString, parameters);
            if (saved && DraririxConfig.UseCache)
                SetCached(key, value);
            return saved;
        }
    }
}
