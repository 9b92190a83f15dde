/*
 * Stored form of one recorded user action. It holds the action type text, creation date and main
 * item, plus optional links to a second item, a triple, old and new geography and geometry
 * position records, and a text value.
 */
using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    public class StorageAction
    {
        public Guid ActionId { get; set; }
        public Guid ItemId { get; set; }
        public DateTime DateCreated { get; set; }
        public String ActionType { get; set; }
        public Nullable<Guid> Item2Id { get; set; }
        public Nullable<Guid> TripleId { get; set; }
        public Nullable<Guid> NewGeographyPositionId { get; set; }
        public Nullable<Guid> OldGeographyPositionId { get; set; }
        public Nullable<Guid> NewGeometryPositionId { get; set; }
        public Nullable<Guid> OldGeometryPositionId { get; set; }
        public String TextValue { get; set; }
    }
}
