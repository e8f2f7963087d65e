/*
 * Reads and writes typed values in the application-settings section through whatever provider
 * DraririxConfig.InternalProvider resolves at call time. Each Get method fetches the raw string,
 * tries to parse it, and falls back to the caller's default when the value is missing or does not
 * parse. JSON and XML reads instead wrap any failure in a DraririxConfigException that names the
 * key. Each Set method formats its value as a string and passes it to the provider's Save for the
 * AppSetting section. None of these members use the inherited cache, so every call goes back to
 * the provider.
 */
using System;
using System.Globalization;
using CaldeDor.Extensions;

namespace CaldeDor
{
    /// <summary>
    /// Class for reading values in the appsettings section
    /// </summary>
    public class AppSettings : CachableConfiguration
    {
        /// <summary>
        /// Resolved on every access, so parsing and formatting follow a provider that is swapped in
        /// later; with no provider set, a new ConfigurationManagerProvider supplies
        /// InvariantCulture.
        /// </summary>
        private CultureInfo Culture
        {
            get { return DraririxConfig.InternalProvider.Culture; }
        }

        /// <summary>
        /// Gets whether or not the configuration is configured to be in dev mode
        /// </summary>
        public bool IsDevelopment
        {
            // A missing or non-boolean value reads as false.
            get { return GetBoolSetting(GlobalConstants.ConfigurationKeys.IsDevelopment); }
        }

        /// <summary>
        /// Gets the system user configured in the configuration.
        /// </summary>
        public Guid SystemUser
        {
            // A missing or malformed value yields Guid.Empty.
            get { return GetGuidSetting(GlobalConstants.ConfigurationKeys.SystemUser); }
        }

        /// <summary>
        /// Gets the configured system ID
        /// </summary>
        public string SystemID
        {
            // A missing key gives an empty string rather than null.
            get { return GetStringSetting(GlobalConstants.ConfigurationKeys.SystemID, ""); }
        }

        #region Get*Setting Methods

        /// <summary>
        /// Gets a boolean setting from app settings for the configured source.
        /// </summary>
        public bool GetBoolSetting(string key, bool defaultValue = false, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            bool val;
            
            // bool.TryParse ignores case and surrounding whitespace, so "TRUE" and " false " both
            // parse; anything else, including null, returns defaultValue.
            return bool.TryParse(DraririxConfig.InternalProvider.AppSetting(key, parameters), out val) ? val : defaultValue;
        }

        public string GetStringSetting(string key, string defaultValue = null, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            // Only a null from the provider falls back to defaultValue; an empty string is
            // returned as stored.
            return DraririxConfig.InternalProvider.AppSetting(key, parameters) ?? defaultValue;
        }

        public TEnum GetEnumSetting<TEnum>(string key, TEnum defaultValue = default(TEnum), Configuration.IAdvancedConfigurationParameters parameters = null)
            where TEnum : struct, IConvertible
        {
            // The struct, IConvertible constraint also admits int and other primitives, so the
            // enum requirement is checked at run time before any lookup.
            Ensure.That<ArgumentException>(typeof(TEnum).IsEnum, "TEnum must be a enum type.");
            string val = DraririxConfig.InternalProvider.AppSetting(key, parameters);
            TEnum enumVal;
            // Matching ignores case, so "warning" finds a member named Warning; Enum.TryParse also
            // accepts numeric text, so "2" yields the value 2 even when no member has it.
            return Enum.TryParse(val, true, out enumVal) ? enumVal : defaultValue;
        }

        public int GetIntSetting(string key, int defaultValue = default(int), NumberStyles style = NumberStyles.Integer, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            int val;
            // With NumberStyles.Integer, "1,000" fails and returns defaultValue; passing
            // NumberStyles.Number under InvariantCulture makes it parse as 1000.
            return int.TryParse(DraririxConfig.InternalProvider.AppSetting(key, parameters), style, Culture, out val) ? val : defaultValue;
        }

