/*
 * Guesses a file's text encoding by matching byte order marks in its first four bytes, and returns
 * Encoding.Default when none matches. The file-name overload opens through System.IO.File rather
 * than the VFS, so it reads the real disk.
 */
using System.Text;
using System.IO;

namespace System.IO {

    public class TextUtils {

        public static Encoding UTF16BE = Encoding.BigEndianUnicode;

        public static Encoding UTF32BE = Encoding.GetEncoding(12001);

        public static Encoding DetectEncoding(string fileName) {
            using (FileStream iStream = File.OpenRead(fileName)) {
                return DetectEncoding(iStream);
            }
        }

        public static Encoding DetectEncoding(Stream iStream) {
            Encoding encoding = Encoding.Default;
            // Length requires a seekable stream. Anything shorter than four bytes skips every
            // check and gets the default.
            if (iStream.Length >= 4) {
                byte[] firstBytes = new byte[4];
                // The stream is left positioned after the bytes read. A short read also falls
                // through to the default.
                int rc = iStream.Read(firstBytes, 0, firstBytes.Length);
                if (rc == firstBytes.Length) {
                    if ((firstBytes[0] == 0xEF) && (firstBytes[1] == 0xBB) && (firstBytes[2] == 0xBF)) {
                        return Encoding.UTF8;
                    }
                    // FF FE followed by two zero bytes is taken as UTF-32 little-endian. FF FE
                    // followed by anything else is taken as UTF-16 little-endian.
                    if ((firstBytes[0] == 0xFF) && (firstBytes[1] == 0xFE)) {
                        if ((firstBytes[2] == 0x00) && (firstBytes[3] == 0x00)) {
                            return Encoding.UTF32;
                        } else {
                            return Encoding.Unicode;
                        }
                    }
                    if ((firstBytes[0] == 0xFE) && (firstBytes[1] == 0xFF)) {
                        return UTF16BE; // hier kann kein Verwechseln mit [0xFF 0xFE + 0x000000] (UTF-32 Little-Endian)  stattfinden (da zur Unterscheidung (der 32-Bit-UCS-Variante)  sogar hier !():        0x00 + 0x??   +   0x00   + 0x??)))
                    }
                    if ((firstBytes[0] == 0x00) && (firstBytes[1] == 0x00) && (firstBytes[2] == 0xFE) && (firstBytes[3] == 0xFF)) {
                        return UTF32BE;
                    }
                    // UTF-7 is chosen only when this three-byte prefix is followed by one of the
                    // four listed fourth bytes. Any other fourth byte falls through to the
                    // default.
                    if ((firstBytes[0] == 0x2B) && (firstBytes[1] == 0x2F) && (firstBytes[2] == 0x76)) {
                        if ((firstBytes[3] == 0x38) || (firstBytes[3] == 0x39) || (firstBytes[3] == 0x2B) || (firstBytes[3] == 0x2F)) {
                            return Encoding.UTF7;
                        }
                    }
                }
            }
            return encoding;
        }

    }

}
