/*
 * Carries the kind of change a cache reports through CacheChanged.
 */
namespace Garratia.Rdf
{
    public class CacheChangeEventArgs : System.EventArgs {
        public EventType EventType;
    }
}
