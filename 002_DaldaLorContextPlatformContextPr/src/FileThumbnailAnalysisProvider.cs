using System;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell;
using DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders.ImageAnalysisProvider;

namespace DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders
{
    public class FileThumbnailAnalysisProvider
    {
        public string Retrieve(string filePath, Guid entityId)
        {
            var createdFile = string.Empty;

            // Make sure the file exists
            if (File.Exists(filePath))
            {
                // Get the file object for a file
                var file = new System.IO.FileInfo(filePath);

                // Processing is always enabled
                var result = true;

                // Get the extension of the current file
                var currentExtension = file.Extension;

                if (result)
                {
                    try
                    {
                        // Retrieve the thumbnail for the specified file using the Windows Shell API
                        using (var shellObject = ShellObject.FromParsingName(file.FullName))
                        {
                            var thumb = shellObject.Thumbnail;

                            // Get extra large image
                            var image = (thumb.ExtraLargeBitmapSource);

                            if(image != null)
                            {
                                var fileInfo = (image as System.Windows.Interop.InteropBitmap).ToFileInfo(entityId);

                                createdFile = fileInfo.FullName;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        
                    }
                }
            }

            // Return the new image
            return createdFile;
        }
    }
}
