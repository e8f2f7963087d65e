/*
 * Logging contract with one method per severity.
 */
using System;

namespace CaldeDor.Diagnostics
{
    /// <summary>
    /// Provide loging functionality
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Each method takes a message followed by a params array, so callers may pass any number
        /// of extra values.
        /// </summary>
        void Debug(string message, params object[] arguments);
        void Info(string message, params object[] arguments);
        void Warning(string message, params object[] arguments);
        void Error(string message, params object[] arguments);
        /// <summary>
        /// This overload logs an exception object instead of a message string.
        /// </summary>
        void Error(Exception exception, params object[] arguments);
    }
}
