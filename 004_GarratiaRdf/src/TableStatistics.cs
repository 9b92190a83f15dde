/*
 * Estimates how many rows of a table match a pattern, using stored statistics. Each Stats object
 * made by CreateStats covers a set of columns and holds density entries, keyed by which columns
 * are bound, plus a histogram. A single-column Stats registers itself as that column's stats, so
 * any Stats can reach the histogram of a bound column. GetCardinality turns the bound constants
 * and the caller's bindings into one letter per position. Depending on the mix of letters, it
 * returns the row count, a density or histogram estimate, a per-predicate estimate, the smaller of
 * two, or 1.
 */
namespace Garratia.Rdf
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Text;

    #endregion

    public class TableStatistics
    {
        #region Instance Fields (4)

        protected int _numColumns;
        protected Stats[] m_ColumnStats;
        /// <summary>
        /// Kept in creation order; the first entry supplies RowCount.
        /// </summary>
        protected List<Stats> m_Stats = new List<Stats>();
		/// <summary>
		/// Keyed by predicate value; the stored number is used as a divisor in GetPOStatsCard, and
		/// Dump labels it "distinct".
		/// </summary>
		protected Dictionary<RdfValue,double> m_poStats = new Dictionary<RdfValue,double>();

        #endregion Instance Fields

        #region Constructors (1)

        public TableStatistics(int numColumns)
        {
            _numColumns = numColumns;
            m_ColumnStats = new Stats[numColumns];
        }

        #endregion Constructors

        #region Public Methods (2)

        public void AddPoStat(RdfValue key, double val)
        {
            // A second call with the same key overwrites the earlier value.
            m_poStats[key] = val;
        }

        #endregion Public Methods

		#region Public Properties (2)

		public long RowCount
		{
			// Is 0 until a Stats exists, so until then every estimate except the constant 1 cases
			// is 0.
			get { return m_Stats.Count > 0 ? m_Stats[0].RowCount : 0; }
		}

		public int ColCount
		{
			get { return _numColumns; }
		}

		#endregion Public Properties

		/// <summary>
		/// Handles holds a constant at each bound position and null elsewhere; bindings is read
		/// only where the handle is null and needs at least Handles.Length characters. Example:
		/// Handles [null, p, null] with bindings "fbb" becomes "fcb".
		/// </summary>
		public double GetCardinality(RdfValue[] Handles, string bindings) {
			string tbind = "";
			int i;
			for (i=0; i<Handles.Length; i++)
				tbind += Handles[i] != null ? 'c' : bindings[i];
			bindings = tbind;

			if (Handles.Length == 3) { // Triples
				string cs = bindings;
				switch (cs) {
					case "fff":
						return RowCount;
					case "ffb":
					case "fbf":
					case "fbb":
					case "bff":
					case "bfb":
					case "bbf":
						// With no constant, only density entries apply.
						return GetAvgCard(bindings);
					case "ffc":
					case "fcf":
					case "cff":
						// With one constant and nothing else bound, only the histogram applies.
						return GetHistCard(Handles);
					case "fbc":
					case "bfc":
					case "bcf":
					case "cfb":
					case "cbf":
					case "cfc":
					case "ccf":
						// Density keys hold only 'b' and '.', so 'c' is rewritten as 'b' to find a
						// density entry; the smaller of the two estimates wins.
						return Math.Min(GetHistCard(Handles), GetAvgCard(bindings.Replace('c', 'b')));
					case "fcb":
						{
                            double y2 = GetHistCard(Handles);
                            // If the predicate at position 1 has an m_poStats entry, the
                            // per-predicate estimate replaces the density estimate.
                            double z2 = (m_poStats != null && m_poStats.ContainsKey(Handles[1])) ? GetPOStatsCard(Handles) : GetAvgCard(bindings.Replace('c', 'b')); // Use SP or PO stats if avail
							return Math.Min(y2, z2);
						}
					case "fcc":
						{
							double y3 = GetHistCard(Handles);
							// When m_poStats is not null, GetPOStatsCard returns RowCount for a
							// predicate with no entry, so the minimum then falls to the histogram
							// estimate.
							double z3 = m_poStats != null ? GetPOStatsCard(Handles) : GetAvgCard(bindings.Replace('c', 'b')); // Use SP or PO stats if avail
							return Math.Min(y3, z3);
						}
					case "bbb":
					case "bbc":
					case "bcb":
					case "bcc":
					case "cbb":
					case "cbc":
					case "ccb":
					case "ccc":
						// With no 'f' position left, the estimate is a single row.
						return 1;
					default:
						return 1;
				}
			} else {
				// Other widths follow the same letter-mix rules without listing codes, and the
				// predicate position is 2 instead of 1.
				if (bindings == "ffff") {
					return RowCount;
				} else if (!bindings.Contains("c")) {
					return GetAvgCard(bindings);
				} else if (!bindings.Contains("f")) {
					return 1;
				} else if (!bindings.Contains("b")) {
					int numc = 0;
					for (int ix2 = 0; ix2 < bindings.Length; ix2++) {
						if (bindings[ix2] == 'c')
							numc++;
					}
					if (numc == 1)
						return GetHistCard(Handles);
					else
						return Math.Min(GetHistCard(Handles), m_poStats != null && bindings[2] == 'c' ? GetPOStatsCard(Handles) : GetAvgCard(bindings.Replace('c', 'b')));
				}


			}

            // Reached for widths other than three when the code mixes 'f', 'b' and 'c'.
            return 1;
		}

		public string Dump() {
			StringBuilder b = new StringBuilder();
			for (int i=0; i<m_Stats.Count; i++) {
				m_Stats[i].Dump(b);
			}
            b.AppendLine("pred, distinct");
            foreach (var key in m_poStats.Keys)
            {
                b.AppendLine(string.Format("{0},{1}", key, m_poStats[key]));
            }

			b.AppendLine("");
			return b.ToString();
		}

        /// <summary>
        /// Bounds only the predicate and divides its histogram estimate by the stored value.
        /// Example: a histogram estimate of 1000 rows and a stored 50 give 20. Other bound
        /// positions are ignored.
        /// </summary>
        private double GetPOStatsCard(RdfValue[] Handles)
		{
            int ndx = Handles.Length==3?1:2;
			if (Handles[ndx] != null && m_poStats.ContainsKey(Handles[ndx])) {
				double dist =  m_poStats[Handles[ndx]];
				RdfValue[] nh = new RdfValue[Handles.Length];
				nh[ndx] = Handles[ndx];
				return (GetHistCard(nh) / dist);
			} else return RowCount;
		}

		/// <summary>
		/// The minimum over all Stats, capped at RowCount. Example: RowCount 1000 and a density of
		/// 0.01 for "fbf" give 10; a Stats with no matching key returns 1.0 and leaves the estimate
		/// at 1000.
		/// </summary>
		private double GetAvgCard(string bindings) {
			double card = RowCount;
			for (int i=0; i<m_Stats.Count; i++)
				card = Math.Min(card, m_Stats[i].GetSelectivity(bindings) * RowCount);

			return card;
		}
		
		/// <summary>
		/// The same minimum, using histogram fractions instead of densities.
		/// </summary>
		private double GetHistCard(RdfValue[] Handles) {
			double card = RowCount;
			for (int i=0; i<m_Stats.Count; i++) 
				card = Math.Min(card, m_Stats[i].GetCardinality(Handles) * RowCount);

			return card;
		}

		public void SetColumnStats(int col, Stats stat)
		{
			m_ColumnStats[col] = stat;
		}

		public Stats GetColumnStats(int col)
		{
			return m_ColumnStats[col];
		}

		public Stats CreateStats(int[] cols)
		{
			Stats stat = new Stats(this, cols);
			m_Stats.Add(stat);

			return stat;
		}
		
		#region Nested type: Stats

		public class Stats
		{
			#region Instance Fields (7)

			/// <summary>
			/// Histogram row counts are divided by this value plus one to give fractions.
			/// </summary>
			private long _rowCount; // Count of rows in original table
			/// <summary>
			/// Keys have one character per position of the pattern columns: 'b' where the density
			/// covers that column and '.' where it does not.
			/// </summary>
			private Dictionary<String, double> _avgDensity = new Dictionary<String, double>();
			private int[] _cols; // array of columns
			/// <summary>
			/// For each density column, its position in Handles; its length is fixed by the columns
			/// passed at construction.
			/// </summary>
			private int[] _colIndex;
			/// <summary>
			/// Indexed by the number of columns in a density entry minus one.
			/// </summary>
			private double[] _density; // The density of the column in the range 0..1.
			private List<HistogramStep> _histogram = new List<HistogramStep>(); // Histogram of values
			private TableStatistics _table;

			#endregion Instance Fields

			#region Constructors (1)

			public Stats(TableStatistics ts, int[] cols)
			{
				_table = ts;
				_cols = cols;
				_colIndex = new int[cols.Length];
			}

			#endregion Constructors

			#region Public Properties (1)

			public long RowCount
			{
				get { return _rowCount; }
				set { _rowCount = value; }
			}

			#endregion Public Properties

			/// <summary>
			/// Takes AvgRangeRows before DistinctRangeRows, the reverse of the HistogramStep
			/// constructor, and passes them in the constructor's order. Steps keep the order they
			/// are added in, and the histogram lookup expects ascending RangeHi.
			/// </summary>
			public void AddHistogramStep(RdfValue RangeHi, double RangeRows, double EqRows, double AvgRangeRows, double DistinctRangeRows)
			{
				_histogram.Add(new HistogramStep(RangeHi, RangeRows, EqRows, DistinctRangeRows, AvgRangeRows));
			}

			/// <summary>
			/// Example: TableCols {0, 1, 2} and cols {1} give _colIndex[0] = 1 and key ".b.", store
			/// the density in _density[0], and register this Stats for column 1. cols must not be
			/// longer than the column list given at construction, because _colIndex is indexed by
			/// position in cols. Nothing is stored when cols and TableCols share no column.
			/// </summary>
			public void AddColDensity(int[] cols, double density, int[] TableCols)
			{
				// All cols in the density must be mapped from cols to tablecols and must reset _colIndex accordingly
				if (_density == null)
					_density = new double[255];
				int hits = 0;
				int[] ndx = new int[TableCols.Length];

				// This loop populates _colIndex with a mapping of the col to pat index
				for (int i = 0; i < TableCols.Length; i++)
					for (int j = 0; j < cols.Length; j++) {
						if (cols[j] == TableCols[i]) {
							_colIndex[j] = i;
							hits++;
							ndx[i] = 1;
							break;
						}
					}


				// We only wish to add this if our density index cols overlap in some way

				string key = "";
				for (int i = 0; i < ndx.Length; i++) {
					key += ndx[i] == 1 ? "b" : ".";
				}

				if (hits > 0) {
					_avgDensity[key] = density;
					_density[cols.Length - 1] = density; // All distinct partial stats are in here and reflect density wrt the whole table
					// The rest, pertaining to Range density are in the histogram

					if (cols.Length == 1) // If col is a single col then we register it to this table
					{
						_table.SetColumnStats(cols[0], this);
					}
				}
			}

			internal void Dump(StringBuilder sb) {
				sb.AppendLine("[Stat]");
				sb.AppendLine("rowcount");
				sb.AppendLine(string.Format("{0}", _rowCount));

				sb.AppendLine("");
				sb.AppendLine("pattern, density");
				foreach (var k in _avgDensity.Keys) {
					sb.AppendLine(string.Format("{0},{1}", k, _avgDensity[k]));
				}

				sb.AppendLine("");
				sb.AppendLine("rangehi, rangerows, eqrows, avgrangerows, distinctrangerows");
				foreach (var k in _histogram) {
					sb.Append((string)k.RangeHi);
					sb.Append(",");
					sb.Append(k.RangeRows);
					sb.Append(",");
					sb.Append(k.EqRows);
					sb.Append(",");
					sb.Append(k.AvgRangeRows);
					sb.Append(",");
					sb.Append(k.DistinctRangeRows);
					sb.AppendLine();
				}

				sb.AppendLine("");
			}

			public double GetColDensity(int ndx) {
				return _density[ndx];
			}


			/// <summary>
			/// Returns a row fraction from the first step whose RangeHi is at or above the handle:
			/// EqRows on an exact match, AvgRangeRows otherwise. Example: EqRows 50 with a row
			/// count of 999 gives 0.05. The +1 keeps a zero row count from dividing by zero. A null
			/// handle, or one above every step, gives 0.
			/// </summary>
			public double GetDensityFromHistogram(RdfValue handle)
			{
				// These stats do not pertain to the table but the table index, so we must consider 
				// Lowest = None Highest = MaxValue for all stats
				if (_density == null || _density.Length == 0)
					return 1.0d;

				double eqRows = 0;
				if (handle != null) {
					for (int i = 0; i < _histogram.Count; i++) {
						int cmp = _histogram[i].RangeHi.CompareTo(handle);
						if (cmp >= 0) {
							if (cmp == 0)
                                eqRows = _histogram[i].EqRows;
							else eqRows = _histogram[i].AvgRangeRows;
							
							eqRows = eqRows / (_rowCount+1);
							break;
						}
					}
				}
			
				return eqRows;
			}

			public double GetSelectivity(string bindings) {
				foreach (var k in _avgDensity.Keys) {
					// Matches only after '.' becomes 'f', so a bindings code containing 'c' finds
					// no entry and yields 1.0.
					if (k.Replace(".", "f") == bindings)
						return _avgDensity[k];
				}

				return 1.0d;
			}

			/// <summary>
			/// Walks this Stats' columns in order; the first bound position whose column has
			/// registered single-column stats gives the result, and 1 is returned if there is none.
			/// </summary>
			public double GetCardinality(RdfValue[] Handles) {
				// Given an arbitrary triple pattern we return the appropriate density
				// based on table stats

				if (_colIndex != null) {
					for (int i = 0; i < _colIndex.Length; i++) {
						RdfValue handle = Handles[_colIndex[i]];
						if (handle != null) {
							// This col is bound
							Stats ts = _table.GetColumnStats(_cols[i]);

							if (ts != null)
								return ts.GetDensityFromHistogram(handle);

						}
					}
				}

				return 1;
			}

			#region Nested type: HistogramStep

			private struct HistogramStep
			{
				#region Instance Fields (5)

				public double AvgRangeRows;
				public double DistinctRangeRows;
				public double EqRows;
				public RdfValue RangeHi;
				public double RangeRows;

				#endregion Instance Fields

				#region Constructors (1)

				public
					HistogramStep(RdfValue RangeHi, double RangeRows, double EqRows, double DistinctRangeRows, double AvgRangeRows)
				{
					this.RangeHi = RangeHi;
					this.RangeRows = RangeRows;
					this.EqRows = EqRows;
					this.AvgRangeRows = AvgRangeRows;
					this.DistinctRangeRows = DistinctRangeRows;
				}

				#endregion Constructors
			}

			#endregion
		}

		#endregion
	}
}
