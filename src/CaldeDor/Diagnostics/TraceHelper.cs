/*
 * Writes one tab-separated line per call to System.Diagnostics.Trace, naming the caller's runtime
 * type and member. The extension overloads fill in the member name through CallerMemberName and
 * all lead to TraceMessageInternal, which formats the line and routes it by category.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CaldeDor.Diagnostics
{
    public static class TraceHelper
    {
        /// <summary>
        /// The fields are timestamp, thread id, Type.Member() and message, for example
        /// "\t&lt;time&gt;\t7\tOrder.Save(). saved".
        /// </summary>
        private const string TraceFormat = "\t{0}\t{1}\t{2}.{3}(). {4}";

        // ReSharper disable once UnusedParameter.Global (It's used.)
        public static void TraceEnterMember(this object @this, [CallerMemberName] string callerMemberName = "")
        {
            TraceMessage(@this, callerMemberName, string.Empty, MessageCategory.Info);
        }

        /// <summary>
        /// The member name comes last here, but second in the four-argument overload, so message
        /// and member name are easy to swap when calling that one.
        /// </summary>
        public static void TraceMessage(this object caller, string msg, MessageCategory cat = MessageCategory.Info, [CallerMemberName] string memberName = "")
        {
            TraceMessage(caller, memberName, msg, cat);
        }

        public static void TraceMessage(object caller, string memberName, string msg, MessageCategory cat)
        {
            // A null caller gives an empty type name, so the line reads ".Member()".
            string type = caller == null ? "" : caller.GetType().Name;

            TraceMessageInternal(type, memberName, msg, cat);
        }

        private static void TraceMessageInternal(string typeName, string memberName, string msg, MessageCategory cat)
        {
            string feedback = string.Format(TraceFormat,
                DateTime.Now.ToString("O"), Thread.CurrentThread.ManagedThreadId, typeName, memberName, msg);

            // Warning and Error go to their own Trace methods, with an extra leading tab for
            // Error; Info and any other category go to TraceInformation.
            switch (cat)
            {

                case MessageCategory.Warning:
                    Trace.TraceWarning(feedback);
                    break;
                case MessageCategory.Error:
                    Trace.TraceError("\t" + feedback);
                    break;
                default:
                    Trace.TraceInformation(feedback);
                    break;
            }
        }
    }
}
