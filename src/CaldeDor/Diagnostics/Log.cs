/*
 * Wraps an ILogger chosen per type by the static, settable LoggerProvider, which defaults to
 * LoggerTrace.Provider, and forwards each call to it. GetLogger calls the provider once, so
 * replacing the provider affects only loggers obtained afterwards. Level and path are read from
 * DraririxConfig.AppSettings through the LoggerSettings extension methods.
 */
using System;
using System.Diagnostics;

namespace CaldeDor.Diagnostics
{
    public class Log
    {
        public static Func<Type, ILogger> LoggerProvider { get; set; }

        /// <summary>
        /// Assigned only in GetLogger; a Log created with new has no logger.
        /// </summary>
        private ILogger logger;

        static Log()
        {
            LoggerProvider = LoggerTrace.Provider;
        }

        public static Log GetLogger<T>()
        {
            return GetLogger(typeof(T));
        }

        public static Log GetLogger(Type type)
        {
            var log = new Log();
            log.logger = LoggerProvider(type);
            return log;
        }

        public void Debug(string message, params object[] arguments)
        {
            logger.Debug(message, arguments);
        }

        public void Info(string message, params object[] arguments)
        {
            logger.Info(message, arguments);
        }

        public void Warning(string message, params object[] arguments)
        {
            logger.Warning(message, arguments);
        }

        public void Error(string message, params object[] arguments)
        {
            logger.Error(message, arguments);
        }

        public void Error(Exception exception, params object[] arguments)
        {
            logger.Error(exception, arguments);
        }

        public static LogLevel GetLevel()
        {
            return LoggerSettings.LogLevel(DraririxConfig.AppSettings);
        }

        public static string GetPath()
        {
            return LoggerSettings.LogPath(DraririxConfig.AppSettings);
        }
    }

    public static class LoggerSettings
    {
        public static LogLevel LogLevel(this AppSettings settings)
        {
            // Passes Unspecified to GetEnumSetting as the fallback level.
            return settings.GetEnumSetting(GlobalConstants.ConfigurationKeys.LogLevel, Diagnostics.LogLevel.Unspecified);
        }

        public static string LogPath(this AppSettings settings)
        {
            return settings.GetStringSetting(GlobalConstants.ConfigurationKeys.LogPath);
        }
    }
}
