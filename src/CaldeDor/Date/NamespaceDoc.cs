/*
 * Declares an empty internal class in the CaldeDor.Date namespace.
 */
namespace CaldeDor.Date
{
    class NamespaceDoc
    {
    }
}
