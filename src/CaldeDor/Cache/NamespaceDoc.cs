using System.Security.Permissions;

namespace CaldeDor.Cache
{
    /// <summary>
    /// Add documentation fo the caldeDor.Cache namespace.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
