/*
 * Holds the rows derived for one functor, with columns named after the functor's argument values,
 * along with the list of TableOp operations that fill it. Execute runs those operations in order
 * against a CompiledClientQuery. That query also receives row dependency records, deletion notices
 * and a complexity count for every new row. Copy patterns record which functor and value
 * constraint combinations have already been copied in, so IsPatternCopied can report repeats.
 */
using System.Collections.Generic;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    public class IntermediateTable : Table
    {
        bool m_bTrackDependencies;

        Functor m_Functor;
        CompiledClientQuery m_CompiledQuery;
        
        List<TableOp> m_ops = new List<TableOp>();
        TableOp _runningOperation;
        
        class CopyPattern
        {
            public Functor functor;
            public ValueConstraintLists vcs;
        }
        List<CopyPattern> m_copyPatterns = new List<CopyPattern>();

        internal bool LimitReached { get; set; }
        public IntermediateTable(Functor functor, bool trackDependencies, CompiledClientQuery query)
            : base(functor.Arity)
        {
            this.m_bTrackDependencies = trackDependencies;
            m_Functor = functor;
            m_CompiledQuery = query;
            for (int n = 0; n < functor.Arity; n++)
            {
                // The base constructor has already filled one empty name per column, so each name
                // can be overwritten by index.
                m_ColNames[n] = functor[n].Value;
            }
        }

        /// <summary>
        /// IsEquivalent is checked in both directions. A new op equivalent to a held one is
        /// refused, and held ops equivalent to the new one are removed before it is appended.
        /// </summary>
        internal bool AddOp(TableOp top)
        {
            for (int n = 0; n < m_ops.Count; n++)
            {
                if (top.IsEquivalent(m_ops[n]))
                {
                    return false; // already have this
                }
            }

            // remove the weaker op
            for (int n = 0; n < m_ops.Count; n++)
            {
                if (m_ops[n].IsEquivalent(top))
                {
                    // Decrementing n keeps the loop from skipping the element that slides into the
                    // removed slot.
                    m_ops.RemoveAt(n--);
                }
            }
            m_ops.Add(top);
            return true;
        }

        public override string ToString()
        {
            return m_Functor.Signature + "(" + this.RowCount + ")";
        }

        public void Abort()
        {
            // Reading the field once means the null check and the Abort call use the same
            // operation, even if Execute clears the field in between.
            TableOp runningOperation = _runningOperation;
            if (runningOperation != null)
            {
                runningOperation.Abort();
            }
        }

        public bool AddRow(TableRow row, TableRow row1, TableRow row2)
        {
            return AddRow(row, row1, row2, null);
        }
        public bool AddRow(TableRow row, TableRow row1, TableRow row2, object metadata)
        {
            row.Table = this;
            // The dependency is recorded before the duplicate check, so it is kept even for a row
            // that ends up not being added.
            if (m_bTrackDependencies)
            {
                m_CompiledQuery.AddRowDependency(row, row1, row2, metadata);
            }
            bool added = base.AddRow(row);
            if (added)
            {
                m_CompiledQuery.ActualQueryComplexity++;
            }
            return added;
        }
        /// <summary>
        /// This hides Table.RemoveRow rather than overriding it, so only calls made through an
        /// IntermediateTable reference notify the query.
        /// </summary>
        public new bool RemoveRow(TableRow row)
        {
            if (m_bTrackDependencies)
            {
                m_CompiledQuery.OnRowDelete(row);
            }
            return base.RemoveRow(row);            
        }

        public bool Execute(CompiledClientQuery query)
        {
            // LimitReached is reset first and then set if any op reports it; the result is true if
            // at least one op added a row.
            this.LimitReached = false;
            bool bAdded = false;
            for(int n=0;n<m_ops.Count;n++)
            {
                query.OnBeforeOperation(m_ops[n]);                
                _runningOperation = m_ops[n];
                try
                {
                    bAdded |= m_ops[n].Execute(query);
                }
                finally
                {
                    // The finally clears the running op even when an op throws, so Abort never
                    // reaches an operation that has finished.
                    _runningOperation = null;
                }
                LimitReached |= m_ops[n].LimitReached;                
            }
            return bAdded;
        }
        internal void AddCopyPattern(Functor f, ValueConstraintLists vcs)
        {
            m_copyPatterns.Add(new CopyPattern(){functor = f, vcs= vcs});            
        }
        internal  bool IsPatternCopied(Functor f, ValueConstraintLists vcs)
        {
            for (int n = 0; n < m_copyPatterns.Count; n++)
            {
                if (m_copyPatterns[n].vcs != null)
                {
                    // Entries that have constraints match only on identical functor text and
                    // constraint text; a null vcs argument never matches them.
                    if (m_copyPatterns[n].functor.ToString() == f.ToString() && vcs != null && m_copyPatterns[n].vcs.ToString() == vcs.ToString())
                    {
                        return true;
                    }
                }
                else
                {
                    // without value constraints...
                    if (Subsumes(m_copyPatterns[n].functor, f))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Every non-variable argument of f1 must equal f2's argument at the same position, while
        /// variables in f1 match anything. For example, a pattern with a variable first and the
        /// constant b second covers any same-named two-argument functor that has b second.
        /// </summary>
        private bool Subsumes(Functor f1, Functor f2)
        {
            // does f1 subsume f2?
            if (f1.Name != f2.Name) return false;
            if (f1.Arity != f2.Arity) return false;
            for (int n = 0; n < f1.Arity; n++)
            {
                if (!(f1[n] is RdfVar) && f1[n] != f2[n])
                {
                    return false;
                }
            }
            return true;
        }

        public void DirtyDataSources()
        {
            for (int n = 0; n < m_ops.Count; n++)
            {
                m_ops[n].DirtyDataSources();
            }
        }

        public Functor Functor
        {
            get { return this.m_Functor; }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers bypass the equivalence checks in
        /// AddOp.
        /// </summary>
        internal List<TableOp> Ops
        {
           get 
            {
                return this.m_ops;
            }
        }

    }
}
