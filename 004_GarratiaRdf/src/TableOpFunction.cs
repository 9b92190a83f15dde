/*
 * Runs a client function over the rows of a source table and writes to the result table. Execute
 * sends the function named ds_subquery down a resumable path that pulls results one at a time and
 * can stop at the query limit. Other functions are called once per batch of new input, through the
 * row-by-row helper when deterministic and directly otherwise. Both paths hand the function the
 * same parameter bundle, including a state dictionary kept for the life of this operation.
 */
using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    /// <summary>
    /// Apply a function to the rows of a given IntermediateTable.
    /// </summary>
    internal class TableOpFunction : TableOp
    {
        ClientFunction m_Function;

        /// <summary>
        /// Persists across Execute calls and is passed to every call as OpState.
        /// </summary>
        Dictionary<string, Object> m_state = new Dictionary<string, object>();
        internal ClientFunction Function { get { return m_Function; } }

        public override void Abort()
        {
        }

        internal TableOpFunction(IntermediateTable src1
            ,IntermediateTable dst, Functor f1, ClientFunction Func, ValueConstraintLists vcs)
        {
            m_t1 = src1;
            m_result = dst;
            m_Function = Func;
            m_f1 = f1;
            m_fresult = m_result.Functor;
            m_vcs = vcs;
            m_proj = GetPattern(m_result.ColumnCount);
            Map(m_f1, m_fresult, m_proj, 0);
        }

        /// <summary>
        /// Execute this operation.
        /// </summary>
        /// <param name="ec"></param>
        internal override bool Execute(CompiledClientQuery ec)
        {
            // handle a function hitting the row limit.
            if (m_Function.Name == "ds_subquery")
            {
                return DoSubQuery(ec);
            }
            if (m_t1.Timestamp == m_TimeStamp1) return false;
            // Aggregates are given every row from timestamp 0 each time, while other functions see
            // only rows added since the last run.
            bool retVal = DoFunction(ec, m_t1.GetTimestampRangeFrom(m_Function.IsAggregate ? 0 : m_TimeStamp1));
            m_TimeStamp1 = m_t1.Timestamp;
            return retVal;
        }

        private bool DoSubQuery(CompiledClientQuery ec)
        {
            m_CompiledQuery = ec;
            ec.HasChanges = false;
            LimitReached = false;
            ExecutionCount++;
            DateTime startTime = DateTime.Now;


            // A non-null enumerator is left over from a run that hit the limit, so this call
            // resumes it instead of re-reading input.
            if (_resultEnum == null)
            {
                IEnumerable<TableRow> rows = m_t1.GetTimestampRangeFrom(m_TimeStamp1);
                m_TimeStamp1 = m_t1.Timestamp;
                // Copying the rows into a list fixes the input before the sub query, which is
                // given the result table, can add rows to that same table.
                if (m_t1 == m_result || ec.HasCycles)
                {
                    rows = new List<TableRow>(rows);
                }
                _resultEnum = Functions.SubQuery(GetParams(rows)).GetEnumerator();
            }
            m_limitCount = 0;

            while (_resultEnum.MoveNext())
            {
                if (ec.Query.Limit > 0 && ec.CanApplyLimitIncrementally)
                {
                    // With a limit of 10, the tenth result makes the count 10 and stops the loop,
                    // leaving the remaining results for a later call.
                    if ((m_limitCount += 1) >= ec.Query.Limit)
                    {
                        // We got all the rows we need.
                        LimitReached = true;
                        break;
                    }
                }
            }
            if (!LimitReached)
            {
                _resultEnum = null;
            }
            ExecutionTime += DateTime.Now - startTime;
            return ec.HasChanges;
        }

        private FunctionCallParams GetParams(IEnumerable<TableRow> input)
        {
            FunctionCallParams ret = new FunctionCallParams();
            // Callers must set m_CompiledQuery before this; both DoSubQuery and DoFunction do so
            // first.
            ret.CompiledQuery = this.m_CompiledQuery;
            ret.Rows = input;
            ret.Results = m_result;
            ret.Args = m_t1;
            ret.ArgPattern = m_proj;
            ret.Constraints = m_vcs;
            ret.OpState = m_state;
            ret.Trace = new Trace(AddTrace);
            return ret;
        }

        internal bool DoFunction(CompiledClientQuery ec, IEnumerable<TableRow> input)
        {
            m_CompiledQuery = ec;
            ExecutionCount++;
            DateTime startTime = DateTime.Now;
            bool hasChanges = false;
            FunctionCallParams call = GetParams(input);
            if (m_Function.IsDeterministic)
            {
                hasChanges = Functions.CallFnOnRows(call, m_Function);
            }
            else
            {
                hasChanges = m_Function.Call(call);
            }
            LimitReached = false;
            ExecutionTime += DateTime.Now - startTime;
            return hasChanges;
        }

    }
}
