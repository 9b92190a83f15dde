using System;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe
{
    /// <summary>
    /// A relation from one information entity to another, published as a link between them.
    /// </summary>
    public abstract class Relation
    {
        protected Relation(Guid fromInformationEntityId, Guid toInformationEntityId, DateTime dateCreated)
        {
            this.FromInformationEntityId = fromInformationEntityId;
            this.ToInformationEntityId = toInformationEntityId;
            this.DateCreated = dateCreated;
        }

        public Guid FromInformationEntityId { get; private set; }

        public Guid ToInformationEntityId { get; private set; }

        public DateTime DateCreated { get; private set; }

        /// <summary>
        /// The name of the link the relation is published as.
        /// </summary>
        public abstract string LinkLabel { get; }
    }

    /// <summary>
    /// A thing made from another (e.g. a snapshot of a web page).
    /// </summary>
    public class DerivedFromRelation : Relation
    {
        public DerivedFromRelation(Guid fromInformationEntityId, Guid toInformationEntityId, DateTime dateCreated)
            : base(fromInformationEntityId, toInformationEntityId, dateCreated)
        {
        }

        public override string LinkLabel
        {
            get { return "Derived from"; }
        }
    }

    /// <summary>
    /// The scope of a thing was opened (its context panel maximized, or its image viewed).
    /// </summary>
    public class InformationScopeRelation : Relation
    {
        public InformationScopeRelation(Guid scopeId, Guid informationEntityId, DateTime dateCreated)
            : base(informationEntityId, scopeId, dateCreated)
        {
        }

        public override string LinkLabel
        {
            get { return "Information scope"; }
        }
    }

    /// <summary>
    /// A thing related to another, as the service's Related operation tells.
    /// </summary>
    public class RelatesToRelation : Relation
    {
        public RelatesToRelation(InformationEntity fromInformationEntity, InformationEntity toInformationEntity)
            : base(fromInformationEntity.InformationEntityId, toInformationEntity.InformationEntityId, DateTime.Now)
        {
            this.ToInformationEntity = toInformationEntity;
        }

        public InformationEntity ToInformationEntity { get; private set; }

        public override string LinkLabel
        {
            get { return "Relates to"; }
        }
    }

    /// <summary>
    /// The object an information entity stands for: its file or its web address.
    /// </summary>
    public class InformationObject
    {
        public InformationObject(string filename)
        {
            this.Filename = filename;
        }

        public string Filename { get; private set; }
    }

    /// <summary>
    /// An entity for an image file kept by the FileLocator.
    /// </summary>
    public class ImageLocationEntity : InformationEntity
    {
        public Guid FilenameId { get; set; }
    }
}
