/*
 * Reads N-Quads: N-Triples lines with an optional fourth term, the graph the statement belongs to.
 * A line without it goes into the graph the options name.
 */
namespace Garratia.Rdf
{
	public class QuadReader : NTriplesReader
	{
		public QuadReader(DataSource datasource) : base(datasource) { }

		public QuadReader(DataSource datasource, RdfReaderOptions options) : base(datasource, options) { }

		protected override bool AllowContext
		{
			get { return true; }
		}
	}
}
