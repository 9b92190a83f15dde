/*
 * Points every VFS path, directory and file delegate back at the matching System.IO call, so reads
 * reach the real disk again.
 */
using System.IO;

namespace System.VFS {

    public static class SystemFS {

        public static void Mount() {
            Path.ChangeExtension = System.IO.Path.ChangeExtension;
            Path.Combine = System.IO.Path.Combine;
            Path.GetDirectoryName = System.IO.Path.GetDirectoryName;
            Path.GetExtension = System.IO.Path.GetExtension;
            Path.GetFileName = System.IO.Path.GetFileName;
            Path.GetFileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension;
            Path.HasExtension = System.IO.Path.HasExtension;
            Directory.Exists = System.IO.Directory.Exists;
            // Unlike MemoryFS.Mount, this also resets the three enumeration delegates.
            Directory.GetDirectoriesFunc = System.IO.Directory.GetDirectories;
            Directory.GetFilesFunc = System.IO.Directory.GetFiles;
            Directory.GetFileSystemEntriesFunc = System.IO.Directory.GetFileSystemEntries;
            File.Exists = System.IO.File.Exists;
            File.OpenRead = System.IO.File.OpenRead;
        }

    }

}
