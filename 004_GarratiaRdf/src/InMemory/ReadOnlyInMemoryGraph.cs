using System;
using System.Collections.Generic;

namespace Garratia.Rdf.InMemory
{
    /// <summary>
    /// A compact, read-only copy of an InMemoryGraph, built by ReadOnlyInMemoryGraphCompiler.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Values are kept once each as compressed strings (the bytes of RdfValue.ToBytes), numbered
    /// from 1 in the order the source graph allocated them; the "ordered" string index lists those
    /// numbers in value order, so a value is found by binary search. Statements are rows of string
    /// numbers (S P O, or C S P O), in the order of the source's primary index; each secondary index
    /// is the row order of the source's index of the same number, so a pattern is matched by a
    /// binary search on the index whose leading columns it binds.
    /// </para>
    /// <para>
    /// The full-text and case-insensitive data of the source are kept as the compiler lays them out.
    /// </para>
    /// </remarks>
    public class ReadOnlyInMemoryGraph : DataSource
    {
        private int _arity;
        private int _count;
        private int _handleCount;
        private int _width;

        private int[] _rows;
        private int _added;
        private int[][] _orders;
        private int[][] _patterns;

        private StringDecompressor _strings;
        private byte[] _orderedStrings;
        private int _stringWidth;
        private byte[] _caseInsensitiveStrings;
        private byte[] _fullTextData;
        private byte[] _fullTextIndex;

        private Dictionary<int, int>[] _frequencies;
        private double[] _otherFrequencies;
        private int[] _distinct;

        public ReadOnlyInMemoryGraph(int arity, int count, int handleCount, int width)
        {
            _arity = arity;
            _count = count;
            _handleCount = handleCount;
            _width = width;
            _rows = new int[count * arity];
            if (arity == 3)
            {
                m_context = (RdfUri)"http://www.garratia.com/rdfserver#null";
                _patterns = new int[][] { new[] { 0, 1, 2 }, new[] { 1, 2, 0 }, new[] { 2, 0, 1 } };
            }
            else
                _patterns = new int[][] { new[] { 0, 1, 2, 3 }, new[] { 1, 2, 3, 0 }, new[] { 2, 3, 0, 1 }, new[] { 3, 1, 0, 2 }, new[] { 0, 2, 1, 3 }, new[] { 0, 3, 1, 2 } };
            _orders = new int[_patterns.Length][];
            for (int i = 0; i < _orders.Length; i++)
                _orders[i] = new int[count];
            for (int i = 0; i < count; i++)
                _orders[0][i] = i;
        }

        #region Building (ReadOnlyInMemoryGraphCompiler)

        public void SetCaseInsensitiveStringIndex(byte[] index)
        {
            _caseInsensitiveStrings = index;
        }

        public void SetStringData(byte[] data, byte[] index, byte[] ordered, byte[] dictionary)
        {
            // the string index is written in the compressor's own width, one entry more than there are strings
            _stringWidth = index.Length / (_handleCount + 1);
            _strings = new StringDecompressor(index, ordered, data, dictionary, _stringWidth);
            _orderedStrings = ordered;
        }

        public int AddTriple(int s, int p, int o)
        {
            return AddRow(s, p, o);
        }

        public int AddTriple(int c, int s, int p, int o)
        {
            return AddRow(c, s, p, o);
        }

        private int AddRow(params int[] ids)
        {
            if (_added == _count)
                throw new InvalidOperationException("The graph holds no more statements than it was created for.");
            Array.Copy(ids, 0, _rows, _added * _arity, _arity);
            return _added++;
        }

        /// <summary>
        /// Places a row at the given position of a secondary index (0 is the first one after the primary order).
        /// </summary>
        public void SetIndexOrder(int row, int index, int pos)
        {
            _orders[index + 1][pos] = row;
        }

        /// <summary>
        /// Counts, for every column, the rows of its most frequent values (at most maxSteps of them);
        /// the other values of the column share the remaining rows evenly.
        /// </summary>
        public void GenerateStatistics(int maxSteps)
        {
            _frequencies = new Dictionary<int, int>[_arity];
            _otherFrequencies = new double[_arity];
            _distinct = new int[_arity];
            for (int col = 0; col < _arity; col++)
            {
                var all = new Dictionary<int, int>();
                for (int row = 0; row < _added; row++)
                {
                    int id = _rows[row * _arity + col];
                    int n;
                    all.TryGetValue(id, out n);
                    all[id] = n + 1;
                }
                _distinct[col] = all.Count;
                var values = new List<KeyValuePair<int, int>>(all);
                values.Sort((a, b) => b.Value - a.Value);
                _frequencies[col] = new Dictionary<int, int>();
                int kept = 0;
                for (int i = 0; i < values.Count && i < maxSteps; i++)
                {
                    _frequencies[col][values[i].Key] = values[i].Value;
                    kept += values[i].Value;
                }
                int others = values.Count - _frequencies[col].Count;
                _otherFrequencies[col] = others == 0 ? 0 : (double)(_added - kept) / others;
            }
        }