        public long GetLongSetting(string key, long defaultValue = default(long), NumberStyles style = NumberStyles.Integer, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            long val;
            // Follows the same rules as GetIntSetting over the long range; text above
            // long.MaxValue fails to parse and returns defaultValue.
            return long.TryParse(DraririxConfig.InternalProvider.AppSetting(key, parameters), style, Culture, out val) ? val : defaultValue;
        }

        public decimal GetDecimalSetting(string key, decimal defaultValue = default(decimal), NumberStyles style = NumberStyles.Number, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            decimal val;
            // NumberStyles.Number admits group separators and a decimal point, so under
            // InvariantCulture "1,234.5" reads as 1234.5.
            return decimal.TryParse(DraririxConfig.InternalProvider.AppSetting(key, parameters), style, Culture, out val) ? val : defaultValue;
        }

        public Guid GetGuidSetting(string key, Guid defaultValue = default(Guid), Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            Guid val;
            // Guid.TryParse accepts the hyphenated, braced, parenthesised and plain 32-digit
            // forms.
            return Guid.TryParse(DraririxConfig.InternalProvider.AppSetting(key, parameters), out val) ? val : defaultValue;
        }

        public TimeSpan GetTimeSpanSetting(string key, TimeSpan defaultValue = default(TimeSpan), Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            TimeSpan val;
            // This overload parses with the current thread culture, not Culture; "00:30:00" gives
            // thirty minutes and "1.02:00:00" gives one day and two hours.
            return TimeSpan.TryParse(DraririxConfig.InternalProvider.AppSetting(key, parameters), out val) ? val : defaultValue;
        }

