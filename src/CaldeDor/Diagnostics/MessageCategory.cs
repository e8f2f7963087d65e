/*
 * Categories for user-facing messages, starting with Undefined as the default value.
 */
namespace CaldeDor.Diagnostics
{
    public enum MessageCategory
    {
        Undefined,
        Info,
        Warning,
        Error
    }
}
