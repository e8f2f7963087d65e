/*
 * Declares an empty internal class in CaldeDor.Exceptions, marked with CompilerGenerated.
 */
using System.Runtime.CompilerServices;
namespace CaldeDor.Exceptions
{
    [CompilerGenerated]
    class NamespaceDoc
    {
    }
}
