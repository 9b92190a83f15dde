/*
 * Event data: which URI changed and what kind of change it was.
 */
using System;

namespace Garratia.Rdf
{
    public class DataSourceDictionaryChangeEventArgs : EventArgs
    {
        public DataSourceDictionaryChangeEventType EventType;
        public RdfUri Uri;
    }
}
