/*
 * A PREFIX declaration: the prefix without its colon and the namespace URI it stands for.
 */
namespace Garratia.Sparql
{
	public class NamespacePrefix
	{
		public string Prefix;
		public string Namespace;
	}
}
