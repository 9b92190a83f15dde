/*
 * Compresses a batch of byte strings by byte-pair substitution. Each cycle finds the most frequent
 * adjacent byte pair across all strings, gives it a byte value that no string uses, and rewrites
 * the strings in place. All strings must be added before Compress, which runs the cycles and then
 * packs the results into three public arrays: an offset index, the concatenated data and a
 * 256-entry pair dictionary. Width then tells readers how many bytes each offset takes.
 */
using System;
using System.Collections.Generic;

namespace Garratia.Rdf.InMemory
{
    public class StringCompressor
    {
        /// <summary>
        /// Bytes per offset in StringIndex; it stays 0 until Compress runs.
        /// </summary>
        private int _width;
        public byte[] StringIndex { get; private set; }
        public byte[] StringData { get; private set; }
        public byte[] Dictionary { get; private set; }

        public int Width
        {
            get { return _width; }
        }

        /// <summary>
        /// For each byte value, the pair it now stands for, with the first byte high and the second
        /// low.
        /// </summary>
        private int[] _remapped = new int[256];
        private List<byte[]> _data = new List<byte[]>();
        private List<int> _dataLength = new List<int>();

        public StringCompressor(int numStrings)
        {
            _data = new List<byte[]>(numStrings);
            _dataLength = new List<int>(numStrings);
            // -1 marks a byte that stands for no pair (a pair of two zero bytes is a valid entry)
            for (int i = 0; i < 256; i++)
                _remapped[i] = -1;
        }

        /// <summary>
        /// The array is kept by reference and rewritten in place by later compression. The returned
        /// id is 1-based and matches the StringIndex slot that holds the string's offset.
        /// </summary>
        public int AddString(byte[] value)
        {
            _data.Add(value);
            _dataLength.Add(value.Length);
            return _data.Count;
        }

        public void Compress(int minWidth)
        {
            int[] used = new int[256];
            // Repeats until no free byte value is left or no pair occurs often enough.
            while (CompressCycle(used))
            {
            }

            int totalLength = 0;
            for (int i = 0; i < _dataLength.Count; i++)
            {
                totalLength += _dataLength[i];
            }

            // The width comes from the compressed total; for example, 70,000 bytes needs 3 bytes
            // per offset. It is then raised to at least minWidth.
            if (totalLength <= 65535)
            {
                _width = 2;
            }
            else if (totalLength <= Math.Pow(2, 24))
            {
                _width = 3;
            }
            else
            {
                _width = 4;
            }

            _width = Math.Max(minWidth, _width);
            

            // Slot 0 stays zero and slot i+1 holds string i's start offset. A string ends where
            // the next one starts.
            StringIndex = new byte[(_data.Count + 1) * _width];
            StringData = new byte[totalLength];
            Dictionary = new byte[512];

            int offset = 0;
            for (int i = 0; i < _data.Count; i++)
            {
                SetValue(StringIndex, (i + 1) * _width, offset);
                Array.Copy(_data[i], 0, StringData, offset, _dataLength[i]);
                offset += _dataLength[i];
            }

            // Two bytes per code. A literal byte stores itself in the first byte with a zero after
            // it, and a substituted byte stores its pair. Readers tell them apart by whether the
            // first byte equals the code.
            for (int i = 0; i < 256; i++)
            {
                if (_remapped[i] == -1)
                {
                    Dictionary[i * 2] = (byte)i;
                }
                else
                {
                    Dictionary[i * 2] = (byte)((_remapped[i] & 0xff00) >> 8);
                    Dictionary[i * 2 + 1] = (byte)(_remapped[i] & 0xff);
                }
            }
        }

        /// <summary>
        /// used persists across cycles, so a byte once seen in any string, or already assigned, is
        /// never chosen again.
        /// </summary>
        private bool CompressCycle(int[] used)
        {
            int[] pairs = new int[256 * 256];
            for (int i = 0; i < _data.Count; i++)
            {
                byte[] buf = _data[i];
                byte prev = 0;
                for (int j = 0; j < _dataLength[i]; j++)
                {
                    used[buf[j]] = 1;
                    // The pair index is first byte * 256 + second byte.
                    if (j > 0) pairs[(prev << 8) + buf[j]]++;
                    prev = buf[j];
                }
            }

            int maxpair = 0;
            int maxval = 0;
            for (int i = 0; i < 256 * 256; i++)
            {
                // Strict greater-than keeps the lowest-index pair on ties.
                if (pairs[i] > maxval)
                {
                    maxval = pairs[i];
                    maxpair = i;
                }
            }

            int unused = -1;
            for (int i = 0; i < 256; i++)
            {
                if (_remapped[i] != -1)
                {
                    used[i] = 1;
                }
            }

            for (int i = 0; i < 256; i++)
            {
                if (used[i] == 0)
                {
                    unused = i;
                    break;
                }
            }

            // Compression stops when the best pair occurs fewer than 10 times or no byte value is
            // free.
            if (unused == -1 || maxval < 10)
            {
                return false;
            }

            // A pair may contain earlier codes, so one code can expand through several levels.
            _remapped[unused] = maxpair;
            int len = 0;

            for (int i = 0; i < _data.Count; i++)
            {
                CompressData(i, maxpair, (byte)unused);
                len += _dataLength[i];
            }
            Console.WriteLine(len);
            return true;
        }

        /// <summary>
        /// A single left-to-right pass with non-overlapping matches. Example: x x x with pair x x
        /// becomes C x, so the length goes from 3 to 2. Only _dataLength shrinks; the array keeps
        /// its size.
        /// </summary>
        private void CompressData(int ndx, int replace, Byte with)
        {
            byte[] data = _data[ndx];
            int len = _dataLength[ndx];

            byte rep1 = (byte)((replace & 0xff00) >> 8);
            byte rep2 = (byte)(replace & 0xff);

            int offset = 0;

            for (int i = 0; i < len; i++)
            {
                if (i < len - 1 && data[i] == rep1 && data[i + 1] == rep2)
                {
                    data[offset++] = with;
                    i++;
                }
                else
                {
                    data[offset++] = data[i];
                }
            }

            _dataLength[ndx] = offset;
        }

        private void SetValue(byte[] buf, int offset, int value)
        {
            if (_width == 2)
            {
                buf[offset] = (byte)(value >> 8);
                buf[offset + 1] = (byte)(value & 0xff);
                return;
            }

            if (_width == 3)
            {
                buf[offset] = (byte)(value >> 16);
                buf[offset + 1] = (byte)((value >> 8) & 0xff);
                buf[offset + 2] = (byte)(value & 0xff);
                return;
            }

            if (_width == 4)
            {
                buf[offset] = (byte)(value >> 24);
                buf[offset + 1] = (byte)((value >> 16) & 0xff);
                buf[offset + 2] = (byte)((value >> 8) & 0xff);
                buf[offset + 3] = (byte)(value & 0xff);
                return;
            }
        }
    }
}
