/*
 * Declares an empty internal class in CaldeDor.Globalization, marked with CompilerGenerated.
 */
using System.Runtime.CompilerServices;
namespace CaldeDor.Globalization
{
    [CompilerGenerated]
    class NamespaceDoc
    {
    }
}
