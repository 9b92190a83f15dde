/*
 * Describes one data source of a query as a functor and a graph URI, with a Use flag that starts
 * true; Clone copies the functor and keeps the flag.
 */
namespace Garratia.Rdf
{
    public class DataSourceDescription
    {
        public Functor Functor;
        public RdfUri Context;
        public bool Use;
        public DataSourceDescription(Functor functor, RdfUri context)
        {
            Functor = functor;
            Context = context;
            Use = true;
        }
        public DataSourceDescription Clone()
        {
            return new DataSourceDescription(Functor.Clone(), Context) { Use = Use };
        }
    }

}
