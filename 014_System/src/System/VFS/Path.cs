/*
 * Each field forwards to the System.IO.Path method of the same name; since they are writable
 * delegate fields, assigning a different function changes what every caller going through this
 * class gets.
 */
using System.IO;

namespace System.VFS
{
    public static class Path
    {
        public static Func<string, string, string> ChangeExtension = System.IO.Path.ChangeExtension;
        public static Func<string,string, string> Combine = System.IO.Path.Combine;
        public static Func<string,string> GetDirectoryName = System.IO.Path.GetDirectoryName;
        public static Func<string,string> GetExtension = System.IO.Path.GetExtension;
        public static Func<string,string> GetFileName = System.IO.Path.GetFileName;
        public static Func<string,string> GetFileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension;
        public static Func<string,bool> HasExtension = System.IO.Path.HasExtension;
    }
}
