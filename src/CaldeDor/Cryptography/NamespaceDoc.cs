namespace CaldeDor.Cryptography
{
    /// <summary>
    /// Add documentation for the caldeDor.Cryptography namespace.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
