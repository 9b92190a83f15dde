/*
 * Routes directory queries through replaceable delegates, so callers of System.VFS.Directory reach
 * the real disk by default and reach whatever backend reassigns the delegates after that. Every
 * overload funnels into one of the three enumeration delegates. When the search pattern or depth
 * is omitted, the overloads fill in "*" and a top-level-only search.
 */
using System.IO;

namespace System.VFS
{
    
    public static class Directory
    {
        
        /// <summary>
        /// These are public mutable fields rather than methods so that a mount step can swap them.
        /// Each one starts bound to the matching System.IO.Directory call.
        /// </summary>
        public static Func<string, bool> Exists = System.IO.Directory.Exists;
        public static Func<string, string, SearchOption, string[]> GetDirectoriesFunc = System.IO.Directory.GetDirectories;
        public static Func<string, string, SearchOption, string[]> GetFilesFunc = System.IO.Directory.GetFiles;
        public static Func<string, string, string[]> GetFileSystemEntriesFunc = System.IO.Directory.GetFileSystemEntries;

        public static string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            return GetDirectoriesFunc(path, searchPattern, searchOption);
        }

        /// <summary>
        /// True maps to SearchOption.AllDirectories and false maps to TopDirectoryOnly. The
        /// two-argument overload passes false.
        /// </summary>
        public static string[] GetDirectories(string path, string searchPattern, bool recursive)
        {
            return GetDirectoriesFunc(path, searchPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        public static string[] GetDirectories(string path, string searchPattern) => GetDirectories(path, searchPattern, false);
        
        public static string[] GetDirectories(string path) => GetDirectories(path, "*");

        public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return GetFilesFunc(path, searchPattern, searchOption);
        }

        public static string[] GetFiles(string path, string searchPattern, bool recursive)
        {
            return GetFiles(path, searchPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        public static string[] GetFiles(string path, string searchPattern) => GetFiles(path, searchPattern, false);

        public static string[] GetFiles(string path) => GetFiles(path, "*");

        public static string[] GetFileSystemEntries(string path, string searchPattern)
        {
            return GetFileSystemEntriesFunc(path, searchPattern);
        }

        /// <summary>
        /// This delegate takes no SearchOption, so no overload here can ask for a recursive
        /// listing.
        /// </summary>
        public static string[] GetFileSystemEntries(string path) => GetFileSystemEntries (path, "*");
    }
}
