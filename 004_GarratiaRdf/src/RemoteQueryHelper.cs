/*
 * Runs a join of statement patterns against an in-memory graph for each incoming binding row and
 * yields projected value rows. RemoteQuery splits the query's functors into "statement" patterns
 * and a "resultset" variable list, resolves every constant to a graph handle, and chains one
 * FunctorBindings per pattern. The chain acts as nested loops: each link queries the graph with
 * handles bound by itself, by the shared constant map or by earlier links, and holds its current
 * row while later links run. A graph reader is taken at the start and released in the finally
 * block when enumeration ends or the enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garratia.Rdf
{
    public class RemoteQueryHelper
    {
        private IInMemoryGraph _img;

        public RemoteQueryHelper(IInMemoryGraph img)
        {
            _img = img;
        }
        public IEnumerable<TableRow> RemoteQuery(RemoteQueryExpression query, IEnumerable<TableRow> bindings, QueryContext ctx)
        {
            RdfValue[] resultSet = null;
            List<RdfValue> projection = new List<RdfValue>();
            List<Functor> functors = new List<Functor>();

            for (int i = 0; i < query.Projection.Count; i++)
            {
                projection.Add(query.Projection[i]);
            }

            for (int i = 0; i < query.Functors.Count; i++)
            {
                Functor functor = query.Functors[i];
                if (functor.Name == "statement")
                {
                    functors.Add(functor);
                }
                else if (functor.Name == "resultset")
                {
                    // Slot j-1 of resultSet pairs column j-1 of an incoming TableRow with argument
                    // j of the functor. Arguments that are not variables leave null slots, which
                    // are skipped later.
                    resultSet = new RdfValue[functor.Arity - 1];
                    for (int j = 1; j < functor.Arity; j++)
                    {
                        if (functor[j] is RdfVar)
                        {
                            resultSet[j - 1] = functor[j];
                        }
                    }
                }
            }

            int reader = _img.GetReader();
            try
            {
                // bind URIs in functor to values in this instance
                Dictionary<RdfValue, uint> localBindings = new Dictionary<RdfValue, uint>();
                uint handle;
                for (int i = 0; i < functors.Count; ++i)
                {
                    for (int j = 0; j < functors[i].Arity; j++)
                    {
                        if (!(functors[i][j] is RdfVar))
                        {
                            // Constants are resolved once up front; a constant absent from the
                            // graph means no statement can match, so nothing is yielded.
                            if (_img.GetHandle(null, functors[i][j], out handle, reader))
                            {
                                localBindings[functors[i][j]] = handle;
                            }
                            else
                            {
                                // no point, one of the constants isn't in the database
                                yield break;
                            }
                        }
                    }
                }
                // With no incoming rows, a single empty row is used so the patterns still run
                // once.
                if (bindings == null || (bindings.FirstOrDefault() == null))
                {
                    // just run query
                    var temp = new List<TableRow>();
                    temp.Add(new TableRow(0));
                    bindings = temp;
                }
                Dictionary<RdfValue, uint> handleCache = new Dictionary<RdfValue, uint>();
                Dictionary<uint, RdfValue> valueCache = new Dictionary<uint, RdfValue>();
                // At least one "statement" functor is required, since functors[0] anchors the
                // chain. Only the first link receives localBindings; later links reach it through
                // _prev, and because it is the same dictionary, values written per input row below
                // are visible to every link.
                FunctorBindings firstBindings = new FunctorBindings(_img, functors[0], null, localBindings);
                FunctorBindings functorBindings = firstBindings;
                for (int i = 1; i < functors.Count; ++i)
                {
                    functorBindings = new FunctorBindings(_img, functors[i], functorBindings, null);
                }
                foreach (TableRow binding in bindings)
                {
                    bool resultFound = true;
                    for (int i = 0; i < binding.Count; i++)
                    {
                        if (resultSet[i] != null)
                        {
                            // A value from the input row that has no handle in the graph cannot
                            // match, so the whole input row is skipped.
                            if (resultSet[i] == null || !_img.GetHandle(handleCache, binding[i], out handle, reader))
                            {
                                resultFound = false;
                                break;
                            }
                            localBindings[resultSet[i]] = handle;

                        }
                    }
                    if (resultFound)
                    {
                        ctx.RequiredColumns = ColumnSelector.CSPO;
                        // Only full matches across the chain come back here. GetBinding on the
                        // last link walks back through earlier links, so projected variables from
                        // any pattern resolve, and valueCache saves repeated handle-to-value
                        // lookups across rows.
                        foreach (uint[] row in firstBindings.GetRows(ctx))
                        {
                            TableRow result = new TableRow(projection.Count);
                            for (int i = 0; i < result.Count; ++i)
                            {
                                result[i] = _img.GetValue(functorBindings.GetBinding(projection[i]), valueCache, reader);
                            }
                            yield return result;
                        }
                    }
                }
            }
            finally
            {
                _img.ReleaseReader(reader);
            }
        }
        /// <summary>
        /// Represents one statement pattern in the join chain, linked both ways to its neighbours.
        /// </summary>
        private class FunctorBindings
        {
            #region Fields

            private Dictionary<RdfValue, uint> _vars;
            private FunctorBindings _prev;
            private FunctorBindings _next;
            private Functor _functor;
            private IInMemoryGraph _img;
            private uint[] _row;
            /// <summary>
            /// Maps each variable to its column in the rows returned by GetStatements.
            /// </summary>
            private Dictionary<RdfValue, int> _index = new Dictionary<RdfValue, int>();

            #endregion

            #region Constructors

            public FunctorBindings(IInMemoryGraph img, Functor functor, FunctorBindings prev, Dictionary<RdfValue, uint> vars)
            {
                _vars = vars;
                _prev = prev;
                if (_prev != null)
                {
                    _prev._next = this;
                }
                _functor = functor;
                _img = img;
                for (int i = 0; i < _functor.Arity; i++)
                {
                    // The offset aligns the pattern's arguments to the graph's columns from the
                    // right. Example: a three-argument pattern on a four-column graph maps
                    // argument 0 to column 1, while a four-argument pattern on a three-column
                    // graph drops argument 0.
                    if (_functor[i] is RdfVar && i - (_functor.Arity - img.Arity) >= 0)
                    {
                        _index[_functor[i]] = i - (_functor.Arity - img.Arity);
                    }
                }
            }

            #endregion

            #region Methods
            
            public IEnumerable<uint[]> GetRows(QueryContext ctx)
            {
                if (ctx.ValueConstraints != null)
                {
                    ctx.ValueConstraints.ConstraintFunctor = _functor;
                }
                // _row is set while later links enumerate, so their GetBinding calls see this
                // link's values. It is cleared afterwards so a finished link no longer answers.
                foreach (uint[] row in _img.GetStatements(GetContext(), GetSubject(), GetPredicate(), GetObject(), ctx))
                {
                    _row = row;
                    if (_next == null)
                    {
                        yield return row;
                    }
                    else
                    {
                        foreach (uint[] match in _next.GetRows(ctx))
                        {
                            yield return match;
                        }
                    }
                    _row = null;
                }
            }

            /// <summary>
            /// Looks first in this link's current row, then in the constant map, then in earlier
            /// links; a value bound nowhere yields 0.
            /// </summary>
            public uint GetBinding(RdfValue val)
            {
                uint handle = 0;
                if (_row != null)
                {
                    if (_index.ContainsKey(val))
                    {
                        return _row[_index[val]];
                    }
                }
                if (_vars != null)
                {
                    if (_vars.TryGetValue(val, out handle))
                    {
                        return handle;
                    }
                }
                if (_prev != null)
                {
                    return _prev.GetBinding(val);
                }
                return handle;
            }

            /// <summary>
            /// Three-argument patterns have no context position and pass 0.
            /// </summary>
            public uint GetContext()
            {
                if (_functor.Arity == 3)
                {
                    return 0;
                }
                return GetBinding(_functor[0]);
            }
            public uint GetSubject()
            {
                return GetBinding(_functor[_functor.Arity == 3 ? 0 : 1]);
            }

            public uint GetPredicate()
            {
                return GetBinding(_functor[_functor.Arity == 3 ? 1 : 2]);
            }

            public uint GetObject()
            {
                return GetBinding(_functor[_functor.Arity == 3 ? 2 : 3]);
            }

            #endregion
        }
    }
}
