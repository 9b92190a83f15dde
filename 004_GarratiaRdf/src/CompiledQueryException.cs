/*
 * Thrown when compiled query execution is aborted, times out, or exceeds complexity.
 */
using System;

namespace Garratia.Rdf
{
    public class CompiledQueryException : Exception
    {
        public CompiledQueryException()
        {
        }

        public CompiledQueryException(string message)
            : base(message)
        {
        }
    }
}
