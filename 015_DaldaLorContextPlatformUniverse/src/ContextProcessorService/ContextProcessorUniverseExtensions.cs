using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using DaldaLor.ContextPlatform.ContextProcessorService.FileLocators;
using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.Universe;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    /// <summary>
    /// What the Universe client asks of the ContextProcessor beyond the service's operations, each made of them.
    /// </summary>
    public static class ContextProcessorUniverseExtensions
    {
        private static readonly ConcurrentDictionary<Guid, Visibility> s_visibilities = new ConcurrentDictionary<Guid, Visibility>();

        extension(ContextProcessor contextProcessor)
        {
            /// <summary>
            /// Where the client keeps the files it makes.
            /// </summary>
            public FileLocator FileLocator
            {
                get { return FileLocator.Default; }
            }
        }

        /// <summary>
        /// Publishes an entity as the service takes it: a plain InformationEntity, not a subclass (ImageLocationEntity).
        /// </summary>
        public static bool Publish(this ContextProcessor contextProcessor, InformationEntity entity)
        {
            Guid entityId = entity.InformationEntityId;
            var published = new InformationEntity()
            {
                InformationEntityId = entity.InformationEntityId,
                DisplayName = entity.DisplayName,
                GlobalUri = entity.GlobalUri,
                LocalUri = entity.LocalUri,
                ThumbnailUri = entity.ThumbnailUri,
                Classification = entity.Classification,
                DateCreated = entity.DateCreated == default(DateTime) ? DateTime.Now : entity.DateCreated,
                Triples = entity.Triples
            };
            return contextProcessor.Publish(published, published.DateCreated, ref entityId);
        }

        /// <summary>
        /// Publishes a relation as a link, named by the relation's kind, from one entity to the other.
        /// </summary>
        public static bool Publish(this ContextProcessor contextProcessor, Relation relation)
        {
            Guid linkLabelId;
            Guid linkId;
            return contextProcessor.RememberLinkLabel(relation.LinkLabel, out linkLabelId)
                && contextProcessor.Link(relation.FromInformationEntityId, relation.ToInformationEntityId, relation.LinkLabel, 1.0, linkLabelId, out linkId);
        }

        /// <summary>
        /// An image entity for a snapshot of a web page (a file), scaled to the given width.
        /// </summary>
        public static InformationEntity BuildWebPageSnapshotEntity(this ContextProcessor contextProcessor, Guid workspaceId, string filename, int imageWidth, int imageHeight, int width, DateTime dateCreated, out Guid thumbnailId)
        {
            thumbnailId = Guid.NewGuid();
            var entity = BuildImageEntity(thumbnailId, filename, dateCreated);
            entity.DisplayName = Path.GetFileNameWithoutExtension(filename) + " (" + width + "x" + (imageWidth == 0 ? 0 : imageHeight * width / imageWidth) + ")";
            return entity;
        }

        public static ImageLocationEntity BuildImageLocationEntityFromFilename(this ContextProcessor contextProcessor, string filename, DateTime dateCreated)
        {
            var entity = BuildImageEntity(Guid.NewGuid(), contextProcessor.FileLocator.Find(filename), dateCreated);
            entity.FilenameId = entity.InformationEntityId;
            return entity;
        }

        private static ImageLocationEntity BuildImageEntity(Guid entityId, string filename, DateTime dateCreated)
        {
            var entity = new ImageLocationEntity();
            entity.InformationEntityId = entityId;
            entity.DisplayName = Path.GetFileName(filename);
            entity.DateCreated = dateCreated;
            entity.LocalUri = filename;
            entity.GlobalUri = DaldaLor.ContextPlatform.ContextProcessorService.Rules.RuleProcessor.GenerateLocalUriForInformationEntity("Image", entityId);
            entity.Classification = Constants.Meanings.Image;
            entity.Triples = new ObservableCollection<StorageTriple>();
            entity.Triples.Add(new StorageTriple()
            {
                InternalStorageTripleId = Guid.NewGuid(),
                DateCreated = dateCreated,
                Subject = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = entity.GlobalUri },
                Predicate = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Means },
                Object = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Meanings.Image }
            });
            return entity;
        }

        /// <summary>
        /// Hides or shows an entity and the entities related to it while the client works on them.
        /// </summary>
        public static void SetVisibilityOfEntityAndAssociatedEntities(this ContextProcessor contextProcessor, Guid entityId, Visibility visibility)
        {
            s_visibilities[entityId] = visibility;
            foreach (var relatedId in contextProcessor.GetRelevantEntityIds(entityId))
            {
                s_visibilities[relatedId] = visibility;
            }
        }

        /// <summary>
        /// The visibility an entity was given; an entity not created between the dates is collapsed.
        /// </summary>
        public static Visibility GetInformationEntityVisibility(this ContextProcessor contextProcessor, Guid entityId, DateTime start, DateTime end)
        {
            InformationEntity entity;
            if (contextProcessor.Get(entityId, out entity) && entity != null && (entity.DateCreated < start || entity.DateCreated > end))
            {
                return Visibility.Collapsed;
            }
            Visibility visibility;
            return s_visibilities.TryGetValue(entityId, out visibility) ? visibility : Visibility.Visible;
        }

        /// <summary>
        /// Remembers the regions of a web page (in minimap units) as the page entity's position.
        /// </summary>
        public static void PublishMetadataLight(this ContextProcessor contextProcessor, Guid entityId, List<MinimapItem> regions)
        {
            if (regions.Count == 0)
            {
                return;
            }

            var position = new StorageRectangle();
            double x1 = regions.Min(r => r.x1), y1 = regions.Min(r => r.y1), x2 = regions.Max(r => r.x2), y2 = regions.Max(r => r.y2);
            position.Setup(new System.Windows.Point(x1, y1), new System.Windows.Point(x2, y1), new System.Windows.Point(x1, y2), new System.Windows.Point(x2, y2));
            contextProcessor.RememberPosition(entityId, position, DateTime.Now);
        }

        /// <summary>
        /// Indexes an entity's text: its keyphrases, computed by the service.
        /// </summary>
        public static bool CreateIndex(this ContextProcessor contextProcessor, Guid entityId)
        {
            ObservableCollection<Keyphrase> keyphrases;
            return contextProcessor.GetKeyphrases(entityId, 10, out keyphrases);
        }

        /// <summary>
        /// The ids of the entities related to the entities related to an entity.
        /// </summary>
        public static List<Guid> GetEntityIdsLinkedToRelevantEntity(this ContextProcessor contextProcessor, Guid entityId)
        {
            return contextProcessor.GetRelevantEntityIds(entityId)
                .SelectMany(id => contextProcessor.GetRelevantEntityIds(id))
                .Where(id => id != entityId).Distinct().ToList();
        }
    }
}
