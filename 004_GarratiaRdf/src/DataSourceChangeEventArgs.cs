/*
 * Carries the inserted and deleted rows of one data source change; Contains copies a value array
 * into a TableRow of the same length and reports true if either table holds it, checking Deleted
 * first.
 */
using System;

namespace Garratia.Rdf
{
    public class DataSourceChangeEventArgs : EventArgs 
    {
        private readonly Table m_Inserted;
        private readonly Table m_Deleted;
        public DataSourceChangeEventArgs(Table inserted, Table deleted)
        {
            m_Inserted = inserted;
            m_Deleted = deleted;
        }
        public Table Inserted
        {
            get { return m_Inserted; }
        }
        public Table Deleted
        {
            get { return m_Deleted; }
        }
        public bool Contains(RdfValue[] row)
        {
            TableRow key = new TableRow(row.Length);
            int j = 0;
            foreach (RdfValue v in row)
                key[j++] = v;
            return m_Deleted.Contains(key) || m_Inserted.Contains(key);
        }
    }
    
}
