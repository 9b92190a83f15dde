namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// The kinds of new document the inline menu creates.
    /// </summary>
    public enum NewDocuments
    {
        WordDocument,
        PowerPointDocument,
        ExcelDocument
    }
}
