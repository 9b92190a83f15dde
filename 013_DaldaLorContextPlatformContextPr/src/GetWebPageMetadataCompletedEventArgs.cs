using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders
{
    /// <summary>
    /// Description: the metadata of a web page, handed back when its analysis is complete.
    /// </summary>
    public class GetWebPageMetadataCompletedEventArgs : EventArgs
    {
        public GetWebPageMetadataCompletedEventArgs(WebPageMetadata result, bool completed, Uri url)
        {
            Result = result;
            Completed = completed;
            Url = url;
        }

        /// <summary>
        /// The metadata of the page (title, encoding, HTML, thumbnail).
        /// </summary>
        public WebPageMetadata Result { get; private set; }

        public bool Completed { get; private set; }

        /// <summary>
        /// The url that was analysed, for verification.
        /// </summary>
        public Uri Url { get; private set; }

        /// <summary>
        /// The hash code of the web view that loaded the page; it ties the result to its call.
        /// </summary>
        public int WebViewHashCode { get; set; }

        /// <summary>
        /// The token the analysis was asked with.
        /// </summary>
        public Guid Token { get; internal set; }
    }
}
