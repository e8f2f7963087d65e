/*
 * Implements ILogger by writing every message to System.Diagnostics.Trace, so the output reaches
 * whatever trace listeners the application has configured. Provider is a factory that ignores the
 * requested type and returns a new LoggerTrace on each call. No state is kept between calls. Each
 * method uses the formatting overload only when arguments were supplied, so a message that
 * contains braces but has no arguments is written as it stands instead of being parsed as a format
 * string.
 */
using System;
using System.Diagnostics;
using System.Linq;
using CaldeDor.Extensions;

namespace CaldeDor.Diagnostics
{
    class LoggerTrace : ILogger
    {
        public static readonly Func<Type, ILogger> Provider = type => new LoggerTrace();

        /// <summary>
        /// Trace has no debug-level method, so each listener gets the message as a Verbose event.
        /// </summary>
        public void Debug(string message, params object[] arguments)
        {
            foreach (TraceListener listener in Trace.Listeners)
            {
                if (arguments.Any())
                    listener.TraceEvent(new TraceEventCache(), AppDomain.CurrentDomain.FriendlyName, TraceEventType.Verbose, 0, message, arguments);
                else listener.TraceEvent(new TraceEventCache(), AppDomain.CurrentDomain.FriendlyName, TraceEventType.Verbose, 0, message);
                if (Trace.AutoFlush) listener.Flush();
            }
        }
        public void Info(string message, params object[] arguments)
        {
            if (arguments.Any())
                Trace.TraceInformation(message, arguments);
            else Trace.TraceInformation(message);
        }
        public void Warning(string message, params object[] arguments)
        {
            if (arguments.Any())
                Trace.TraceWarning(message, arguments);
            else Trace.TraceWarning(message);
        }
        public void Error(string message, params object[] arguments)
        {
            if (arguments.Any())
                Trace.TraceError(message, arguments);
            else Trace.TraceError(message);
        }
        /// <summary>
        /// Writes the exception's full ToString text, which holds its type, message and stack
        /// trace, at error level. Its braces are escaped, so the text is written as it stands.
        /// </summary>
        public void Error(Exception exception, params object[] arguments)
        {
            if (arguments.IsAny())
                Trace.TraceError(exception.ToString().Replace("{", "{{").Replace("}", "}}"), arguments);
            else Trace.TraceError(exception.ToString());
        }
    }
}