        public void SetFullText(byte[] data, byte[] index)
        {
            _fullTextData = data;
            _fullTextIndex = index;
        }

        #endregion

        #region DataSource

        public override int Arity
        {
            get { return _arity; }
        }

        public override long Count
        {
            get { return _added; }
        }

        public override IEnumerable<Statement> GetStatements(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            int[] key;
            if (!GetKey(context, subject, predicate, obj, out key))
                yield break;
            foreach (int row in Match(key))
            {
                var st = new Statement();
                int first = _arity == 3 ? 1 : 0;
                for (int i = 0; i < _arity; i++)
                    st[first + i] = GetValue(_rows[row * _arity + i]);
                yield return st;
            }
        }

        /// <summary>
        /// The share of rows a pattern matches, by column: a stored value counts its own rows, any other
        /// bound value (such as a blank node standing for "some value") the rows of an average value.
        /// </summary>
        public override double GetSelectivity(Statement statement)
        {
            if (_added == 0 || _frequencies == null)
                return base.GetSelectivity(statement);
            int first = _arity == 3 ? 1 : 0;
            double selectivity = 1;
            for (int col = 0; col < _arity; col++)
            {
                RdfValue value = statement[first + col];
                if (RdfValue.IsNull(value))
                    continue;
                int n, id = FindString(RdfValue.ToBytes(value));
                selectivity *= id != 0 && _frequencies[col].TryGetValue(id, out n) ? (double)n / _added
                    : id != 0 ? _otherFrequencies[col] / _added : 1.0 / Math.Max(_distinct[col], 1);
            }
            return selectivity;
        }

        #endregion

        /// <summary>
        /// Turns the bound values into string numbers by column (0 where unbound); false when a bound value is not stored.
        /// </summary>
        private bool GetKey(RdfUri context, RdfUri subject, RdfUri predicate, RdfValue obj, out int[] key)
        {
            key = new int[_arity];
            var values = _arity == 3 ? new RdfValue[] { subject, predicate, obj } : new RdfValue[] { context, subject, predicate, obj };
            if (_arity == 3 && context != null && (string)context != "http://www.garratia.com/rdfserver#null")
                return false;
            for (int i = 0; i < _arity; i++)
                if (values[i] != null && !(values[i] is RdfNull) && (key[i] = FindString(RdfValue.ToBytes(values[i]))) == 0)
                    return false;
            return true;
        }

        private IEnumerable<int> Match(int[] key)
        {
            // the index whose leading columns are bound the furthest
            int best = 0, bestLength = -1;
            for (int i = 0; i < _patterns.Length; i++)
            {
                int length = 0;
                while (length < _arity && key[_patterns[i][length]] != 0)
                    length++;
                if (length > bestLength)
                {
                    best = i;
                    bestLength = length;
                }
            }
            int[] order = _orders[best], pattern = _patterns[best];
            int lo = 0, hi = _added;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (ComparePrefix(order[mid], pattern, key, bestLength) < 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            for (int pos = lo; pos < _added && ComparePrefix(order[pos], pattern, key, bestLength) == 0; pos++)
            {
                int row = order[pos];
                bool match = true;
                for (int col = 0; col < _arity && match; col++)
                    match = key[col] == 0 || _rows[row * _arity + col] == key[col];
                if (match)
                    yield return row;
            }
        }

        private int ComparePrefix(int row, int[] pattern, int[] key, int length)
        {
            for (int i = 0; i < length; i++)
            {
                int c = _rows[row * _arity + pattern[i]].CompareTo(key[pattern[i]]);
                if (c != 0)
                    return c;
            }
            return 0;
        }

        private RdfValue GetValue(int id)
        {
            return RdfValue.FromBytes(_strings.GetData(id));
        }

        /// <summary>
        /// Binary search of the value-ordered string index; 0 when the value is not stored.
        /// </summary>
        private int FindString(byte[] data)
        {
            int lo = 1, hi = _handleCount;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                int id = GetIndexValue(_orderedStrings, mid * _width);
                int c = CompareBytes(_strings.GetData(id), data);
                if (c == 0)
                    return id;
                if (c < 0)
                    lo = mid + 1;
                else
                    hi = mid - 1;
            }
            return 0;
        }

        private static int CompareBytes(byte[] a, byte[] b)
        {
            for (int i = 0; i < a.Length && i < b.Length; i++)
                if (a[i] != b[i])
                    return a[i].CompareTo(b[i]);
            return a.Length.CompareTo(b.Length);
        }

        private int GetIndexValue(byte[] buf, int offset)
        {
            int value = 0;
            for (int i = 0; i < _width; i++)
                value = (value << 8) + buf[offset + i];
            return value;
        }
    }
}
