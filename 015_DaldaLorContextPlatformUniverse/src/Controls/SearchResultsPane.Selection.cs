using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    public partial class SearchResultsPane
    {
        /// <summary>
        /// The search result selected last.
        /// </summary>
        public InformationEntity InformationEntity { get; private set; }
    }
}
