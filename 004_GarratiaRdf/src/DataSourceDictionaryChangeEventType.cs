/*
 * Lists two change kinds, Add and Remove, for data source dictionary events.
 */
namespace Garratia.Rdf
{
	public enum DataSourceDictionaryChangeEventType
	{
		Add, Remove
	}
}
