/*
 * Serves files from a dictionary of byte arrays keyed by lowercase, forward-slash paths, with each
 * directory stored as a key ending in a slash. Mount points the VFS existence checks and
 * File.OpenRead at this instance, so later VFS reads hit Entries instead of the disk.
 */
using System.Collections.Generic;
using System.IO;

namespace System.VFS {

    public class MemoryFS {

        /// <summary>
        /// Keys must already be lowercase, because every lookup lowercases the requested name
        /// before matching.
        /// </summary>
        public Dictionary<string, byte[]> Entries = new Dictionary<string, byte[]>();

        public void Mount() {
            Path.ChangeExtension = System.IO.Path.ChangeExtension;
            Path.Combine = System.IO.Path.Combine;
            Path.GetDirectoryName = System.IO.Path.GetDirectoryName;
            Path.GetExtension = System.IO.Path.GetExtension;
            Path.GetFileName = System.IO.Path.GetFileName;
            Path.GetFileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension;
            Path.HasExtension = System.IO.Path.HasExtension;
            Directory.Exists = DirectoryExists;
            File.Exists = FileExists;
            File.OpenRead = OpenRead;
        }

        public bool DirectoryExists(string dirName) {
            // The trailing slash is added first, so "Data\Sub" is tried as "data\sub/" and then as
            // "data/sub/".
            string virtName = dirName.ToLower() + "/";
            bool got = this.Entries.ContainsKey(virtName);
            if(!got) { 
                virtName = virtName.Replace("\\", "/");
                got = this.Entries.ContainsKey(virtName);
            }
            return got;
        }

        public bool FileExists(string fileName) {
            string virtName = fileName.ToLower();
            bool got = this.Entries.ContainsKey(virtName);
            if(!got) { // sync path format: OSPath vs VirtualFS
                virtName = virtName.Replace("\\", "/");
                got = this.Entries.ContainsKey(virtName);
            }
            return got;
        }

        /// <summary>
        /// Writes the normalized name back through the ref parameter, so on success the caller
        /// holds the exact key present in Entries.
        /// </summary>
        public bool FileExists(ref string fileName) {
            fileName = fileName.ToLower();
            bool got = this.Entries.ContainsKey(fileName);
            if(!got) { // sync path format: OSPath vs VirtualFS
                fileName = fileName.Replace("\\", "/");
                got = this.Entries.ContainsKey(fileName);
            }
            return got;
        }

        public Stream OpenRead(string fileName) {
            string virtName = fileName;
            if (!FileExists(ref virtName)) { 
                throw new FileNotFoundException(fileName);
            }
            // Indexing cannot miss here, because FileExists(ref) left virtName equal to a key that
            // is present. Each call returns a new stream positioned at the start.
            byte[] bytes = this.Entries[virtName];
            return new MemoryStream(bytes);
        }
    }

}
