/*
 * Declares an empty internal class in the CaldeDor.Diagnostics namespace.
 */
namespace CaldeDor.Diagnostics
{
    class NamespaceDoc
    {
    }
}
