/*
 * Declares loading and saving a data source's contents through a stream.
 */
using System.IO;

namespace Garratia.Rdf
{
    public interface IPersistDataSource 
    {
        void Load(Stream s);
        void Save(Stream s);
    }
}
