/*
 * Declares an empty internal class in CaldeDor.Dynamic, marked with CompilerGenerated.
 */
using System.Runtime.CompilerServices;
namespace CaldeDor.Dynamic
{
    [CompilerGenerated]
    class NamespaceDoc
    {
    }
}
