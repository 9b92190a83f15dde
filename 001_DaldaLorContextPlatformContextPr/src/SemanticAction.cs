using System;
using System.Data.Linq.Mapping;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    /// <summary>
    /// One recorded user action on an item (dbo.SemanticActions): its type, date and item, plus the optional second
    /// item, triple, old and new positions and text value that the action type calls for.
    /// </summary>
    [Table(Name="dbo.SemanticActions")]
    public class SemanticAction
    {
        [Column(DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
        public Guid ActionId { get; set; }

        [Column(DbType="UniqueIdentifier NOT NULL")]
        public Guid ItemId { get; set; }

        [Column(DbType="NChar(128) NOT NULL", CanBeNull=false)]
        public string ActionType { get; set; }

        [Column(DbType="DateTime NOT NULL")]
        public DateTime DateCreated { get; set; }

        [Column(DbType="NVarChar(512)")]
        public string TextValue { get; set; }

        [Column(DbType="UniqueIdentifier")]
        public Nullable<Guid> TripleId { get; set; }

        [Column(DbType="UniqueIdentifier")]
        public Nullable<Guid> Item2Id { get; set; }

        [Column(DbType="UniqueIdentifier")]
        public Nullable<Guid> OldGeometryPositionTripleId { get; set; }

        [Column(DbType="UniqueIdentifier")]
        public Nullable<Guid> NewGeometryPositionTripleId { get; set; }

        [Column(DbType="UniqueIdentifier")]
        public Nullable<Guid> OldGeographyPositionTripleId { get; set; }

        [Column(DbType="UniqueIdentifier")]
        public Nullable<Guid> NewGeographyPositionTripleId { get; set; }
    }
}
