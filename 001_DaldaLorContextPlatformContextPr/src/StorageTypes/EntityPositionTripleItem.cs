/*
 * Ties one entity identifier to a position held as text, under its own position record identifier.
 */
using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    public class EntityPositionTripleItem
    {
        public Guid EntityPositionId { get; set; }
        public Guid EntityId { get; set; }
        public String EntityPosition { get; set; }
    }
}
