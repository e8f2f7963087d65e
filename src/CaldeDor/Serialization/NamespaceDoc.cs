/*
 * Declares an empty internal class in CaldeDor.Serialization, marked with CompilerGenerated.
 */
using System.Runtime.CompilerServices;
namespace CaldeDor.Serialization
{
    [CompilerGenerated]
    class NamespaceDoc
    {
    }
}
