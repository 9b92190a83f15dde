/*
 * Turns each row of the source table into a row of resolved values, handling only rows added since
 * the previous run. Execute gathers new rows and their distinct cell values into batches.
 * ResolveHandles asks the resolver to cache a whole batch, converts every buffered row and adds
 * the complete ones to the result. It then empties the shared row buffer and value set so the next
 * batch starts fresh.
 */
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    /// <summary>
    /// Convert all RdfValueHandle objects into URIs or literals.
    /// </summary>
    internal class TableOpFromHandle : TableOp
    {

        internal TableOpFromHandle(IntermediateTable src1, IntermediateTable dst, Functor f1)
        {
            m_t1 = src1;
            m_result = dst;
            m_f1 = f1;
            m_fresult = m_result.Functor;
            m_proj = GetPattern(m_result.ColumnCount);
            Map(m_f1, m_fresult, m_proj, 0);
        }

        internal override bool Execute(CompiledClientQuery ec)
        {
            m_CompiledQuery = ec;
            ExecutionCount++;
            DateTime startTime = DateTime.Now;
            // An unchanged source timestamp means there are no new rows, so nothing is done and no
            // change is reported.
            if (m_t1.Timestamp == m_TimeStamp1)
                return false;
            bool hasChanges = false;
            Set<RdfValue> values = new Set<RdfValue>();

            IEnumerable<TableRow> rows = m_t1.GetTimestampRangeFrom(m_TimeStamp1);
            m_TimeStamp1 = m_t1.Timestamp;

            // Reduce load on remote handle cache by prefetching handles we'll need.
            int maxBufferSize = 1000;
            List<TableRow> buffer = new List<TableRow>(maxBufferSize);
            foreach (TableRow rawRow in rows)
            {
                for (int i = 0; i < rawRow.Count; i++)
                {
                    values.Add(rawRow[i]);
                }
                buffer.Add(rawRow);
                // The batch limit counts distinct values, not rows: with three distinct values per
                // row, the flush happens on row 334 (1002 values), while rows that repeat known
                // values only grow the buffer.
                if (values.Count >= maxBufferSize)
                {
                    hasChanges |= ResolveHandles(ec, buffer, values);
                }
            }
            // Flushes the last partial batch; ResolveHandles cleared the set after each earlier
            // flush, so a non-zero count means rows are still waiting.
            if (values.Count > 0)
            {
                hasChanges |= ResolveHandles(ec, buffer, values);
            }
            ExecutionTime += DateTime.Now - startTime;
            return hasChanges;
        }

        private bool ResolveHandles(CompiledClientQuery ec, List<TableRow> rows, Set<RdfValue> values)
        {
            bool hasChanges = false;

            ec.Resolver.CacheValues(values);
            foreach (TableRow orig in rows)
            {
                // We need to create a new row because the underlying row might be in
                // the query results if input and result are the same.
                TableRow row = new TableRow(orig.Count);
                bool foundAll = true;
                for (int i = 0; i < orig.Count; i++)
                {
                    // A value the resolver cannot supply drops the whole row and records a
                    // missingHandle message naming that value.
                    if ((row[i] = ec.Resolver.GetValue(orig[i])) == null)
                    {
                        foundAll = false;
                        ec.Messages.Add(new CompiledQueryMessage { Uri = "http://www.garratia.com/rdfserver#missingHandle", Value = orig[i] });
                        break;
                    }
                }
                if (foundAll)
                {
                    hasChanges |= m_result.AddRow(row, orig, null, m_fresult.Metadata);
                }
            }
            values.Clear();
            rows.Clear();
            return hasChanges;
        }

    }
}
