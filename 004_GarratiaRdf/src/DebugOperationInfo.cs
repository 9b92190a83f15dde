/*
 * Wraps one table operation for debugging. CompiledClientQuery.GetDebugInfo builds one per
 * operation, tagged with its execution layer index, and raises BeforeOperation with it just before
 * that operation runs. Readers get a short kind name, a label naming source and result functors,
 * the trace, the input tables, and the operation's timing and execution count, all read from the
 * wrapped operation.
 */
using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public class DebugOperationInfo
    {
        private TableOp _op;
        /// <summary>
        /// Filled on the first InputTables read and reused afterwards.
        /// </summary>
        private List<IntermediateTable> _inputs;

        /// <summary>
        /// Query execution layer
        /// </summary>
        public int Layer { get; private set; }

        /// <summary>
        /// Flag specifying if a breakpoint is set on this operation
        /// </summary>
        public bool IsBreakPointSet { get; set; }

        /// <summary>
        /// The layer is the operation's index into the execution layers; breakpoints start cleared.
        /// </summary>
        internal DebugOperationInfo(TableOp op, int layer)
        {
            _op = op;
            this.Layer = layer;
            this.IsBreakPointSet = false;
        }

        public string GetOp()
        {
            // Kinds are tested in a fixed order and the first match wins; any other operation type
            // yields "Unknown operation".
            if (_op is TableOpCopy)
                return string.Format("Copy");
            if (_op is TableOpJoin)
                return string.Format("Join");
            if (_op is TableOpFunction)
                return string.Format("Function: {0}", ((TableOpFunction)_op).Function.Name);
            if (_op is TableOpToHandle)
                return string.Format("ToHandle");
            if (_op is TableOpFromHandle)
                return string.Format("FromHandle");
            return "Unknown operation";
        }

        public string GetTrace()
        {
            return _op.Trace;
        }

        public string GetLabel()
        {
            if (_op is TableOpCopy)
                return string.Format("Copy src:{0} dst:{1}", _op.Table1Functor, _op.TableResultFunctor);
            // Join labels take the second-input and result functors from the tables themselves.
            if (_op is TableOpJoin)
                return string.Format("Join src:{0},{1} dst:{2}", _op.Table1Functor, _op.Table2.Functor, _op.TableResult.Functor);
            if (_op is TableOpFunction)
                return string.Format("Function name:{0} src:{1} dst:{2}", ((TableOpFunction)_op).Function.Name, _op.Table1Functor, _op.TableResultFunctor);
            if (_op is TableOpToHandle)
                return string.Format("ToHandle src:{0} dst:{1}", _op.Table1Functor, _op.TableResultFunctor);
            if (_op is TableOpFromHandle)
                return string.Format("FromHandle src:{0} dst:{1}", _op.Table1Functor, _op.TableResultFunctor);
            return "Unknown operation";
        }
        public List<IntermediateTable> InputTables
        {
            get
            {
                // Table1 is always added, even when null, and Table2 only when present, so the
                // list holds one or two entries.
                if (_inputs == null)
                {
                    _inputs = new List<IntermediateTable>();
                    _inputs.Add(_op.Table1);
                    if (_op.Table2 != null)
                        _inputs.Add(_op.Table2);
                }
                return _inputs;
            }
        }

        public Functor Table1Functor { get { return _op.Table1Functor; } }
        public Functor Table2Functor { get { return _op.Table2Functor; } }
        public Functor ResultTableFunctor { get { return _op.TableResultFunctor; } }

        public IntermediateTable ResultTable { get { return _op.TableResult; } }

        /// <summary>
        /// Timing and count reflect the operation's current values at each read.
        /// </summary>
        public TimeSpan ExecutionTime { get { return _op.ExecutionTime; } }

        public int ExecutionCount { get { return _op.ExecutionCount; } }
    }
}
