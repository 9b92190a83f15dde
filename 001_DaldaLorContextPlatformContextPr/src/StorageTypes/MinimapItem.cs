/*
 * Value type for one entity's minimap entry: two x and two y coordinates, its cluster and
 * identity, creation date, classification and URIs. Being a struct, it is copied on assignment.
 */
using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    public struct MinimapItem
    {
        public Guid EntityId { get; set; }
        public double x1 { get; set; }
        public double y1 { get; set; }
        public double x2 { get; set; }
        public double y2 { get; set; }
        public Guid ClusterId { get; set; }
        public int IdentityId { get; set; }
        public DateTime DateCreated { get; set; }
        public String Classification { get; set; }
        public String ThumbnailUri { get; set; }
        public String LocalUri { get; set; }
    }
}
