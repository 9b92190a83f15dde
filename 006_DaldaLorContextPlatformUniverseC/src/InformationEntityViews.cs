namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// The view an InformationEntityViewControl shows for its zoom level.
    /// </summary>
    public enum InformationEntityViews
    {
        Semantic,
        Overview,
        Details
    }
}
