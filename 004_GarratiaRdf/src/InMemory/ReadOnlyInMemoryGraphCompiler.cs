/*
 * Builds a ReadOnlyInMemoryGraph from an InMemoryGraph in one pass. Every string handle is fed to
 * a StringCompressor, and the 1-based id it returns replaces the handle everywhere afterwards
 * through _h2h. The compiled graph then receives the string tables, the statements as rows, each
 * row's position in each extra sort order, and statistics. When the source has one, it also gets a
 * packed full-text table in the layout FullTextIndexHelper reads. _h2h and _t2t fill during
 * Compile and are never cleared.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Garratia.Rdf.InMemory
{
    public class ReadOnlyInMemoryGraphCompiler
    {
        /// <summary>
        /// Maps a source handle to its compressor id. Ids start at 1 because AddString returns the
        /// new count.
        /// </summary>
        private Dictionary<uint, int> _h2h = new Dictionary<uint,int>();
        /// <summary>
        /// Maps a row key, built from a statement's column ids, to the row number AddTriple
        /// returned, so that later orderings can find each row.
        /// </summary>
        private Dictionary<string, int> _t2t = new Dictionary<string, int>();

        public ReadOnlyInMemoryGraphCompiler()
        {            
        }

        /// <summary>
        /// width is a lower bound: the result uses the larger of it and the width the compressor
        /// needs.
        /// </summary>
        public ReadOnlyInMemoryGraph Compile(InMemoryGraph graph, int width)
        {
            StringCompressor sc = new StringCompressor(graph.Handles.Count);

            foreach (uint handle in graph.Handles.EnumerateHandlesInAllocationOrder())
            {
                _h2h[handle] = sc.AddString(graph.GetBytes(handle));
            }

            // Uses at least 3 bytes per id or offset, whatever the total data size.
            sc.Compress(3);
            width = Math.Max(sc.Width, width);

            ReadOnlyInMemoryGraph rogr = new ReadOnlyInMemoryGraph(graph.Arity, (int)graph.Count, graph.Handles.Count, width);
            // Slot 0 stays zero. Slot pos, counting from 1, holds the compressor id of the pos-th
            // handle in graph.Handles enumeration order.
            byte[] stringData = new byte[(graph.Handles.Count + 1) * width];
            int pos = 1;
            foreach (uint handle in graph.Handles)
            {
                SetValue(stringData, pos * width, _h2h[handle], width);
                pos++;
            }

            byte[] lcStringData = null;
            // Same layout as stringData, but the handles are listed in case-insensitive order.
            if (graph.IsCaseInsensitiveIndexEnabled)
            {
                lcStringData = new byte[(graph.Handles.Count + 1) * width];
                pos = 1;
                foreach (uint handle in graph.Handles.EnumerateHandlesInCaseInsensitiveOrder())
                {
                    SetValue(lcStringData, pos * width, _h2h[handle], width);
                    pos++;
                }

                rogr.SetCaseInsensitiveStringIndex(lcStringData);
            }

            rogr.SetStringData(sc.StringData, sc.StringIndex, stringData, sc.Dictionary);

            int arity = graph.Arity;
            // Order 0 defines the rows. Any arity other than 3 takes the four-column path.
            foreach (uint[] cols in graph.GetStatementsAsIds(0))
            {
                if (arity == 3)
                    _t2t[GetRowKey(cols, arity)] = rogr.AddTriple(_h2h[cols[0]], _h2h[cols[1]], _h2h[cols[2]]);
                else
                    _t2t[GetRowKey(cols, arity)] = rogr.AddTriple(_h2h[cols[0]], _h2h[cols[1]], _h2h[cols[2]], _h2h[cols[3]]);
            }

            // Arity 3 has two more orders (1 and 2) and any other arity has five (1 to 5). For
            // each order, every row is told its position in it.
            for (int i = 0; i < ((arity == 3) ? 2 : 5); i++)
            {
                pos = 0;
                foreach (uint[] cols in graph.GetStatementsAsIds(i + 1))
                {
                    rogr.SetIndexOrder(_t2t[GetRowKey(cols, arity)], i, pos++);
                }
            }

            rogr.GenerateStatistics(500);

            FullTextIndex fti = graph.FullTextIndex;
            if (fti != null)
            {
                // One entry per term: its stored bytes and the handles of the subjects indexed
                // under it.
                List<FullTextEntry> entries = new List<FullTextEntry>();
                
                foreach(uint key in fti.Terms)
                {
                    List<uint> subjects = new List<uint>();
                    byte[] data = fti.Terms.GetData(key, 0);
                    byte[] keybuf = new byte[4];
                    BufferUtil.SetBufferUint(keybuf, 0, key);
                    // Both bounds are the 4-byte key and both are inclusive, so only records under
                    // this key are visited. Each record's data carries the subject handle at byte
                    // 4.
                    foreach (uint fk in fti.Index.EnumerateRange(keybuf, true, keybuf, true, 0, 0))
                    {
                        uint subject = BufferUtil.GetBufferUint(fti.Index.GetData(fk, 0), 4);
                        subjects.Add(subject);
                    }

                    entries.Add(new FullTextEntry() { data = data, matches = subjects });
                }

                // Per entry: a length byte, the term bytes, a count and one id per subject, with
                // the count and each id taking width bytes. Example with width 3, a 5-byte term
                // and 2 subjects: 6 + 9 = 15 bytes.
                int size = 0;
                for (int i = 0; i < entries.Count; i++)
                {
                    size += entries[i].data.Length + 1;
                    size += (entries[i].matches.Count + 1) * width;
                }

                byte[] ftData = new byte[size];
                byte[] indexData = new byte[entries.Count * width];
                int ndx = 0;
                for (int i = 0; i < entries.Count; i++)
                {
                    SetValue(indexData, i * width, ndx, width);
                    // The length must fit in one byte, so a term over 255 bytes is cut to 255. The
                    // size computed above still counts the full length.
                    int len = Math.Min(entries[i].data.Length, 255);
                    ftData[ndx++] = (byte)len;
                    Array.Copy(entries[i].data, 0, ftData, ndx, len);
                    ndx += len;
                    SetValue(ftData, ndx, entries[i].matches.Count, width);
                    ndx += width;
                    for (int j = 0; j < entries[i].matches.Count; j++)
                    {
                        // Subjects are stored as compressor ids, like every other string
                        // reference.
                        SetValue(ftData, ndx, _h2h[entries[i].matches[j]], width);
                        ndx += width;
                    }
                }

                rogr.SetFullText(ftData, indexData);
            }


            return rogr;
        }

        /// <summary>
        /// Big-endian read of 2, 3 or 4 bytes; any other width gives -1.
        /// </summary>
        private int GetValue(byte[] buf, int offset, int width)
        {
            if (width == 2) return (((int)buf[offset]) << 8) + (int)buf[offset + 1];
            if (width == 3) return (((int)buf[offset]) << 16) + (((int)buf[offset + 1]) << 8) + (int)buf[offset + 2];
            if (width == 4) return (((int)buf[offset]) << 24) + (((int)buf[offset + 1]) << 16) + (((int)buf[offset + 2]) << 8) + (int)buf[offset + 3];
            return -1;
        }

        /// <summary>
        /// Big-endian write. Example: width 3 and value 70000 write 0x01, 0x11, 0x70. Any other
        /// width writes nothing, and bits above the width are dropped.
        /// </summary>
        private void SetValue(byte[] buf, int offset, int value, int width)
        {
            if (width == 2)
            {
                buf[offset] = (byte)(value >> 8);
                buf[offset + 1] = (byte)(value & 0xff);
                return;
            }
            if (width == 3)
            {
                buf[offset] = (byte)(value >> 16);
                buf[offset + 1] = (byte)((value >> 8) & 0xff);
                buf[offset + 2] = (byte)(value & 0xff);
                return;
            }
            if (width == 4)
            {
                buf[offset] = (byte)(value >> 24);
                buf[offset + 1] = (byte)((value >> 16) & 0xff);
                buf[offset + 2] = (byte)((value >> 8) & 0xff);
                buf[offset + 3] = (byte)(value & 0xff);
                return;
            }
        }

        /// <summary>
        /// Joins the ids with dots, for example 4.9.12. Identical statements give identical keys,
        /// so a duplicate keeps only the last row number.
        /// </summary>
        private string GetRowKey(uint[] cols, int arity)
        {
            if (arity == 3)
                return string.Format("{0}.{1}.{2}", _h2h[cols[0]], _h2h[cols[1]], _h2h[cols[2]]);
            else
                return string.Format("{0}.{1}.{2}.{3}", _h2h[cols[0]], _h2h[cols[1]], _h2h[cols[2]], _h2h[cols[3]]);
        }

        /// <summary>
        /// Holds one full-text term while it waits to be packed.
        /// </summary>
        class FullTextEntry
        {
            public byte[] data;
            public List<uint> matches = new List<uint>();
        }
    }
}
