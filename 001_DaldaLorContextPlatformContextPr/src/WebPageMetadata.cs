using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    /// <summary>
    /// What the client sends about a pinned web page: its HTML as bytes in the named encoding, its display name, its
    /// base URL and a thumbnail image.
    /// </summary>
    public class WebPageMetadata
    {
        public string DisplayName { get; set; }
        public string BaseURL { get; set; }
        public string Encoding { get; set; }
        public Byte[] EncodedHTML { get; set; }
        public Byte[] ThumbnailArray { get; set; }
    }
}
