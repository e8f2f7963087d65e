using System.Security.Permissions;

namespace CaldeDor.Attributes
{
    /// <summary>
    /// Add documentation for the namespace caldeDor. 
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
