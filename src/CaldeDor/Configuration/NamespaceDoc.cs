/*
 * Declares an empty internal class in CaldeDor.Configuration, marked with CompilerGenerated.
 */
using System.Runtime.CompilerServices;
namespace CaldeDor.Configuration
{
    [CompilerGenerated]
    class NamespaceDoc
    {
    }
}
