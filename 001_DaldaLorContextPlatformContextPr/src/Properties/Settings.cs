using System.Configuration;

namespace DaldaLor.ContextPlatform.ContextProcessorService.Properties
{
    /// <summary>
    /// The service's settings, read from the appSettings of web.config.
    /// </summary>
    internal sealed class Settings
    {
        private static Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// The share, below the machine's name, that holds the stored files (e.g. ContextStorage\filestream\files).
        /// </summary>
        public string FilesUncPath
        {
            get
            {
                return ConfigurationManager.AppSettings["FilesUncPath"];
            }
        }

        /// <summary>
        /// The share, below the machine's name, that holds the thumbnails (e.g. ContextStorage\filestream\Thumbnails).
        /// </summary>
        public string ThumbnailsUncPath
        {
            get
            {
                return ConfigurationManager.AppSettings["ThumbnailsUncPath"];
            }
        }
    }
}
