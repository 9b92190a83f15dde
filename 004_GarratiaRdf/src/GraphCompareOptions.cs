namespace Garratia.Rdf
{
	/// <summary>
	/// Options of a graph comparison. None compares strictly: blank nodes are not matched up.
	/// </summary>
	public enum GraphCompareOptions
	{
		None = 0
	}
}
