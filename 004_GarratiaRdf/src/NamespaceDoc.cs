namespace Garratia.Rdf
{
    /// <summary>
    /// Provides a .NET API for working with Resource Description Framework (RDF).
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    class NamespaceDoc
    {
    }
}
