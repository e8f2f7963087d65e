using System;

namespace CaldeDor
{
    /// <summary>
    /// Guard clauses that throw when a condition or an argument is not as expected.
    /// </summary>
    public static class Ensure
    {
        /// <summary>
        /// Throws a <typeparamref name="TException"/> with the message when the condition is false.
        /// </summary>
        public static void That<TException>(bool condition, string message) where TException : Exception
        {
            if (!condition)
                throw (TException)Activator.CreateInstance(typeof(TException), message);
        }

        public static class Argument
        {
            public static void Is(bool condition, string message)
            {
                if (!condition)
                    throw new ArgumentException(message);
            }

            public static void NotNull(object value, string argName)
            {
                if (value == null)
                    throw new ArgumentNullException(argName);
            }

            public static void NotNullOrEmpty(string value, string argName)
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("Argument must not be null or empty.", argName);
            }
        }
    }
}
