using System;
using CaldeDor.Configuration;
using System.Reflection;

namespace CaldeDor
{
    /// <summary>
    /// Class for reading config sections in app.config or web.config files.
    /// Also provides typed accessors for known configuration sections, like AppSettings and ConnectionStrings
    /// </summary>
    public static class DraririxConfig
    {
        private static readonly object _syncObj = new object();
        private static bool _useCache;
        private static IConfigurationProvider _provider;

        /// <summary>
        /// Returns an <see cref="IConfigurationProvider"/> for the configuration provider configured by the current application.
        /// </summary>
        internal static IConfigurationProvider InternalProvider
        {
            get { return Provider ?? new ConfigurationManagerProvider(); }
        }

        /// <summary>
        /// Wether or not to cache configuration lookups from this class.
        /// If this value is true, values are looked up once from the configuration and then cached forever for the duration of the application.
        /// If false, no caching is performed, and configuration keys are looked up every time they are needed.
        /// </summary>
        public static bool UseCache
        {
            get { return _useCache; }
            set
            {
                lock (_syncObj)
                {
                    _useCache = value;
                }
            }
        }

        /// <summary>
        /// The config provider to be used for configuration lookups when calling DraririxConfig getter/setter functions.
        /// By default, uses <see cref="ConfigurationManagerProvider"/> to read from app.config/web.config.
        /// </summary>
        public static IConfigurationProvider Provider
        {
            get { return _provider; }
            set
            {
                lock (_syncObj)
                {
                    _provider = value;
                }
            }
        }
        #region Configuration Sections

        private static readonly Lazy<AppSettings> _appSettings = new Lazy<AppSettings>(() => new AppSettings());
        /// <summary>
        /// Provides conveniant access to the AppSettings section of the configured configuration provider.
        /// Uses the configuration provider defined by <see cref="Provider"/>
        /// </summary>
        public static AppSettings AppSettings { get { return _appSettings.Value; } }

        private static readonly Lazy<ConnectionStrings> _connectionStrings = new Lazy<ConnectionStrings>(() => new ConnectionStrings());
        /// <summary>
        /// Provides conveniant access to the ConnectionStrings section of the configured configuration provider.
        /// Uses the configuration provider defined by <see cref="Provider"/>
        /// </summary>
        public static ConnectionStrings ConnectionStrings { get { return _connectionStrings.Value; } }

        private static readonly Lazy<Section> _sections = new Lazy<Section>(() => new Section());
        /// <summary>
        /// Provides conveniant access to getting sections of the configured configuration provider.
        /// Uses the configuration provider defined by <see cref="Provider"/>.
        /// </summary>
        public static Section Sections { get { return _sections.Value; } }

        #endregion
        /// <summary>
        /// Get current dll version. 
        /// </summary>
        /// <param name="type">A type from the assembly for which you are interested in versions</param>
        /// <returns>Version in text that assembly type contains. </returns>
        public static string GetVersion(Type type)
        {
            return Assembly.GetAssembly(type).GetName().Version.ToString();
        }

    }

    public class CachableConfiguration
    {
        readonly System.Collections.Concurrent.ConcurrentDictionary<string, object> _cache = new System.Collections.Concurrent.ConcurrentDictionary<string, object>();

        public T GetCached<T>(string key, Func<string, object> setter)
        {
            object val = _cache.GetOrAdd(key, setter);
            return val == null ? default(T) : (T)val;
        }

        protected object SetCached(string key, object value)
        {
            return _cache.AddOrUpdate(key, value, (k, v) => value);
        }
    }
}
