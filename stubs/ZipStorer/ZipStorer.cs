// Stands for ZipStorer (a single-file zip class, here with a static WriteAction progress hook): only what the setup
// wizard's ExtractTask calls (open for reading, list the central directory, extract one entry), done by ZipArchive.
using System.Collections.Generic;

namespace System.IO.Compression
{
    public class ZipStorer : IDisposable
    {
        /// <summary>
        /// Called with the byte count of each block written while extracting, when set.
        /// </summary>
        public static Action<int> WriteAction;

        public class ZipFileEntry
        {
            public string FilenameInZip;
            public long FileSize;
            internal ZipArchiveEntry Entry;
        }

        private readonly ZipArchive archive;

        private ZipStorer(ZipArchive archive)
        {
            this.archive = archive;
        }

        public static ZipStorer Open(string filename, FileAccess access)
        {
            var mode = access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update;
            return new ZipStorer(ZipFile.Open(filename, mode));
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            var list = new List<ZipFileEntry>();
            foreach (var e in archive.Entries)
                list.Add(new ZipFileEntry { FilenameInZip = e.FullName, FileSize = e.Length, Entry = e });
            return list;
        }

        /// <summary>
        /// Writes the entry to filename, creating its folder; a folder entry only creates the folder.
        /// </summary>
        public bool ExtractFile(ZipFileEntry entry, string filename)
        {
            var dir = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
            if (entry.FilenameInZip.EndsWith("/")) return true;
            using (var input = entry.Entry.Open())
            using (var output = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                var buffer = new byte[65536];
                int n;
                while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, n);
                    WriteAction?.Invoke(n);
                }
            }
            return true;
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }
}
