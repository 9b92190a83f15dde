/*
 * Keeps cardinality statistics for an in-memory graph and turns them into row-count estimates for
 * statement patterns. A list of Stats objects holds row counts, pattern densities and byte-keyed
 * histograms, and the first one supplies the overall RowCount. m_ColumnStats maps each column to
 * the Stats that last recorded a single-column density for it, and two dictionaries keyed by the
 * hex form of a handle hold per-predicate values for object and subject lookups. GetCardinality
 * rewrites a binding pattern using the constant positions of a concrete statement key, then mixes
 * live counts from the graph with the averaged densities. Save and Load stream everything in one
 * fixed order, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Garratia.Rdf
{
    public class InMemoryGraphStatistics
    {
        // internal data
        protected List<Stats> m_Stats = new List<Stats>();
        protected int _numColumns;
        /// <summary>
        /// Holds one entry per column, each an index into m_Stats. An entry stays 0 until
        /// SetColumnStats finds a match, so GetColumnStats then falls back to the first Stats.
        /// </summary>
        protected int[] m_ColumnStats;
        /// <summary>
        /// Keyed by b2s of a predicate handle; GetPOStatsCard divides the live graph count by the
        /// stored value.
        /// </summary>
        protected Dictionary<string, double> m_poStats = new Dictionary<string, double>();
        protected Dictionary<string, double> m_psStats = new Dictionary<string, double>();
        protected Stats m_valueStats;
        protected IInMemoryGraph _graph;

        public InMemoryGraphStatistics(IInMemoryGraph graph, int numColumns)
        {
            _graph = graph;
            _numColumns = numColumns;
            m_ColumnStats = new int[numColumns];
            m_valueStats = new Stats(this);
        }
        /// <summary>
        /// Writes the Stats list, the po map, the ps map, the value stats and then
        /// m_ColumnStats.Length column indexes. Each count is written before its items so that Load
        /// can size its loops.
        /// </summary>
        public void Save(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(m_Stats.Count);
            for (int i = 0; i < m_Stats.Count; i++)
            {
                m_Stats[i].Save(writer);
            }

            writer.Write(m_poStats.Keys.Count);
            foreach (string key in m_poStats.Keys)
            {
                writer.Write(key);
                writer.Write(m_poStats[key]);
            }
            writer.Write(m_psStats.Keys.Count);
            foreach (string key in m_psStats.Keys)
            {
                writer.Write(key);
                writer.Write(m_psStats[key]);
            }
            m_valueStats.Save(writer);

            for (int i = 0; i < m_ColumnStats.Length; i++)
                writer.Write(m_ColumnStats[i]);
        }
        /// <summary>
        /// Reads in the same order that Save writes. Stats are appended to m_Stats and map entries
        /// overwrite equal keys. The final loop reads _numColumns values, so the instance must be
        /// built with the column count used at save time.
        /// </summary>
        public void Load(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Stats stat = new Stats(this);
                stat.Load(reader);
                m_Stats.Add(stat);
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                double val = reader.ReadDouble();
                m_poStats[key] = val;
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                double val = reader.ReadDouble();
                m_psStats[key] = val;
            }
            m_valueStats.Load(reader);
            for (int i = 0; i < _numColumns; i++)
                m_ColumnStats[i] = reader.ReadInt32();
        }

        /// <summary>
        /// The key is stored as its b2s hex string, so byte arrays with equal content share one
        /// entry and a repeated key replaces the earlier value.
        /// </summary>
        public void AddPoStat(byte[] key, double val)
        {
            m_poStats[b2s(key)] = val;
        }
        public void AddPsStat(byte[] key, double val)
        {
            m_psStats[b2s(key)] = val;
        }
        public Stats ValueStats
        {
            get { return m_valueStats; }
        }
        /// <summary>
        /// Taken from the first Stats; it is 0 when none exist, which also makes GetAvgCard return
        /// 0.
        /// </summary>
        public long RowCount
        {
            get
            {
                if (m_Stats.Count > 0)
                    return m_Stats[0].RowCount;
                else
                    return 0;

            }
        }
        public int ColCount
        {
            get { return _numColumns; }
        }
        /// <summary>
        /// Each character of bindings describes one position, aligned to the right end of c, s, p,
        /// o, so a three-character pattern covers s, p, o and a four-character one covers c, s, p,
        /// o. Any position whose key value is non-zero is rewritten to 'c'. Example: bindings "fbf"
        /// with s=0, p=7, o=0 reads key[1..3] and becomes "fcf", which returns the graph count for
        /// p=7.
        /// </summary>
        public double GetCardinality(uint c, uint s, uint p, uint o, string bindings, byte[][] handles)
        {
            string temp = "";
            uint[] key = new uint[] { c, s, p, o };
            for (int i = 0; i < bindings.Length; ++i)
            {
                temp += key[i + 4 - bindings.Length] != 0 ? 'c' : bindings[i];
            }
            bindings = temp;

            if (bindings.Length == 3)
            {
                switch (bindings)
                {
                    // fully bound case
                    case "fff":
                        // A pattern with no 'b' or 'c' positions is estimated as the whole table's
                        // row count.
                        return RowCount;

                    // two values bound
                    case "ffb":
                    case "fbf":
                    case "fbb":
                    case "bff":
                    case "bfb":
                    case "bbf":
                        // With no constants, only the averaged density of a matching Stats pattern
                        // is available.
                        return GetAvgCard(bindings);

                    // two values bound, one of them constant
                    case "ffc":
                    case "fcf":
                    case "cff":
                        // Only constants and free positions remain, so the exact graph count is
                        // the answer.
                        return GetHistCard(c, s, p, o);
                    case "cfc":
                        // Replacing 'c' with 'b' turns the constant into a bound position so
                        // GetAvgCard can find a density pattern; the smaller of the exact count
                        // and the averaged estimate wins.
                        return Math.Min(GetHistCard(c, s, p, o), GetAvgCard(bindings.Replace("c", "b")));

                    // two of three bound, one of them constant
                    case "fbc":
                    case "bfc":
                    case "cfb":
                    case "cbf":
                        return Math.Min(GetHistCard(c, s, p, o), GetAvgCard(bindings.Replace("c", "b")));

                    // one value bound, the other two constant
                    case "ccf":
                    case "fcc":
                        return GetHistCard(c, s, p, o);
                    case "fcb":
                        // With the predicate constant and the object bound, the per-predicate
                        // value in m_poStats refines the live count, as computed in
                        // GetPOStatsCard.
                        return Math.Min(GetHistCard(c, s, p, o), m_poStats == null ? GetAvgCard(bindings.Replace("c", "b")) : GetPOStatsCard(c, s, p, o, handles));
                    case "bcf":
                        return Math.Min(GetHistCard(c, s, p, o), m_psStats == null ? GetAvgCard(bindings.Replace("c", "b")) : GetPSStatsCard(c, s, p, o, handles));
                    case "bbb":
                    case "bbc":
                    case "bcb":
                    case "bcc":
                    case "cbb":
                    case "cbc":
                    case "ccb":
                    case "ccc":
                        // No free positions are left, so the result is treated as existence: 1 if
                        // the graph holds any matching statement, else 0.
                        return GetHistCard(c, s, p, o) > 0 ? 1 : 0;
                }
            }
            else
            {
                // The three-position rules are applied here by testing which characters occur,
                // instead of listing every combination.
                if (bindings == "ffff")
                    return RowCount;
                if (!bindings.Contains("c"))
                    return GetAvgCard(bindings);
                if (!bindings.Contains("f"))
                    return (GetHistCard(c, s, p, o) > 0 ? 1 : 0);
                if (!bindings.Contains("b"))
                    return GetHistCard(c, s, p, o);
                // Index 2 is the predicate in c, s, p, o. With a constant predicate, a bound
                // subject uses m_psStats and a bound object uses m_poStats, checked in that order.
                if (bindings[2] == 'c')
                {
                    if ((m_psStats != null) && (bindings[1] == 'b'))
                        return Math.Min(GetHistCard(c, s, p, o), m_psStats == null ? GetAvgCard(bindings.Replace("c", "b")) : GetPSStatsCard(c, s, p, o, handles));
                    if ((m_poStats != null) && (bindings[3] == 'b'))
                        return Math.Min(GetHistCard(c, s, p, o), (m_poStats == null) || (bindings[2] != 'c') ? GetAvgCard(bindings.Replace("c", "b")) : GetPOStatsCard(c, s, p, o, handles));
                }
                // Any other mix of constant, bound and free positions takes the smaller of the
                // graph count and the averaged estimate.
                return Math.Min(GetHistCard(c, s, p, o), GetAvgCard(bindings.Replace("c", "b")));
            }
            // Reached only when a three-character pattern contains characters other than f, b and
            // c, because the switch lists all 27 combinations of those three.
            return 1;
        }

        /// <summary>
        /// Produces a text listing of every Stats followed by the m_poStats entries, one key,value
        /// pair per line; m_psStats is not included.
        /// </summary>
        public string Dump()
        {
            StringBuilder temp = new StringBuilder();
            for (int i = 0; i < m_Stats.Count; i++)
            {
                m_Stats[i].Dump(temp);
            }
            temp.AppendLine("pred, distinct");

            foreach (string key in m_poStats.Keys)
                temp.AppendLine(string.Format("{0},{1}", key, m_poStats[key]));
            temp.AppendLine();
            return temp.ToString();
        }
        
        /// <summary>
        /// Produces lower-case hex with a "0x" prefix and two digits per byte: {0x0A, 0xFF} gives
        /// "0x0aff", and an empty array gives "0x".
        /// </summary>
        private string b2s(byte[] buf)
        {
            string bytes = "0x";
            for (int i = 0; i < buf.Length; i++)
                bytes += string.Format("{0:x2}", buf[i]);
            return bytes;
        }
        /// <summary>
        /// Handles has three entries for s, p, o or four for c, s, p, o, so index picks the
        /// predicate. Example: a live count of 1000 with 50 stored gives 20. A null handle or
        /// unknown predicate returns RowCount, which the caller's Math.Min reduces to the live
        /// count.
        /// </summary>
        private double GetPOStatsCard(uint c, uint s, uint p, uint o, byte[][] Handles)
        {
            int index = Handles.Length == 3 ? 1 : 2;
            
            if ((Handles[index] != null) && m_poStats.ContainsKey(b2s(Handles[index])))
            {
                double distinct = m_poStats[b2s(Handles[index])];
                return GetHistCard(c,s,p,o)/distinct;
            }
            else
                return RowCount;
        }
        /// <summary>
        /// Performs the same predicate lookup and division as GetPOStatsCard, but against
        /// m_psStats.
        /// </summary>
        private double GetPSStatsCard(uint c, uint s, uint p, uint o, byte[][] Handles)
        {
            int index = Handles.Length == 3 ? 1 : 2;
            
            if ((Handles[index] != null) && m_psStats.ContainsKey(b2s(Handles[index])))
            {
                double distinct = m_psStats[b2s(Handles[index])];
                return GetHistCard(c,s,p,o)/distinct;
            }
            else
                return RowCount;
        }
        /// <summary>
        /// Starts from RowCount and keeps the smallest selectivity times RowCount across all Stats.
        /// A Stats with no matching pattern contributes selectivity 1, which is RowCount itself.
        /// Example: RowCount 10000 with densities 0.01 and 0.002 gives 20.
        /// </summary>
        private double GetAvgCard(string bindings)
        {            
            double best = RowCount;

            if (best > 0)
            {
                for (int i = 0; i < m_Stats.Count; i++)
                {
                    best = Math.Min(best, m_Stats[i].GetSelectivity(bindings) * RowCount);
                }
            }
            return best;
        }
        /// <summary>
        /// Returns the exact count straight from the graph for the given handles; every branch in
        /// GetCardinality that involves 'c' depends on it.
        /// </summary>
        private double GetHistCard(uint c, uint s, uint p, uint o)
        {
            return _graph.GetCount(c,s,p,o);
        }

        /// <summary>
        /// Matches by reference, so only a Stats already in m_Stats is recorded; otherwise the
        /// column keeps its previous index.
        /// </summary>
        public void SetColumnStats(int col, Stats stat)
        {
            for (int i = 0; i < m_Stats.Count; i++)
            {
                if (m_Stats[i] == stat)
                {
                    m_ColumnStats[col] = i;
                    return;
                }
            }
        }

        public Stats GetColumnStats(int col)
        {
            return m_Stats[m_ColumnStats[col]];
        }
        /// <summary>
        /// Registers the new Stats immediately, so the first one created becomes the RowCount
        /// source.
        /// </summary>
        public Stats CreateStats(int[] cols)
        {
            Stats retval = new Stats(this, cols);
            m_Stats.Add(retval);
            return retval;
        }
        /// <summary>
        /// Represents one statistics set: a row count, densities keyed by a 'b'/'.' column pattern,
        /// densities indexed by column count, and a histogram over byte keys.
        /// </summary>
        public class Stats
        {
            #region Constructors

            /// <summary>
            /// The cols argument is not stored, and _density stays null until AddColDensity
            /// allocates it.
            /// </summary>
            public Stats(InMemoryGraphStatistics ts, int[] cols)
            {
                _table = ts;
            }
            /// <summary>
            /// Starts with a one-slot density array, so the histogram estimators compute a result
            /// instead of returning 1.
            /// </summary>
            public Stats(InMemoryGraphStatistics ts)
            {
                _table = ts;
                _density = new double[1];
            }
            #endregion
            #region Methods

            /// <summary>
            /// A null _density is written as count 0. After Load it becomes an empty array, so the
            /// histogram estimators still return 1.
            /// </summary>
            public void Save(BinaryWriter writer)
            {
                writer.Write(_rowCount);
                writer.Write(_avgDensity.Keys.Count);
                foreach (string key in _avgDensity.Keys)
                {
                    writer.Write(key);
                    writer.Write(_avgDensity[key]);
                }
                writer.Write(_histogram.Count);
                for (int i = 0; i < _histogram.Count; i++)
                {
                    _histogram[i].Save(writer);
                }
                int densityCount = _density == null ? 0 : _density.Length;
                writer.Write(densityCount);
                for (int i = 0; i < densityCount; i++)
                {
                    writer.Write(_density[i]);
                }
            }
            /// <summary>
            /// Appends pattern densities and histogram steps to whatever is already present, while
            /// _density is replaced outright.
            /// </summary>
            public void Load(BinaryReader reader)
            {
                _rowCount = reader.ReadInt64();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string key = reader.ReadString();
                    double val = reader.ReadDouble();
                    _avgDensity[key] = val;
                }
                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    HistogramStep step = new HistogramStep();
                    step.Load(reader);
                    _histogram.Add(step);
                }
                count = reader.ReadInt32();
                _density = new double[count];
                for (int i = 0; i < count; i++)
                {
                    _density[i] = reader.ReadDouble();
                }
            }

            public long RowCount
            {
                get { return _rowCount; }
                set { _rowCount = value; }
            }
            public void SetDensity(int ndx, double value)
            {
                _density[ndx] = value;
            }
            public void AddHistogramStep(byte[] RangeHi, double RangeRows, double EqRows, double AvgRangeRows, double DistinctRangeRows)
            {
                _histogram.Add(new HistogramStep(RangeHi, RangeRows, EqRows, DistinctRangeRows, AvgRangeRows));
            }
            /// <summary>
            /// tableMatch marks which table columns appear in cols, and the pattern key is built
            /// from it. Example: TableCols {0,1,2} and cols {1} give ".b."; the density is stored
            /// under that key and in _density[0], and column 1 then points at this Stats. Columns
            /// absent from TableCols add nothing to the pattern, and _density is indexed by
            /// cols.Length - 1.
            /// </summary>
            public void AddColDensity(int[] cols, double density, int[] TableCols)
            {
                if (_density == null)
                {
                    _density = new double[255];
                }
                int usedCols = 0;
                int[] tableMatch = new int[TableCols.Length];
                for (int i = 0; i < TableCols.Length; i++)
                {
                    for (int j = 0; j < cols.Length; j++)
                    {
                        if (cols[j] == TableCols[i])
                        {
                            usedCols++;
                            tableMatch[i] = 1;
                            break;
                        }
                    }
                }
                string temp = "";
                for (int i = 0; i < tableMatch.Length; i++)
                {
                    temp += (tableMatch[i] == 1 ? "b" : ".");
                }
                if (usedCols > 0)
                {
                    _avgDensity[temp] = density;
                    _density[cols.Length - 1] = density;
                    // if just one column, make the col stats point to this
                    if (cols.Length == 1)
                    {
                        _table.SetColumnStats(cols[0], this);
                    }
                }
            }
            internal void Dump(StringBuilder sb)
            {
                sb.AppendLine("[Stat]");
                sb.AppendLine("rowcount");
                sb.AppendLine(string.Format("{0}", _rowCount));
                sb.AppendLine("");
                sb.AppendLine("pattern, density");
                foreach (string key in _avgDensity.Keys)
                    sb.AppendLine(string.Format("{0},{1}", key, _avgDensity[key]));

                sb.AppendLine("");
                sb.AppendLine("rangehi, rangerows, eqrows, avgrangerows, distinctrangerows");
                foreach (HistogramStep Stat in _histogram)
                {
                    sb.Append(_table.b2s(Stat.RangeHi));
                    sb.Append(",");
                    sb.Append(Stat.RangeRows);
                    sb.Append(",");
                    sb.Append(Stat.EqRows);
                    sb.Append(",");
                    sb.Append(Stat.AvgRangeRows);
                    sb.Append(",");
                    sb.Append(Stat.DistinctRangeRows);
                    sb.AppendLine();
                }
                sb.AppendLine("");
            }
            public double GetColDensity(int ndx)
            {
                return _density[ndx];
            }
            /// <summary>
            /// Compares lexicographically by unsigned byte value, and when one array is a prefix of
            /// the other the shorter sorts first. Example: {1,2} against {1,2,0} gives -1.
            /// </summary>
            private static int CompareBytes(byte[] b1, byte[] b2)
            {
                int size = Math.Min(b1.Length, b2.Length);
                for (int i = 0; i < size; i++)
                {
                    int retval = b1[i] - b2[i];
                    if (retval != 0)
                        return retval;
                }
                return b1.Length - b2.Length;
            }
            /// <summary>
            /// Steps below lower are skipped, and every later step adds EqRows plus RangeRows. The
            /// loop stops after adding the first step whose bound passes upper, so that step is
            /// counted. Example with one-byte bounds 10, 20, 30, lower 15 and upper 25: 10 is
            /// skipped, 20 and 30 are added, then the loop breaks. A null bound leaves that side
            /// open.
            /// </summary>
            public double GetRangeEstimateFromHistogram(byte[] lower, byte[] upper, bool lowerInclusive, bool upperInclusive)
            {
                if (_density == null || _density.Length == 0)
                {
                    return 1;
                }
                double row_est = 0;
                for (int i = 0; i < _histogram.Count; i++)
                {
                    if (lower != null)
                    {
                        int retval = CompareBytes(_histogram[i].RangeHi, lower);
                        if (retval < 0)
                            continue;
                    }
                    row_est += _histogram[i].EqRows + _histogram[i].RangeRows;

                    if (upper != null)
                    {
                        int retval = CompareBytes(_histogram[i].RangeHi, upper);
                        if (retval > 0)
                            break;
                    }
                }
                return row_est;
            }
            /// <summary>
            /// Takes the first step whose bound is at or above handle, using EqRows on an exact
            /// match and AvgRangeRows otherwise. The result is divided by rowCount + 1, so a zero
            /// row count cannot divide by zero. A null handle, or one above every step, gives 0.
            /// </summary>
            public double GetDensityFromHistogram(byte[] handle)
            {
                if (_density == null || _density.Length == 0)
                {
                    return 1;
                }
                double row_est = 0;
                if (handle != null)
                {
                    for (int i = 0; i < _histogram.Count; i++)
                    {
                        int retval = CompareBytes(_histogram[i].RangeHi, handle);
                        if (retval >= 0)
                        {
                            if (retval == 0)
                                row_est = _histogram[i].EqRows;
                            else
                                row_est = _histogram[i].AvgRangeRows;
                            row_est /= _rowCount + 1;
                            break;
                        }
                    }
                }
                return row_est;
            }
            /// <summary>
            /// Pattern keys use '.' for unused columns, so each key is compared with '.' turned
            /// into 'f'; for example, key "b.." answers bindings "bff". The first match returns,
            /// and no match gives 1, meaning no reduction.
            /// </summary>
            public double GetSelectivity(string bindings)
            {
                double best = 1;
                foreach (string key in _avgDensity.Keys)
                {
                    if (key.Replace(".", "f") == bindings)
                    {
                        return _avgDensity[key];
                    }
                }
                return best;
            }
            #endregion
            /// <summary>
            /// Represents one histogram bucket keyed by its upper bound RangeHi; the early break in
            /// the estimators relies on steps being added in ascending order.
            /// </summary>
            struct HistogramStep
            {
                public byte[] RangeHi;
                public double RangeRows;
                public double EqRows;
                public double AvgRangeRows;
                public double DistinctRangeRows;

                public HistogramStep(byte[] RangeHi,
                    double RangeRows,
                    double EqRows,
                    double DistinctRangeRows,
                    double AvgRangeRows)
                {
                    this.RangeHi = RangeHi;
                    this.RangeRows = RangeRows;
                    this.EqRows = EqRows;
                    this.AvgRangeRows = AvgRangeRows;
                    this.DistinctRangeRows = DistinctRangeRows;
                }
                /// <summary>
                /// Writes the key length before the bytes so Load can read them back, and the field
                /// order must match Load.
                /// </summary>
                public void Save(BinaryWriter writer)
                {
                    writer.Write(RangeHi.Length);
                    writer.Write(RangeHi);
                    writer.Write(RangeRows);
                    writer.Write(EqRows);
                    writer.Write(AvgRangeRows);
                    writer.Write(DistinctRangeRows);
                }
                public void Load(BinaryReader reader)
                {
                    int size = reader.ReadInt32();
                    RangeHi = reader.ReadBytes(size);
                    RangeRows = reader.ReadDouble();
                    EqRows = reader.ReadDouble();
                    AvgRangeRows = reader.ReadDouble();
                    DistinctRangeRows = reader.ReadDouble();
                }
            }
            #region Fields

            private Dictionary<string, double> _avgDensity = new Dictionary<string, double>();
            private long _rowCount;
            private List<HistogramStep> _histogram = new List<HistogramStep>();
            private InMemoryGraphStatistics _table;
            private double[] _density;

            #endregion

        }
    }
}
