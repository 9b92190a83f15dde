/*
 * Replaces each value in newly added source rows with its handle from the resolver and adds the
 * converted rows to the result. Rows and their distinct values are gathered in batches.
 * ResolveHandles asks the resolver to cache handles for a whole batch and converts each buffered
 * row. It then clears the shared buffer and set, which Execute keeps filling.
 */
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    /// <summary>
    /// Convert all URIs and literals into RdfValueHandles.
    /// </summary>
    internal class TableOpToHandle : TableOp
    {
        internal TableOpToHandle(IntermediateTable src1, IntermediateTable dst, Functor f1)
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
            if (m_t1.Timestamp == m_TimeStamp1)
                return false;
            bool hasChanges = false;
            Set<RdfValue> values = new Set<RdfValue>();
            IEnumerable<TableRow> rows = m_t1.GetTimestampRangeFrom(m_TimeStamp1);
            m_TimeStamp1 = m_t1.Timestamp;

            // Reduce load on remote handle cache by prefetching handles we'll need.
            int maxBufferSize = 1000;
            List<TableRow> buffer = new List<TableRow>(maxBufferSize);
            foreach (TableRow orig in rows)
            {
                buffer.Add(orig);
                for (int i = 0; i < orig.Count; i++)
                {
                    values.Add(orig[i]);
                }
                // The limit is on distinct values: with two distinct values per row a batch closes
                // on row 500, while rows of repeated values only lengthen the buffer.
                if (values.Count >= maxBufferSize)
                {
                    hasChanges |= ResolveHandles(ec, buffer, values);
                }
            }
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

            ec.Resolver.CacheHandles(values);
            foreach (TableRow orig in rows)
            {     
                // We need to create a new row because the underlying row might be in
                // the query results if input and result are the same.
                TableRow row = new TableRow(orig.Count);
                for (int i = 0; i < orig.Count; i++)
                {
                    // Each cell is converted with no per-value check, so every buffered row
                    // reaches AddRow.
                    row[i] = ec.Resolver.GetHandle(orig[i]);
                }
                hasChanges |= m_result.AddRow(row, orig, null, m_fresult.Metadata);
            }
            // Clearing the caller's own list and set is what resets the batch in Execute.
            rows.Clear();
            values.Clear();
            return hasChanges;
        }
    }
}
