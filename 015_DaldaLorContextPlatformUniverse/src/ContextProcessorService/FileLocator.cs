using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DaldaLor.ContextPlatform.ContextProcessorService.FileLocators
{
    public enum LocatorDestination
    {
        Local
    }

    /// <summary>
    /// A file kept by the FileLocator.
    /// </summary>
    public class FileName
    {
        public FileName(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        public override string ToString()
        {
            return Path;
        }
    }

    /// <summary>
    /// Keeps the files the client makes (thumbnails, crops of web pages) in a folder of the user's local application
    /// data, and finds them again by name.
    /// </summary>
    public class FileLocator
    {
        private readonly string m_folder;

        public FileLocator(string folder)
        {
            m_folder = folder;
        }

        public static FileLocator Default { get; } = new FileLocator(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DalviRia", "Files"));

        public FileName Commit(byte[] data, string filename, LocatorDestination destination)
        {
            Directory.CreateDirectory(m_folder);
            var path = Path.Combine(m_folder, ToFileName(filename));
            File.WriteAllBytes(path, data);
            return new FileName(path);
        }

        public FileName Commit(System.Drawing.Image image, string filename, LocatorDestination destination)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                return Commit(stream.ToArray(), filename, destination);
            }
        }

        /// <summary>
        /// The path of a kept file; a path that is already whole is given back as it is.
        /// </summary>
        public string Find(string filename)
        {
            if (File.Exists(filename))
            {
                return filename;
            }
            return Path.Combine(m_folder, ToFileName(filename));
        }

        /// <summary>
        /// The name a file is kept under: the last part of the given name, with '_' for each character a file name
        /// can't hold (a page title such as "News | Today?")
        /// </summary>
        private static string ToFileName(string filename)
        {
            var name = filename.Substring(filename.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            var invalid = Path.GetInvalidFileNameChars();
            return string.Concat(name.Select(c => invalid.Contains(c) ? '_' : c));
        }
    }
}
