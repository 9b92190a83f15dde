using System;

namespace Garratia.Rdf
{
    public class CuriePrefixException : ArgumentException
    {
        /// <summary>
        /// 	<para>Initializes a new instance of the CuriePrefixException class with a specified
        ///  error message and the parameter name.</para>
        /// </summary>
        /// <param name="message">
        /// A message that describes the error.</param>
        /// <param name="paramName">
        /// The name of the parameter that caused the exception.</param>
        public CuriePrefixException(string message, string paramName)
            : base(message, paramName)
        {
        }
    }
}
