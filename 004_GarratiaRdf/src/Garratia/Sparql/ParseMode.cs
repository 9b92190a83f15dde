/*
 * Lists the two parser modes, Compatability and Extended, used by SPARQL parsing.
 */
namespace Garratia.Sparql
{
	public enum ParseMode
	{
		Compatability, Extended
	}
}
