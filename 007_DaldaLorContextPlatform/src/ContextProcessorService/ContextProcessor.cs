/*
 * The storage context the Universe client works through: every call goes to the ContextProcessorService over
 * SOAP (ContextProcessorServiceSoapClient, basicHttpBinding, endpoint "ContextProcessorServiceSoap" from the
 * program's config). On top of the service operations it keeps the last search results and a thumbnail cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    /// <summary>
    /// Most members forward to m_client unchanged. The rest add triple loading, search and
    /// thumbnail state, or combine several service calls, so one method call may cost several round
    /// trips.
    /// </summary>
    public class ContextProcessor : IContextProcessor
    {
        #region Class Variables

        /// <summary>
        /// The SOAP client every operation goes through; a constructor sets it once and it is never
        /// replaced.
        /// </summary>
        private readonly ContextProcessorServiceSoapClient m_client;

        /// <summary>
        /// Thumbnails by entity id. GetThumbnailFromCache fills it, and the two-argument
        /// RememberThumbnail drops an entry after storing a new image. Every access locks the
        /// dictionary itself because loads may run on pool threads.
        /// </summary>
        private readonly Dictionary<Guid, ImageSource> m_thumbnailCache = new Dictionary<Guid, ImageSource>();

        /// <summary>
        /// Search and ClearSearch replace this with a new collection rather than clearing it, so a
        /// caller still holding the previous instance keeps the previous results.
        /// </summary>
        private ObservableCollection<InformationEntity> m_searchResults = new ObservableCollection<InformationEntity>();

        #endregion

        #region Constructors

        /// <summary>
        /// Connects through the endpoint "ContextProcessorServiceSoap" of the program's config
        /// </summary>
        public ContextProcessor() : this(new ContextProcessorServiceSoapClient("ContextProcessorServiceSoap"))
        {
        }

        public ContextProcessor(ContextProcessorServiceSoapClient client)
        {
            this.m_client = client;
        }

        #endregion

        #region Class Properties

        /// <summary>
        /// The rectangle that holds every minimap item
        /// </summary>
        public Rect Extent
        {
            get
            {
                // Rect.Empty is the identity of Union, so with no items the extent stays empty.
                // Items with bounds (0,0,10,10) and (20,5,5,5) give (0,0,25,10).
                Rect extent = Rect.Empty;
                // Each read of Extent fetches every minimap item from the service; a null answer
                // counts as no items.
                foreach (var item in this.GetAllMinimapItems() ?? new ObservableCollection<MinimapItem>())
                {
                    extent.Union(item.Bounds);
                }
                return extent;
            }
        }

        /// <summary>
        /// The results of the last search, until ClearSearch
        /// </summary>
        public ObservableCollection<InformationEntity> SearchResults
        {
            get { return this.m_searchResults; }
        }

        #endregion

        #region Entities

        public int Count() { return m_client.Count(); }

        public bool Forget(InformationEntity entity) { return m_client.Forget(entity); }

        /// <summary>
        /// Removes an entity given by its unique ID
        /// </summary>
        public bool Forget(Guid entityId)
        {
            InformationEntity entity;
            // The entity is looked up first because the service forgets by entity. If it is not
            // found, no forget call is made and the result is false. Get also fetches the triples.
            return this.Get(entityId, out entity) && this.Forget(entity);
        }

        public bool ForgetAll() { return m_client.ForgetAll(); }

        /// <summary>
        /// Two round trips: the service's Get, then the entity's triples. The result is the
        /// service's found flag alone, so a failed triple fetch still returns true, with the
        /// triples as the service sent them.
        /// </summary>
        public bool Get(Guid entityId, out InformationEntity entity) { return this.LoadTriples(m_client.Get(entityId, out entity), entity); }

        /// <summary>
        /// Costs one extra GetTriples call per entity.
        /// </summary>
        public ObservableCollection<InformationEntity> GetAll() { return this.LoadTriples(m_client.GetAll()); }

        public bool GetData(InformationEntity entity, out string uncPath) { return m_client.GetData(entity, out uncPath); }

        /// <summary>
        /// The ref argument goes to the service as out, so the value passed in is not sent; on
        /// return entityId holds what the service gave back.
        /// </summary>
        public bool Publish(InformationEntity entity, DateTime dateCreated, ref Guid entityId) { return m_client.Publish(entity, dateCreated, out entityId); }

        public bool Remember(string filePath, DateTime dateCreated, out InformationEntity entity) { return m_client.Remember(filePath, dateCreated, out entity); }

        public bool Rename(Guid entityId, string displayName) { return m_client.Rename(entityId, displayName); }

        public bool ToggleStarSticker(Guid entityId) { return m_client.ToggleStarSticker(entityId); }

        public bool TreatAs(Guid entityId, string meaning) { return m_client.TreatAs(entityId, meaning); }

        public bool Update(InformationEntity entity) { return m_client.Update(entity); }

        /// <summary>
        /// Fills the triples of an entity the service handed over (its Get, viewport and search operations send none)
        /// </summary>
        private bool LoadTriples(bool found, InformationEntity entity)
        {
            ObservableCollection<StorageTriple> triples;
            // Any failure leaves Triples as the service sent it, and the found flag passes through
            // unchanged.
            if (found && entity != null && this.GetTriples(entity.InformationEntityId, out triples) && triples != null)
            {
                entity.Triples = triples;
            }
            return found;
        }

        private ObservableCollection<InformationEntity> LoadTriples(ObservableCollection<InformationEntity> entities)
        {
            // A null list is walked as empty but returned as null, so callers that need a
            // collection must substitute one, as Search does.
            foreach (var entity in entities ?? new ObservableCollection<InformationEntity>())
            {
                this.LoadTriples(true, entity);
            }
            return entities;
        }

        /// <summary>
        /// Publishes a copy of an entity (its name, kind, thumbnail and triples) as a new entity: a stored file
        /// is stored again as a file of its own, anything else gets a new local URI from the service
        /// </summary>
        public bool Copy(InformationEntity original, out InformationEntity copy)
        {
            string uncPath, localUri = String.Empty;
            // localUri falls back to empty when the entity has no data path or storing the file
            // fails, even when RememberFile set it before failing.
            if (!this.GetData(original, out uncPath) || String.IsNullOrEmpty(uncPath) || !m_client.RememberFile(uncPath, true, out localUri)) localUri = String.Empty;
            // The copy gets a fresh id, the current time and a new triple collection. The
            // collection is new, but it holds the same StorageTriple objects as the original.
            copy = new InformationEntity()
            {
                InformationEntityId = Guid.NewGuid(),
                DisplayName = original.DisplayName,
                GlobalUri = localUri,
                ThumbnailUri = original.ThumbnailUri,
                Classification = original.Classification,
                DateCreated = DateTime.Now,
                Triples = new ObservableCollection<StorageTriple>(original.Triples ?? new ObservableCollection<StorageTriple>())
            };
            Guid entityId = Guid.Empty;
            // Publish reports the id the service stored the copy under, and Get reads the copy
            // back by that id, so the entity returned is the stored one with its triples. If
            // either step fails, the result is null and false.
            if (!this.Publish(copy, copy.DateCreated, ref entityId) || !this.Get(entityId, out copy))
            {
                copy = null;
                return false;
            }
            // Ties the copy to this processor as its storage context, as the viewport queries do
            // for their entities.
            copy.StorageContext = this;
            return true;
        }

        #endregion

        #region Web Pages

        /// <summary>
        /// Remembers a web page entity and, when given, its first position
        /// </summary>
        public bool RememberWebPage(string webPageUrl, DateTime dateCreated, WebPageMetadata meta, StorageRectangle firstPosition, out Guid entityId)
        {
            var result = m_client.RememberWebPage(webPageUrl, dateCreated, meta, out entityId);
            // The position is recorded only when the page was remembered and a position was given.
            // RememberPosition reports nothing, so the result covers the page alone.
            if (result && firstPosition != null)
            {
                this.RememberPosition(entityId, firstPosition, dateCreated);
            }
            return result;
        }

        #endregion

        #region Triples

        public bool ForgetTriple(StorageTriple storageTriple) { return m_client.ForgetTriple(storageTriple); }

        public bool GetTriples(Guid entityId, out ObservableCollection<StorageTriple> triples) { return m_client.GetTriples(entityId, out triples); }

        public bool PublishTriple(Guid entityId, TripleNode predicateNode, TripleNode objectNode, out Guid tripleId) { return m_client.PublishTriple(entityId, predicateNode, objectNode, out tripleId); }

        public bool UpdateTriple(StorageTriple triple) { return m_client.UpdateTriple(triple); }

        public bool GetKeyphrases(Guid entityId, int count, out ObservableCollection<Keyphrase> keyphrases) { return m_client.GetKeyphrases(entityId, count, out keyphrases); }

        #endregion

        #region Actions

        public bool GetActions(Guid entityId, out ObservableCollection<StorageAction> actions) { return m_client.GetActions(entityId, out actions); }

        public bool RecordCreateAction(Guid entityId) { return m_client.RecordCreateAction(entityId); }

        public bool RememberEntityOpenedAction(Guid entityId, out StorageAction action) { return m_client.RememberEntityOpenedAction(entityId, out action); }

        #endregion

        #region Links, Similar, Related, Search

        public bool Link(Guid entity1Id, Guid entity2Id, string description, double score, Guid linkLabelId, out Guid linkId) { return m_client.Link(entity1Id, entity2Id, description, score, linkLabelId, out linkId); }

        public bool LinkedCount(Guid entityId, out double count) { return m_client.LinkedCount(entityId, out count); }

        public bool RememberLinkLabel(string labelDisplayName, out Guid linkLabelId) { return m_client.RememberLinkLabel(labelDisplayName, out linkLabelId); }

        /// <summary>
        /// Triples are loaded for whatever list came back, even when the result is false; a null
        /// list is left null.
        /// </summary>
        public bool Related(Guid entityId, out ObservableCollection<InformationEntity> relatedEntities) { var result = m_client.Related(entityId, out relatedEntities); this.LoadTriples(relatedEntities); return result; }

        /// <summary>
        /// The ids of the entities related to an entity
        /// </summary>
        public List<Guid> GetRelevantEntityIds(Guid entityId)
        {
            ObservableCollection<InformationEntity> relatedEntities;
            // A failure and a missing list both give an empty list rather than null.
            if (!this.Related(entityId, out relatedEntities) || relatedEntities == null) return new List<Guid>();
            return relatedEntities.Select(e => e.InformationEntityId).ToList();
        }

        public bool Similar(InformationEntity entity, int maxResults, out ObservableCollection<SimilarResultSet> results) { return m_client.Similar(entity, maxResults, out results); }

        public bool SimilarCount(Guid entityId, out double count) { return m_client.SimilarCount(entityId, out count); }

        /// <summary>
        /// Searches, and keeps the results as SearchResults
        /// </summary>
        public ObservableCollection<InformationEntity> Search(string textQuery, int maxResults, bool includeDisplayNames)
        {
            // Uses the service's Search2. A null answer is stored as an empty collection, so
            // SearchResults is never null.
            this.m_searchResults = this.LoadTriples(m_client.Search2(textQuery, maxResults, includeDisplayNames)) ?? new ObservableCollection<InformationEntity>();
            return this.m_searchResults;
        }

        /// <summary>
        /// Forgets the results of the last search
        /// </summary>
        public void ClearSearch()
        {
            this.m_searchResults = new ObservableCollection<InformationEntity>();
        }

        #endregion

        #region Positions and Minimap

        public void RememberPosition(Guid entityId, StorageRectangle polygon, DateTime dateCreated) { m_client.RememberPosition(entityId, polygon, dateCreated); }

        public bool GetLatestPosition(Guid entityId, out StorageRectangle position) { return m_client.GetLatestPosition(entityId, out position); }

        /// <summary>
        /// As with Publish, the ref argument is passed on as out, so the caller's value is
        /// overwritten with the service's answer.
        /// </summary>
        public bool GetLatestPositionBeforeDate(Guid entityId, DateTime beforeDate, ref StorageRectangle position) { return m_client.GetLatestPositionBeforeDate(entityId, beforeDate, out position); }

        public bool GetIntersectedEntitiesBeforeDate(StorageRectangle position, DateTime beforeDate, out ArrayOfGuid entitiesIds) { return m_client.GetIntersectedEntitiesBeforeDate(position, beforeDate, out entitiesIds); }

        public ObservableCollection<MinimapItem> GetAllMinimapItems() { return m_client.GetAllMinimapItems(); }

        /// <summary>
        /// The minimap items created before a date whose bounds intersect the extent
        /// </summary>
        public List<MinimapItem> GetAllMinimapItemsBeforeDate(Rect extent, DateTime dateBefore)
        {
            // Every item is fetched from the service and filtered here. Only items created
            // strictly before the date pass. Rect.IntersectsWith counts bounds that merely touch,
            // so an item at (10,0,5,5) meets the extent (0,0,10,10). An empty extent matches
            // nothing.
            return (this.GetAllMinimapItems() ?? new ObservableCollection<MinimapItem>())
                .Where(m => m.DateCreated < dateBefore && extent.IntersectsWith(m.Bounds)).ToList();
        }

        /// <summary>
        /// Gets the entities within the viewport before a date, each with its position as a minimap item
        /// </summary>
        public Dictionary<InformationEntity, MinimapItem> GetEntitiesWithinTemporaryViewportBeforeDate(StorageRectangle viewport, DateTime dateBefore)
        {
            var results = new Dictionary<InformationEntity, MinimapItem>();
            // A null answer from the service is taken as no entities.
            foreach (var entity in m_client.GetEntitiesWithinTemporaryViewportBeforeDate(viewport, dateBefore) ?? new ObservableCollection<InformationEntity>())
            {
                StorageRectangle position = null;
                // Each entity costs a position lookup and a triple fetch. An entity with no
                // position before the date, or missing its A11 or A22 corner, is left out of the
                // result.
                if (!this.GetLatestPositionBeforeDate(entity.InformationEntityId, dateBefore, ref position) || position == null || position.A11 == null || position.A22 == null) continue;
                this.LoadTriples(true, entity);
                entity.StorageContext = this;
                // x1,y1 come from A11 and x2,y2 from A22, which the Rect overload below fills with
                // the top-left and bottom-right corners. DateCreated is the position's date, not
                // the entity's.
                results[entity] = new MinimapItem()
                {
                    EntityId = entity.InformationEntityId,
                    x1 = position.A11.X,
                    y1 = position.A11.Y,
                    x2 = position.A22.X,
                    y2 = position.A22.Y,
                    IdentityId = entity.IdenityId,
                    DateCreated = position.DateCreated,
                    Classification = entity.Classification,
                    ThumbnailUri = entity.ThumbnailUri,
                    LocalUri = entity.LocalUri,
                    Context = this
                };
            }
            return results;
        }

        /// <summary>
        /// Gets the entities within a rectangle of the canvas at a zoom level before a date
        /// </summary>
        public Dictionary<InformationEntity, MinimapItem> GetEntitiesWithinTemporaryViewportBeforeDate(Rect viewport, double zoomLevel, DateTime dateBefore)
        {
            // Corners map as A11 top-left, A12 top-right, A21 bottom-left and A22 bottom-right, so
            // Rect(10,20,100,50) gives A11 (10,20) and A22 (110,70).
            var rectangle = new StorageRectangle()
            {
                A11 = viewport.TopLeft.ToStoragePoint(),
                A12 = viewport.TopRight.ToStoragePoint(),
                A21 = viewport.BottomLeft.ToStoragePoint(),
                A22 = viewport.BottomRight.ToStoragePoint(),
                ZoomLevel = zoomLevel
            };
            return this.GetEntitiesWithinTemporaryViewportBeforeDate(rectangle, dateBefore);
        }

        #endregion

        #region Views

        public void RememberLatestView(StorageRectangle area, string displayName, string thumbnailUri, bool userCreated, double zoomFactor, double offsetX, double offsetY) { m_client.RememberLatestView(area, displayName, thumbnailUri, userCreated, zoomFactor, offsetX, offsetY); }

        public bool UpdateView(Guid workspaceViewId, bool userPinned, DateTime dateUpdated, string newDisplayName) { return m_client.UpdateView(workspaceViewId, userPinned, dateUpdated, newDisplayName); }

        /// <summary>
        /// The incoming view is not sent; the service's answer replaces it.
        /// </summary>
        public bool GetLatestView(ref WorkspaceViewItem view) { return m_client.GetLatestView(out view); }

        public bool GetTopViews(int quantity, out ObservableCollection<WorkspaceViewItem> views) { return m_client.GetTopViews(quantity, out views); }

        public bool GetView(Guid workspaceViewId, out WorkspaceViewItem view) { return m_client.GetView(workspaceViewId, out view); }

        public bool GetViewAfterView(Guid workspaceViewAfterId, out WorkspaceViewItem view) { return m_client.GetViewAfterView(workspaceViewAfterId, out view); }

        public bool GetViewBeforeView(Guid workspaceViewBeforeId, out WorkspaceViewItem view) { return m_client.GetViewBeforeView(workspaceViewBeforeId, out view); }

        /// <summary>
        /// Triples are loaded for the returned entities, as in Related.
        /// </summary>
        public bool GetEntitiesWithinViewportById(Guid workspaceViewId, DateTime dateBefore, out ObservableCollection<InformationEntity> entities) { var result = m_client.GetEntitiesWithinViewportById(workspaceViewId, dateBefore, out entities); this.LoadTriples(entities); return result; }

        #endregion

        #region Thumbnails

        /// <summary>
        /// This overload leaves the thumbnail cache untouched.
        /// </summary>
        public bool RememberThumbnail(Guid entityId, byte[] array, ref string thumbnailUri) { return m_client.RememberThumbnail(entityId, array, out thumbnailUri); }

        /// <summary>
        /// Stores a thumbnail for an entity
        /// </summary>
        public bool RememberThumbnail(Guid entityId, byte[] array)
        {
            string thumbnailUri = string.Empty;
            var result = this.RememberThumbnail(entityId, array, ref thumbnailUri);
            // The cached image is dropped only on success. The next GetThumbnailFromCache then
            // loads the new one, while a failed store keeps the old one.
            if (result)
            {
                lock (m_thumbnailCache) m_thumbnailCache.Remove(entityId);
            }
            return result;
        }

        /// <summary>
        /// The thumbnail of an entity, loaded once from its ThumbnailUri and kept
        /// </summary>
        public bool GetThumbnailFromCache(Guid entityId, out ImageSource thumbnail)
        {
            // The lock covers only the dictionary lookups, not the service call or the image load.
            // Two threads asking for the same missing thumbnail may therefore both load it, and
            // the later write wins.
            lock (m_thumbnailCache)
            {
                if (m_thumbnailCache.TryGetValue(entityId, out thumbnail)) return true;
            }

            InformationEntity entity;
            // Calls the client directly rather than Get, so no triples are fetched. An entity
            // without a thumbnail URI is not cached, so each call asks the service again.
            if (!m_client.Get(entityId, out entity) || entity == null || string.IsNullOrWhiteSpace(entity.ThumbnailUri)) return false;

            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad makes the bitmap read its image into memory when it loads, so it does not
                // keep the source open afterwards.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                // Trailing spaces are trimmed, as CommentHelper does for text values.
                // RelativeOrAbsolute lets a relative path through as well.
                bitmap.UriSource = new Uri(entity.ThumbnailUri.TrimEnd(' '), UriKind.RelativeOrAbsolute);
                bitmap.EndInit();
                // Frozen so the thread that asked (TryGetThumbnail runs on the thread pool) can hand it to the UI.
                bitmap.Freeze();
                thumbnail = bitmap;
            }
            catch (Exception)
            {
                // A failed load is not cached, so a later call tries again.
                return false;
            }

            lock (m_thumbnailCache) m_thumbnailCache[entityId] = thumbnail;
            return true;
        }

        #endregion
    }
}
