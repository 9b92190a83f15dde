/*
 * Holds the settings readers consult and the error they throw: NTriplesReader puts each statement
 * into Context unless the line names its own graph, and skips a line that raises
 * RdfReaderException only when ContinueAfterError is set.
 */
using System;

namespace Garratia.Rdf
{
    public class RdfReaderOptions
    {
        public RdfUri BaseUri;
        public bool ContinueAfterError = false;
        public RdfUri Context = "http://www.garratia.com/rdfserver#null";
    }

    public class RdfReaderException : Exception
    {
        public RdfReaderException(string message) : base(message) 
        {
            // Line -1 marks an error tied to no input line.
            this.Line = -1;
            this.Offset = 0;
        }

        public RdfReaderException(string message, int line, int offset) 
            : base(string.Format("{0} [Line: {1}, Offset: {2}]", message, line, offset)) 
        {
            this.Line = line;
            this.Offset = offset;
        }

        public int Line
        {
            get;
            private set;
        }

        public int Offset
        {
            get;
            private set;
        }
    }
}
