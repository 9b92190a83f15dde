/*
 * Restores strings packed by StringCompressor from its index, data, dictionary and width. At
 * construction it works out how many bytes each of the 256 codes expands to and caches the full
 * expansion of each code under 4096 bytes. GetData finds a string's slice of the data through the
 * index and concatenates cached expansions. It falls back to recursive expansion for any code
 * without a cache.
 */
using System;

namespace Garratia.Rdf.InMemory
{
    public class StringDecompressor
    {
        private byte[] _stringIndex;
        private byte[] _orderedStringIndex;
        private byte[] _stringData;
        private byte[] _dictionary;
        private int _width;
        /// <summary>
        /// The expanded length of each code.
        /// </summary>
        private int[] _dictEntryLengths = new int[256];
        /// <summary>
        /// The cached expansion of each code, or null if its expansion is 4096 bytes or longer.
        /// </summary>
        private byte[][] _buffs = new byte[256][];

        public StringDecompressor(byte[] stringIndex, byte[] orderedIndex, byte[] stringData, byte[] dictionary, int width)
        {
            _stringIndex = stringIndex;
            _orderedStringIndex = orderedIndex;
            _stringData = stringData;
            _dictionary = dictionary;
            _width = width;

            InitDictEntryLengths();
        }

        /// <summary>
        /// id is 1-based, as issued by the compressor. The string runs from its offset to the next
        /// slot's offset, or to the end of the data for the last string. An id whose slot lies past
        /// the index gives null.
        /// </summary>
        public byte[] GetData(int id)
        {
            int offset = GetValue(_stringIndex, id * _width);
            if (offset == -1) return null;
            int nextoffset = GetValue(_stringIndex, (id + 1) * _width);
            if (nextoffset == -1) nextoffset = _stringData.Length;
            int len = nextoffset - offset;

            // The first pass sizes the output exactly.
            int bufflen = 0;
            for (int i = 0; i < len; i++)
            {
                bufflen += _dictEntryLengths[_stringData[offset + i]];
            }

            byte[] buff = new byte[bufflen];
            int pos = 0;

            for (int i = 0; i < len; i++)
            {
                byte b = _stringData[offset + i];

                int entryLen = _dictEntryLengths[b];
                // For an uncached code, the whole string is expanded recursively from the start
                // into buff, overwriting what was copied, and the loop ends.
                if (_buffs[b] == null)
                {
                    GetData(offset, buff, nextoffset - offset);
                    break;
                }
                Array.Copy(_buffs[b], 0, buff, pos, entryLen);
                pos += entryLen;
            }

            return buff;
        }

        /// <summary>
        /// Lengths come first because each cache buffer is allocated at its final size.
        /// </summary>
        private void InitDictEntryLengths()
        {
            for (int i = 0; i < 256; i++)
            {
                _dictEntryLengths[i] = GetDictEntryLength(i);
            }

            for (int i = 0; i < 256; i++)
            {
                if (_dictEntryLengths[i] < 4096)
                {
                    byte[] cur = new byte[_dictEntryLengths[i]];
                    byte[] next = new byte[_dictEntryLengths[i]];
                    cur[0] = (byte)i;

                    int ndx = 0;
                    int len = 1;

                    // Each pass replaces every code by its pair, or keeps it if it is literal,
                    // until the buffer reaches full length. Example: if C stands for (A, x) and A
                    // for (y, z), then [C] becomes [A, x] and then [y, z, x].
                    do
                    {
                        ndx = 0;
                        for (int j = 0; j < len; j++)
                        {
                            byte b = _dictionary[cur[j] * 2];
                            if (b == cur[j])
                            {
                                next[ndx++] = cur[j];
                            }
                            else
                            {
                                next[ndx++] = _dictionary[cur[j] * 2];
                                next[ndx++] = _dictionary[cur[j] * 2 + 1];
                            }
                        }
                        len = ndx;
                        // cur and next swap so that the latest pass is always in cur.
                        byte[] tmp = cur;
                        cur = next;
                        next = tmp;
                    }
                    while (ndx < _dictEntryLengths[i]);

                    _buffs[i] = cur;
                }
            }
        }

        /// <summary>
        /// A code is literal when its first dictionary byte equals itself; otherwise its length is
        /// the sum of its two halves. The compressor assigns a code only to a byte not yet seen, so
        /// a pair never contains its own code and the recursion ends.
        /// </summary>
        private int GetDictEntryLength(int i)
        {
            byte b = _dictionary[i * 2];
            if (b == i) return 1;

            return GetDictEntryLength(b) + GetDictEntryLength(_dictionary[i * 2 + 1]);
        }

        /// <summary>
        /// Expands len coded bytes starting at offset into buf and returns the number of bytes
        /// written.
        /// </summary>
        private int GetData(int offset, byte[] buf, int len)
        {
            int pos = 0;
            for (int i = 0; i < len; i++)
            {
                pos += GetEntryData(_stringData[offset + i], buf, pos);
            }

            return pos;
        }

        /// <summary>
        /// Depth-first: writes the left half, then the right half after it, and returns the bytes
        /// written. With a null buf it only counts.
        /// </summary>
        private int GetEntryData(byte b, byte[] buf, int offset)
        {
            byte b1 = _dictionary[b * 2];
            if (b1 == b)
            {
                if (buf != null) buf[offset] = b1;
                return 1;
            }

            int odx = GetEntryData(b1, buf, offset);
            return odx + GetEntryData(_dictionary[b * 2 + 1], buf, offset + odx);
        }

        /// <summary>
        /// Big-endian reader for widths 2 to 4; an offset past the buffer end gives -1.
        /// </summary>
        private int GetValue(byte[] buf, int offset)
        {
            if (offset < buf.Length)
            {
                if (_width == 2) return (((int)buf[offset]) << 8) + (int)buf[offset + 1];
                if (_width == 3) return (((int)buf[offset]) << 16) + (((int)buf[offset + 1]) << 8) + (int)buf[offset + 2];
                if (_width == 4) return (((int)buf[offset]) << 24) + (((int)buf[offset + 1]) << 16) + (((int)buf[offset + 2]) << 8) + (int)buf[offset + 3];
            }

            return -1;
        }
    }
}
