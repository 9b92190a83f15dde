// Stands for Microsoft.WindowsAPICodePack.Shell.ShellObject and ShellThumbnail: a file or folder of the Windows
// Shell and the thumbnail the Shell keeps for it. Off Windows there is no Shell thumbnail cache, so an item is
// found by its path and its thumbnail has no image (null), which callers take as "no thumbnail".
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject : IDisposable
    {
        private ShellObject(string parsingName)
        {
            ParsingName = parsingName;
        }

        /// <summary>
        /// Gets the item for a file system path; throws when nothing is at that path.
        /// </summary>
        public static ShellObject FromParsingName(string parsingName)
        {
            if (!File.Exists(parsingName) && !Directory.Exists(parsingName))
                throw new ArgumentException("No shell item exists at " + parsingName, "parsingName");
            return new ShellObject(parsingName);
        }

        public string ParsingName { get; private set; }

        public ShellThumbnail Thumbnail
        {
            get { return new ShellThumbnail(); }
        }

        public void Dispose()
        {
        }
    }

    public class ShellThumbnail
    {
        internal ShellThumbnail()
        {
        }

        /// <summary>
        /// The 256x256 thumbnail; null, as no Shell thumbnail cache exists here.
        /// </summary>
        public BitmapSource ExtraLargeBitmapSource
        {
            get { return null; }
        }
    }
}