        /// <summary>
        /// Passing formats replaces the whole built-in list rather than adding to it.
        /// </summary>
        public DateTime GetDateTimeSetting(string key, DateTime defaultValue = default(DateTime), string[] formats = null, DateTimeStyles dateStyle = DateTimeStyles.None, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            // only keep the O formatter as the first possible
            formats = formats ?? new[] { "O", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss.ffffffK", "yyyyMMddHHmmss", "yyyyMMdd" };

            DateTime val;
            // The patterns are tried in order against InvariantCulture and the text must match one
            // of them exactly, so extra text or a different separator returns defaultValue.
            return DateTime.TryParseExact(DraririxConfig.InternalProvider.AppSetting(key, parameters), formats, CultureInfo.InvariantCulture, dateStyle, out val) ? val : defaultValue;
        }

        public T GetJsonSetting<T>(string key, T defaultValue = null, Configuration.IAdvancedConfigurationParameters parameters = null) where T : class
        {
            try
            {
                var jsonVal = DraririxConfig.InternalProvider.AppSetting(key, parameters);
                // A value that fails IsNotNullOrEmpty returns defaultValue without deserializing;
                // otherwise the text must be valid JSON for T.
                return jsonVal.IsNotNullOrEmpty() ? jsonVal.DeserializeFromJson<T>() : defaultValue;
            }
            catch (Exception ex)
            {
                // catch any exception and wrap it in a nicer exception indicating which conf key was bad. 
                throw new Configuration.DraririxConfigException("Unable to read configuration parameter '" + key + "'", ex);
            }
        }

        public T GetXmlSetting<T>(string key, T defaultValue = null, Configuration.IAdvancedConfigurationParameters parameters = null) where T : class
        {
            try
            {
                string xmlVal = DraririxConfig.InternalProvider.AppSetting(key, parameters);
                // Follows GetJsonSetting, using XML deserialization with the same empty-value
                // fallback and the same exception wrapping.
                return xmlVal.IsNotNullOrEmpty() ? xmlVal.DeserializeFromXml<T>() : defaultValue;
            }
            catch (Exception ex)
            {
                // catch any exception and wrap it in a nicer exception indicating which conf key was bad. 
                throw new Configuration.DraririxConfigException("Unable to read configuration parameter '" + key + "'", ex);
            }
        }

        #endregion

        #region Set*Setting methods

        public bool SetBoolSetting(string key, bool value, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            // bool.ToString writes "True" or "False", which GetBoolSetting reads back regardless
            // of case.
            return DraririxConfig.InternalProvider.Save(key, value.ToString(), Configuration.ConfigurationSections.AppSetting, parameters);
        }

        public bool SetStringSetting(string key, string value, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            return DraririxConfig.InternalProvider.Save(key, value, Configuration.ConfigurationSections.AppSetting, parameters);
        }

        public bool SetIntSetting(string key, int value, string format = null, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            // A null format writes the general form in Culture, which GetIntSetting parses back
            // with NumberStyles.Integer; a format that adds group separators, such as "N0", needs
            // a matching style on read.
            return DraririxConfig.InternalProvider.Save(key, value.ToString(format, Culture), Configuration.ConfigurationSections.AppSetting, parameters);
        }

        public bool SetLongSetting(string key, long value, string format = null, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            return DraririxConfig.InternalProvider.Save(key, value.ToString(format, Culture), Configuration.ConfigurationSections.AppSetting, parameters);
        }

        public bool SetGuidSetting(string key, Guid value, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            return DraririxConfig.InternalProvider.Save(key, value.ToString(), Configuration.ConfigurationSections.AppSetting, parameters);
        }

        public bool SetDecimalSetting(string key, decimal value, string format = null, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            // With a null format the decimal keeps its scale, so 1.50m is stored as "1.50".
            return DraririxConfig.InternalProvider.Save(key, value.ToString(format, Culture), Configuration.ConfigurationSections.AppSetting, parameters);
        }

        public bool SetTimeSpanSetting(string key, TimeSpan value, Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            // TimeSpan.ToString uses the constant c format, such as "1.02:00:00", which
            // GetTimeSpanSetting parses back.
            return DraririxConfig.InternalProvider.Save(key, value.ToString(), Configuration.ConfigurationSections.AppSetting, parameters);
        }

        public bool SetDateTimeSetting(string key, DateTime value, string format = "O", Configuration.IAdvancedConfigurationParameters parameters = null)
        {
            // The default "O" format matches the first pattern GetDateTimeSetting tries, so a
            // value written with the defaults is accepted on read.
            return DraririxConfig.InternalProvider.Save(key, value.ToString(format, Culture), Configuration.ConfigurationSections.AppSetting, parameters);
        }

        public bool SetEnumSetting<TEnum>(string key, TEnum value, Configuration.IAdvancedConfigurationParameters parameters = null)
            where TEnum : struct, IConvertible
        {
            Ensure.That<ArgumentException>(typeof(TEnum).IsEnum, "TEnum must be a enum type.");
            // For an enum, ToString with a provider writes the member name, which GetEnumSetting
            // reads back without regard to case.
            return DraririxConfig.InternalProvider.Save(key, value.ToString(Culture), Configuration.ConfigurationSections.AppSetting, parameters);
        }

        public bool SetJsonSetting<T>(string key, T value, Configuration.IAdvancedConfigurationParameters parameters = null) where T : class
        {
            try
            {
                // The try covers both serialization and the provider save, so either failure
                // surfaces as a DraririxConfigException naming the key.
                return DraririxConfig.InternalProvider.Save(key, value.SerializeToJson(), Configuration.ConfigurationSections.AppSetting, parameters);
            }
            catch (Exception ex)
            {
                // catch any exception and wrap it in a nicer exception indicating which conf key was bad. 
                throw new Configuration.DraririxConfigException("Unable to write configuration parameter '" + key + "'", ex);
            }
        }

        public bool SetXmlSetting<T>(string key, T value, Configuration.IAdvancedConfigurationParameters parameters = null) where T : class
        {
            try
            {
                return DraririxConfig.InternalProvider.Save(key, value.SerializeToXml(), Configuration.ConfigurationSections.AppSetting, parameters);
            }
            catch (Exception ex)
            {
                // catch any exception and wrap it in a nicer exception indicating which conf key was bad. 
                throw new Configuration.DraririxConfigException("Unable to write configuration parameter '" + key + "'", ex);
            }
        }
        #endregion
    }
}
