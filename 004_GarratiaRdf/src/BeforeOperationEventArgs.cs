using System;

namespace Garratia.Rdf
{
    public class BeforeOperationEventArgs : EventArgs
    {
        /// <summary>
        /// Gets debugging information about a table operation 
        /// </summary>
        public DebugOperationInfo DebugOperationInfo { get; private set; }

        public BeforeOperationEventArgs(DebugOperationInfo doi)
        {
            this.DebugOperationInfo = doi;
        }
    }
}
