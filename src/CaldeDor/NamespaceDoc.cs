/*
 * Declares an empty internal class in CaldeDor, marked with CompilerGenerated.
 */
using System.Runtime.CompilerServices;
namespace CaldeDor
{
    [CompilerGenerated]
    class NamespaceDoc
    {
    }
}
