namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    /// <summary>
    /// Defines the type of Entities which are supported
    /// </summary>
    public enum EntityTypeTemp
    {
        /// <summary>
        /// A location on disk
        /// </summary>
        file,

        /// <summary>
        /// A webpage type
        /// </summary>
        webPage,

        /// <summary>
        /// A topic type
        /// </summary>
        topic
    };
}
