/*
 * Reads whole files as bytes, lines or text, always opening them through the swappable OpenRead
 * delegate. Because of that, the same calls read from disk or from a mounted in-memory store. The
 * text overloads default to UTF-8, and every opened stream is disposed before the result is
 * returned.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace System.VFS
{

    public static class File
    {
        public static byte[] ReadAllBytes(string path)
        {
            byte[] bytes;
            using (Stream stream = OpenRead(path)) {
                int index = 0;
                // The stream must support Length, because the whole array is sized up front. The
                // size is capped at int.MaxValue because an array index is an int.
                long fileLength = stream.Length;
                if (fileLength > int.MaxValue) {
                    throw new IOException("FileTooLong (>2GB)");
                }
                int count = (int)fileLength;
                bytes = new byte[count];
                // Read may return fewer bytes than asked, so the loop moves index forward and
                // shrinks count until the array is full. A zero return before that point means the
                // stream ended early.
                while (count > 0) {
                    int n = stream.Read(bytes, index, count);
                    if (n == 0) throw new EndOfStreamException();
                    index += n; count -= n;
                }
            }
            return bytes;
        }

        public static string[] ReadAllLines(string path)
        {
            return ReadAllLines(path, Encoding.UTF8);
        }

        public static string[] ReadAllLines(string path, Encoding encoding)
        {
            List<string> list = new List<string>();
            using (StreamReader reader = new StreamReader(OpenRead(path), encoding)) {
                string item;
                while ((item = reader.ReadLine()) != null) {
                    list.Add(item);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// With useBOM true, the reader picks the encoding from a byte order mark and falls back to
        /// UTF-8 when there is none. With false, it reads UTF-8 regardless.
        /// </summary>
        public static string[] ReadAllLines(string path, bool useBOM)
        {
            List<string> list = new List<string>();
            using (StreamReader reader = new StreamReader(OpenRead(path), useBOM)) {
                string item;
                while ((item = reader.ReadLine()) != null) {
                    list.Add(item);
                }
            }
            return list.ToArray();
        }

        public static string ReadAllText(string path)
        {
            return ReadAllText(path, Encoding.UTF8);
        }

        public static string ReadAllText(string path, Encoding encoding)
        {
            using (StreamReader streamReader = new StreamReader(OpenRead(path), encoding)) {
                return streamReader.ReadToEnd ();
            }
        }

        public static string ReadAllText(string path, bool useBOM)
        {
            using (StreamReader streamReader = new StreamReader(OpenRead(path), useBOM)) {
                return streamReader.ReadToEnd ();
            }
        }

        /// <summary>
        /// Both delegates start bound to System.IO and are reassigned by the mount methods. Every
        /// read above depends on OpenRead.
        /// </summary>
        public static Func<string, bool> Exists = System.IO.File.Exists;
        public static Func<string, Stream> OpenRead = System.IO.File.OpenRead;
    }
}
