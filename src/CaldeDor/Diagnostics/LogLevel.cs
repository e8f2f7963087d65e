/*
 * Logging levels with fixed numeric values.
 */
namespace CaldeDor.Diagnostics
{
    public enum LogLevel
    {
        /// <summary>
        /// Unspecified is -1, below None, so it sorts apart from every real level.
        /// </summary>
        Unspecified = -1,
        None = 0,
        Warning = 1,
        Error = 2,
        Info = 3,
        Debug = 4,
        All = 5
    }
}
