/*
 * Multi-graph statement store over a four-column table with no fixed context. The Table
 * constructor and the explicit conversion from Table accept three or four columns, throw
 * otherwise, and set up four; the serializer constructor leaves set-up to the base class.
 */
using System;

namespace Garratia.Rdf
{
    public class MultiGraphDataSource : GraphDataSource
    {
        public MultiGraphDataSource()
        {
            m_context = null;
            Init(new Table(4), 4);
        }
        public static explicit operator MultiGraphDataSource(Table table)
        {
            return new MultiGraphDataSource(table);
        }
        public MultiGraphDataSource(Table table)
        {
            if (table.ColumnCount != 4 && table.ColumnCount != 3)
                throw new ArgumentException("Table must have 3 or 4 columns", "table");

            m_context = null;
            InitFromTable(table, 4);
        }        
        public MultiGraphDataSource(RdfSerializer serializer)
            : base(serializer)
        {
        }
    }
}
