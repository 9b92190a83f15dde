/*
 * Saves thumbnail images as files in a share folder on the local machine, and copies a bitmap's
 * pixels into a byte array. Both ToFileInfo overloads build the same path,
 * \\machine\<ThumbnailsUncPath>\thumbnail_<guid>.image, so a given id always maps to one file, and
 * a new write to it replaces the old file.
 */
using System.Windows.Media.Imaging;
using System;
using System.Runtime.InteropServices;
using System.Windows;

// For working with file extraction
using System.IO;

namespace DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders.ImageAnalysisProvider
{
    public static class ImageExtensions
    {
        public static byte[] ToArray(this BitmapSource bitmapSource)
        {
            // Stride is the number of bytes per pixel row, rounded up to a whole byte; for
            // example, 10 pixels at 24 bits per pixel gives (240 + 7) / 8 = 30 bytes.
            var stride = (bitmapSource.PixelWidth * bitmapSource.Format.BitsPerPixel + 7) / 8;
            // The buffer is the larger of stride times height and four bytes per pixel, so all
            // copied rows fit; for the example with a height of 2 that is max(60, 80) = 80 bytes.
            var image = new byte[Math.Max(stride * bitmapSource.PixelHeight, (bitmapSource.PixelWidth * bitmapSource.PixelHeight) * 4)];
            
            bitmapSource.CopyPixels(image, stride, 0);

            return image;
        }

        /// <summary>
        ///  Exports an interopBitmap to an image file
        /// </summary>
        /// <param name="interopBitmap"></param>
        /// <param name="entityId"></param>
        /// <returns></returns>
        public static FileInfo ToFileInfo(this System.Windows.Interop.InteropBitmap interopBitmap, Guid? entityId)
        {
            var destinationFolderPath = String.Format(@"\\{0}\{1}\", Environment.MachineName, Properties.Settings.Default.ThumbnailsUncPath);
            Guid viewIdentifier = Guid.Empty;

            // When no id is passed, a new Guid names the file, so each such call writes a distinct
            // file.
            if(entityId.HasValue)
                viewIdentifier = entityId.Value;
            else 
                entityId = Guid.NewGuid();

            var destinationFilePath = destinationFolderPath + "thumbnail_" + entityId.ToString() + ".image";

            // Check to see if the file already exists.  If it does, purge it
            if (File.Exists(destinationFilePath))
            {
                // The old file is removed first because FileMode.CreateNew below throws if the
                // file already exists.
                File.Delete(destinationFilePath);
            }

            using (var imageStream = new FileStream(destinationFilePath, FileMode.CreateNew, FileAccess.ReadWrite))
            {
                // The pixels are saved in BMP format even though the file name ends in ".image".
                var encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(interopBitmap));
                encoder.Save(imageStream);

                imageStream.Close();
                imageStream.Dispose();
            }

            var fileInfo = new FileInfo(destinationFilePath);

            return fileInfo;
        }

        /// <summary>
        ///  Writes a byte array to an image file
        /// </summary>
        /// <param name="imageArray"></param>
        /// <param name="viewId"></param>
        /// <returns></returns>
        public static FileInfo ToFileInfo(this byte[] imageArray, Guid? viewId)
        {
            var destinationFolderPath = String.Format(@"\\{0}\{1}\", Environment.MachineName, Properties.Settings.Default.ThumbnailsUncPath);
            Guid viewIdentifier = Guid.Empty;

            if (viewId.HasValue)
                viewIdentifier = viewId.Value;
            else
                viewId = Guid.NewGuid();

            var destinationFilePath = destinationFolderPath + "thumbnail_" + viewId.ToString() + ".image";

            var fileInfo = new FileInfo(destinationFilePath);

            // FileInfo.Create truncates any existing file of that name, so this overload needs no
            // delete step; the bytes are written exactly as given, with no image encoding.
            using (var stream = fileInfo.Create())
            {
                stream.Write(imageArray, 0, imageArray.Length);
                stream.Close();
            }

            return fileInfo;
        }
    }
}
