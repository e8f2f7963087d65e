/*
 * Tests for DraririxConfig against the test app.config: typed app settings with defaults and
 * errors, writes that change the file on disk, a swapped configuration provider, connection
 * strings with and without the cache, custom sections and the assembly version. Tests that write
 * run inside KeepingConfigFile so the file bytes are restored afterwards, and the static provider
 * and cache switches are put back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CaldeDor.Configuration;
using CaldeDor.Diagnostics;
using Xunit;

namespace CaldeDor.Tests
{
    public class EndpointElement : NamedConfigurationElement
    {
        [ConfigurationProperty("url")]
        public string Url => (string)this["url"];
    }

    public class EndpointsSection : ConfigurationSection
    {
        /// <summary>
        /// An empty property name with IsDefaultCollection binds the child elements placed directly
        /// inside the section.
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public ReadonlyConfigurationCollection<EndpointElement> Endpoints => (ReadonlyConfigurationCollection<EndpointElement>)this[""];
    }

    /// <summary>A configuration source a caller plugs in through DraririxConfig.Provider.</summary>
    public class DictionaryProvider : IConfigurationProvider
    {
        /// <summary>
        /// Public so tests can inspect what Save stored. Culture is de-DE, so decimals are written
        /// with a comma. AppSetting returns null for an unknown key, while ConnectionString uses
        /// the indexer and throws KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public CultureInfo Culture => CultureInfo.GetCultureInfo("de-DE");
        public string AppSetting(string key, IAdvancedConfigurationParameters parameters = null) => Values.TryGetValue(key, out var v) ? v : null;
        public string ConnectionString(string key, IAdvancedConfigurationParameters parameters = null) => Values[key];
        public bool Save(string key, string value, ConfigurationSections section, IAdvancedConfigurationParameters parameters = null) { Values[key] = value; return true; }
        public object GetSection(string sectionName) => null;
    }

    public class ConfigTests
    {
        private static readonly string ConfigFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

        /// <summary>
        /// Reloads the file from disk on each call, so asserts see what was actually written;
        /// Single throws unless exactly one element has the key.
        /// </summary>
        private static string SavedValue(string element, string keyAttribute, string key, string valueAttribute) =>
            XDocument.Load(ConfigFile).Descendants(element).Single(e => (string)e.Attribute(keyAttribute) == key).Attribute(valueAttribute).Value;

        /// <summary>Runs a test that saves into the config file, then puts the file back as it was.</summary>
        private static void KeepingConfigFile(Action test)
        {
            // The bytes are written back in finally, so a failed assert still leaves the original
            // file for later tests.
            var original = File.ReadAllBytes(ConfigFile);
            try { test(); }
            finally { File.WriteAllBytes(ConfigFile, original); }
        }

        [Fact]
        public void Settings()
        {
            var s = DraririxConfig.AppSettings;

            Assert.True(s.IsDevelopment);
            Assert.Equal(new Guid("7d1c2a3b-0000-4000-8000-000000000001"), s.SystemUser);
            Assert.Equal("TEST-SYSTEM", s.SystemID);
            Assert.Equal(LogLevel.Debug, s.GetEnumSetting<LogLevel>("logLevel"));
            Assert.Equal(42, s.GetIntSetting("Count"));
            // 9000000000 lies outside the Int32 range, so this exercises the long parser.
            Assert.Equal(9000000000L, s.GetLongSetting("Big"));
            Assert.Equal(12.5m, s.GetDecimalSetting("Price"));
            Assert.Equal(TimeSpan.FromMinutes(90), s.GetTimeSpanSetting("Wait"));
            Assert.Equal(new DateTime(2020, 5, 6), s.GetDateTimeSetting("Start"));
            // Json.NET reads integer numbers as Int64 when the target is object, hence 2L.
            Assert.Equal(2L, s.GetJsonSetting<Dictionary<string, object>>("Json")["Size"]);
            Assert.Equal(new[] { "a" }, s.GetXmlSetting<List<string>>("Xml"));
            Assert.Equal(new Guid("7d1c2a3b-0000-4000-8000-000000000001"), s.GetGuidSetting("SystemUser"));
        }

        [Fact]
        public void Settings_MissingOrBadValuesGiveDefaultsOrErrors()
        {
            var s = DraririxConfig.AppSettings;

            Assert.True(s.GetBoolSetting("Missing", true));
            Assert.Equal("d", s.GetStringSetting("Missing", "d"));
            // "TEST-SYSTEM" parses as no enum value, number or date, so each of these calls
            // returns its default.
            Assert.Equal(LogLevel.Error, s.GetEnumSetting("SystemID", LogLevel.Error));
            Assert.Equal(7, s.GetIntSetting("SystemID", 7));
            Assert.Equal(new DateTime(2001, 1, 1), s.GetDateTimeSetting("SystemID", new DateTime(2001, 1, 1)));
            Assert.Null(s.GetJsonSetting<object>("Missing"));
            Assert.Throws<ArgumentException>(() => s.GetEnumSetting<int>("Count"));
            Assert.IsType<Newtonsoft.Json.JsonReaderException>(Assert.Throws<DraririxConfigException>(() => s.GetJsonSetting<object>("BadJson")).InnerException);
            Assert.Throws<DraririxConfigException>(() => s.GetXmlSetting<List<string>>("BadXml"));
        }

        [Fact]
        public void Settings_SetWritesTheConfigFile() => KeepingConfigFile(() =>
        {
            var s = DraririxConfig.AppSettings;

            Assert.True(s.SetIntSetting("Count", 43));
            Assert.True(s.SetDateTimeSetting("Added", new DateTime(2021, 2, 3, 4, 5, 6, DateTimeKind.Utc)));
            Assert.True(s.SetJsonSetting("Json", new { Name = "b" }));

            Assert.Equal("43", SavedValue("add", "key", "Count", "value"));
            // DateTime values are saved in the round-trip "O" format, which ends in Z for a UTC
            // value.
            Assert.Equal("2021-02-03T04:05:06.0000000Z", SavedValue("add", "key", "Added", "value"));
            Assert.Equal("{\"Name\":\"b\"}", SavedValue("add", "key", "Json", "value"));
        });

        [Fact]
        public void Settings_ProviderSwapsTheSource()
        {
            var previous = DraririxConfig.Provider;
            var provider = new DictionaryProvider();
            DraririxConfig.Provider = provider;
            try
            {
                // The dictionary holds no development setting, so IsDevelopment reads as false.
                Assert.False(DraririxConfig.AppSettings.IsDevelopment);
                DraririxConfig.AppSettings.SetDecimalSetting("Price", 1.5m);
                // The decimal was formatted with the provider's de-DE culture, giving "1,5".
                Assert.Equal("1,5", provider.Values["Price"]);
                // NumberStyles.Number with the same culture reads the comma back as the decimal
                // separator.
                Assert.Equal(1.5m, DraririxConfig.AppSettings.GetDecimalSetting("Price", style: NumberStyles.Number));
            }
            finally
            {
                DraririxConfig.Provider = previous;
            }
        }

        [Fact]
        public void Connection_Strings() => KeepingConfigFile(() =>
        {
            var strings = DraririxConfig.ConnectionStrings;
            Assert.Equal("server=db.local;uid=app", strings.GetString("Db"));

            Assert.True(strings.SetString("Db", "server=other"));
            Assert.Equal("server=other", SavedValue("add", "name", "Db", "connectionString"));
            Assert.True(strings.SetString("New", "server=new"));
            Assert.Equal("server=new", SavedValue("add", "name", "New", "connectionString"));

            // UseCache is static; it is turned off again in finally so other tests run without the
            // cache.
            DraririxConfig.UseCache = true;
            try
            {
                Assert.Equal("server=db.local;uid=app;PWD=open", strings.GetString("Plain"));
                Assert.True(strings.SetString("Plain", "server=cached"));
                // With the cache on, SetString still makes GetString return the new value at once.
                Assert.Equal("server=cached", strings.GetString("Plain"));
            }
            finally
            {
                DraririxConfig.UseCache = false;
            }
        });

        [Fact]
        public void Config_Sections()
        {
            var section = (EndpointsSection)DraririxConfig.Sections.GetSection("endpoints");

            // Endpoints can be read by position or by name; an unknown name yields null instead of
            // throwing.
            Assert.Equal("orders", section.Endpoints[0].Name);
            Assert.Equal("http://stock.local/", section.Endpoints["stock"].Url);
            Assert.Null(section.Endpoints["none"]);
            // An unknown section name gives null, but an empty one is rejected with
            // ArgumentException.
            Assert.Null(DraririxConfig.Sections.GetSection("none"));
            Assert.Throws<ArgumentException>(() => DraririxConfig.Sections.GetSection(""));
#pragma warning disable 618
            Assert.True(WebConfig.IsDevelopment);
            Assert.True(WebConfig.UseHttps);
            Assert.False(WebConfig.UseDbRepository);
            Assert.Equal("settings-db", WebConfig.SettingsStorageConnectionString);
#pragma warning restore 618
            Assert.Equal("1.0.0.0", DraririxConfig.GetVersion(typeof(DraririxConfig)));
        }
    }
}
