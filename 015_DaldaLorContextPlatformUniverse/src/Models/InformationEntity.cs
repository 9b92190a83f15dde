namespace DaldaLor.ContextPlatform.Universe.Models
{
    /// <summary>
    /// An information entity found by a highlight, with the state of its highlight.
    /// </summary>
    public class InformationEntity : DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity
    {
        public bool IsViewHighlighted { get; set; }

        public bool IsViewHighlightedFadeOut { get; set; }
    }
}
