using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.ScreenCapturing
{
    /// <summary>
    /// Captures the primary screen into a file.
    /// </summary>
    public static class ScreenCapture
    {
        /// <summary>
        /// Saves a capture of the primary screen as a PNG file in the directory, and hands the file to the entity
        /// (RelatedDataFile).
        /// </summary>
        public static void SaveFinalIntent(string directory, string displayName, InformationEntity entity)
        {
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            var filename = Path.Combine(directory, displayName + " " + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".png");
            using (var bitmap = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                }
                bitmap.Save(filename, ImageFormat.Png);
            }
            entity.DisplayName = displayName;
            entity.RelatedDataFile = filename;
        }
    }

    /// <summary>
    /// The file an entity was made from before it is remembered.
    /// </summary>
    public static class RelatedDataFileExtensions
    {
        private static readonly ConditionalWeakTable<InformationEntity, string> s_relatedDataFiles = new ConditionalWeakTable<InformationEntity, string>();

        extension(InformationEntity entity)
        {
            public string RelatedDataFile
            {
                get
                {
                    string filename;
                    return s_relatedDataFiles.TryGetValue(entity, out filename) ? filename : string.Empty;
                }
                set
                {
                    s_relatedDataFiles.Remove(entity);
                    s_relatedDataFiles.Add(entity, value);
                }
            }
        }
    }
}
