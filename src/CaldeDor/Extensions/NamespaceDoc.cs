/*
 * Declares an empty internal class in CaldeDor.Extensions, marked with CompilerGenerated.
 */
using System.Runtime.CompilerServices;
namespace CaldeDor.Extensions
{
    [CompilerGenerated]
    class NamespaceDoc
    {
    }
}
