/*
 * Exposes the storage and semantic-action operations as SOAP web methods. The constructor builds
 * one storage context per service instance, hands that same context to the action processor, and
 * loads stop words into m_fts. Most writing methods call the storage context first and, when it
 * returns true, record a matching semantic action through the processor. Reads, and some writes,
 * pass straight through with no action. ToggleStarSticker, RememberPosition and Rename read stored
 * state around the write to decide which action to record, or whether to record one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;

using System.Data.SqlTypes;

using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes;
using DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders;


namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    /// <summary>
    /// Provide Semantic Storage Services through SOAP
    /// </summary>
    [WebService(Namespace = "http://contextprocessor.example/services/contextprocessorservice/v1.0")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class ContextProcessorService : System.Web.Services.WebService
    {
        /// <summary>
        /// Shared by every web method and by m_semanticActionProcessor, so storage calls and action
        /// recording go through the same context instance.
        /// </summary>
        private SemanticStorageDataContext m_semanticStorageContext = null;

        /// <summary>
        /// Full-text helper used by Search and Search2 to turn the caller's raw text into a query
        /// string. Its stop-word list is filled by ProcessStopWords.
        /// </summary>
        private BlackBeltCoder.EasyFts m_fts = new BlackBeltCoder.EasyFts();

        /// <summary>
        /// Records semantic actions after successful storage calls. It is built in the constructor
        /// over m_semanticStorageContext.
        /// </summary>
        private SemanticActionProcessor m_semanticActionProcessor = null; 

        /// <summary>
        /// Always construct a new ContextStorageContext.  This forces the query to go
        /// directly to the DB and not the shared cache of data already deserialized as objects.
        /// </summary>
        public ContextProcessorService () : base()
        {
            m_semanticStorageContext = new SemanticStorageDataContext();
            // Must follow the context assignment, because the processor receives
            // m_semanticStorageContext; moved earlier, it would be given null.
            m_semanticActionProcessor = new SemanticActionProcessor(m_semanticStorageContext);

            // m_fts is an instance field, so each new service instance loads its stop words again
            // here.
            this.ProcessStopWords();
        }

        /// <summary>
        /// Fills m_fts.StopWords with common English words. This is the only place the list is
        /// filled, so extending the stop words means adding entries here.
        /// </summary>
        private void ProcessStopWords()
        {
            m_fts.StopWords.Add("a");
            m_fts.StopWords.Add("an");
            m_fts.StopWords.Add("and");
            m_fts.StopWords.Add("are");
            m_fts.StopWords.Add("as");
            m_fts.StopWords.Add("at");
            m_fts.StopWords.Add("be");
            m_fts.StopWords.Add("by");
            m_fts.StopWords.Add("for");
            m_fts.StopWords.Add("from");
            m_fts.StopWords.Add("has");
            m_fts.StopWords.Add("he");
            m_fts.StopWords.Add("in");
            m_fts.StopWords.Add("is");
            m_fts.StopWords.Add("it");
            m_fts.StopWords.Add("its");
            m_fts.StopWords.Add("of");
            m_fts.StopWords.Add("on");
            m_fts.StopWords.Add("that");
            m_fts.StopWords.Add("the");
            m_fts.StopWords.Add("to");
            m_fts.StopWords.Add("was");
            m_fts.StopWords.Add("were");
            m_fts.StopWords.Add("will");
            m_fts.StopWords.Add("with");
        }

        #region Storage Service Methods



        /// <summary>
        /// Changes an entity's meaning, then records a treat-as action only if storage reports
        /// success. The recording call's outcome is not checked, so the return value reflects the
        /// storage update alone.
        /// </summary>
        [WebMethod]
        public bool TreatAs(Guid entityId, string meaning)
        {
            bool success = false;

            var u = m_semanticStorageContext.TreatAs(entityId, meaning);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();
                m_semanticActionProcessor.RecordTreatAs(entityId, meaning, out action);
                success = true;
            }

            return success;
        }


        /// <summary>
        /// Pass-through; errorMessage is whatever the storage context sets, and no action is
        /// recorded.
        /// </summary>
        [WebMethod]
        public bool SaveUncPath(Guid entityId, out string errorMessage)
        {
            return m_semanticStorageContext.SaveUncPath(entityId, out errorMessage);
        }

        /// <summary>
        /// Replaces stored file data and returns the updated local URI from storage. No action is
        /// recorded.
        /// </summary>
        [WebMethod]
        public bool UpdateFile(Guid entityId, Byte[] fileDataArray, String encoding, out string updatedLocalUri)
        {
            return m_semanticStorageContext.UpdateFile(entityId, fileDataArray, encoding, out updatedLocalUri);
        }

        /// <summary>
        /// After toggling, reads the entity's triples back to learn which way the toggle went. If
        /// GetTriples fails, no action is recorded but the method still returns true.
        /// </summary>
        [WebMethod]
        public bool ToggleStarSticker(Guid entityId)
        {
            bool success = false;

            var u = m_semanticStorageContext.ToggleStarSticker(entityId);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();

                List<StorageTriple> allTriples = new List<StorageTriple>();

                if (this.GetTriples(entityId, out allTriples))
                {
                    // Trailing spaces are trimmed before comparing, so padded stored text still
                    // matches. Example: predicate Uri text equal to Constants.Sticker plus two
                    // spaces, with object Constants.Stickers.Star, gives a count of 1.
                    List<StorageTriple> starredRelationships = allTriples.Where(t => t.Predicate.NodeType == TripleNodeType.Uri &&
                                                                            t.Predicate.TextValue.TrimEnd(' ') == Constants.Sticker &&
                                                                            t.Object.NodeType == TripleNodeType.Uri &&
                                                                            t.Object.TextValue.TrimEnd(' ') == Constants.Stickers.Star).ToList();


                    // A star triple present after the toggle means the toggle added it; none means
                    // it was removed.
                    if (starredRelationships.Count > 0)
                    {
                        m_semanticActionProcessor.RecordStarAdded(entityId, out action);
                    }
                    else
                    {
                        m_semanticActionProcessor.RecordStarRemoved(entityId, out action);
                    }

                }

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Pass-through; the actions list comes straight from the storage context.
        /// </summary>
        [WebMethod]
        public bool GetActions(Guid entityId, out List<StorageAction> actions)
        {
            return m_semanticStorageContext.GetActions(entityId, out actions);
        }


        /// <summary>
        /// Returns every entity from storage. No action is recorded for this read.
        /// </summary>
        [WebMethod]
        public List<InformationEntity> GetAll()
        {
            var entities = m_semanticStorageContext.GetAll();

            return entities;
        }

        /// <summary>
        /// Both minimap lists come straight from the storage context, which decides what
        /// "available" means.
        /// </summary>
        [WebMethod]
        public List<MinimapItem> GetAllAvailableMinimapItems()
        {
            return m_semanticStorageContext.GetAllAvailableMinimapItems();
        }

        [WebMethod]
        public List<MinimapItem> GetAllMinimapItems()
        {
            return m_semanticStorageContext.GetAllMinimapItems();
        }

        [WebMethod]
        public bool GetMinimapItem(Guid entityId, out MinimapItem minimapItem)
        {
            return m_semanticStorageContext.GetMinimapItem(entityId, out minimapItem);
        }


        /// <summary>
        /// Records a create action for an entity id without changing stored entity data. The result
        /// is the processor's own return value.
        /// </summary>
        [WebMethod]
        public bool RecordCreateAction(Guid entityId)
        {
            return m_semanticActionProcessor.GenerateCreateActionForEntity(entityId);
        }


        /// <summary>
        /// Remembers a file path as an entity. The out entity is dereferenced for its id only
        /// inside the success branch, after storage has set it.
        /// </summary>
        [WebMethod]
        public bool Remember(String filePath, DateTime dateCreated, out InformationEntity entity)
        {
            bool success = false;

            var u = m_semanticStorageContext.Remember(filePath, dateCreated, out entity);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();

                m_semanticActionProcessor.RecordFileRemembered(entity.InformationEntityId, out action);

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Unlike Remember, stores the file through RememberFile, passes asCopy through, and
        /// records no action.
        /// </summary>
        [WebMethod]
        public bool RememberFile(String filePath, bool asCopy, out String LocalUri)
        {
            bool success = false;

            success = m_semanticStorageContext.RememberFile(filePath, asCopy, out LocalUri);

            return success;
        }


        /// <summary>
        /// Same flow as Remember, but uses the storage overload that also takes thumbnail bytes. It
        /// records the same file-remembered action.
        /// </summary>
        [WebMethod]
        public bool RememberWithThumbnail(String filePath, DateTime dateCreated, Byte[] array, out InformationEntity entity)
        {
            bool success = false;

            var u = m_semanticStorageContext.Remember(filePath, dateCreated, array, out entity);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();

                m_semanticActionProcessor.RecordFileRemembered(entity.InformationEntityId, out action);

                success = true;
            }

            return success;
        }


        /// <summary>
        /// The action recorded depends on the caller's Classification. An exact match with
        /// Constants.Meanings.Topic logs a topic creation; any other value logs a generic publish.
        /// </summary>
        [WebMethod]
        public bool Publish(InformationEntity entity, DateTime dateCreated, out Guid entityId)
        {
            bool success = false;

            var u = m_semanticStorageContext.Publish(entity, dateCreated, out entityId);

            if (u == true)
            {
                if (entity.Classification == Constants.Meanings.Topic)
                {
                    SemanticAction action = new SemanticAction();

                    m_semanticActionProcessor.RecordTopicCreated(entityId, out action);
                }
                else
                {
                    SemanticAction action = new SemanticAction();
                    m_semanticActionProcessor.RecordEntityPublished(entityId, out action);
                }

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Saves the page with its metadata and records it as pinned when storage succeeds.
        /// </summary>
        [WebMethod]
        public bool RememberWebPage(string webPageUrl, DateTime dateCreated, WebPageMetadata meta, out Guid entityId)
        {
            bool success = false;

            bool u = m_semanticStorageContext.SaveWebPage(webPageUrl, meta, dateCreated, out entityId);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();
                m_semanticActionProcessor.RecordWebPagePinned(entityId, out action);

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Updates metadata on an existing web-page entity; no action is recorded.
        /// </summary>
        [WebMethod]
        public bool RememberWebPageDetails(Guid entityId, WebPageMetadata meta)
        {
            return m_semanticStorageContext.SaveWebPageDetails(entityId, meta);
        }

        /// <summary>
        /// Adds a triple. The trimmed predicate text picks the action: a comment predicate logs a
        /// comment, anything else logs an added triple. Both carry the new tripleId.
        /// </summary>
        [WebMethod]
        public bool PublishTriple(Guid entityId, TripleNode predicateNode, TripleNode objectNode, out Guid tripleId)
        {
            bool success = false;

            var u = m_semanticStorageContext.AddTriple(entityId, predicateNode, objectNode, out tripleId);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();

                if (predicateNode.TextValue.TrimEnd(' ') == Constants.Meanings.Comment)
                {
                    m_semanticActionProcessor.RecordEntityCommented(entityId, tripleId, out action);
                }
                else
                {
                    m_semanticActionProcessor.RecordAddedTripleToEntity(entityId, tripleId, out action);
                }


                    // u is true inside this branch, so this sets success to true.
                    success = u;
            }
            return success;
        }

        /// <summary>
        /// Triple updates and removals pass straight to storage and record no action.
        /// </summary>
        [WebMethod]
        public bool UpdateTriple(StorageTriple triple)
        {
            return m_semanticStorageContext.UpdateTriple(triple);
        }

        [WebMethod]
        public bool ForgetTriple(StorageTriple storageTriple)
        {
            return m_semanticStorageContext.ForgetStorageTriple(storageTriple);
        }

        /// <summary>
        /// The classification passed to the action comes from the caller's entity object, not from
        /// a fresh read of storage.
        /// </summary>
        [WebMethod]
        public bool Forget(InformationEntity entity)
        {
            bool success = false;

            var u = m_semanticStorageContext.Forget(entity);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();
                m_semanticActionProcessor.RecordEntityForgotten(entity.InformationEntityId, entity.Classification, out action);

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Pass-through that yields the entity's UNC path through uncPath.
        /// </summary>
        [WebMethod]
        public bool GetData(InformationEntity entity, out string uncPath)
        {
            return m_semanticStorageContext.GetData(entity, out uncPath);
        }

        /// <summary>
        /// Changes no stored entity data; it only records an opened action. On success the
        /// processor's SemanticAction is converted for the caller; on failure the caller gets a
        /// new, empty StorageAction.
        /// </summary>
        [WebMethod]
        public bool RememberEntityOpenedAction(Guid entityId, out StorageAction action)
        {
            bool success = false;

            action = new StorageAction();

            SemanticAction ssaction = new SemanticAction();
            success = m_semanticActionProcessor.RecordEntityOpened(entityId, out ssaction);
            if (success == true)
            {
                action = StorageProcessor.ToStorageAction(ssaction);
            }
            

            return success;
        }

        /// <summary>
        /// Clears the storage system through the context and records no action.
        /// </summary>
        [WebMethod]
        public bool ForgetAll()
        {
            var u = m_semanticStorageContext.ClearStorageSystem();

            return u;
        }

        /// <summary>
        /// linkId is set by storage. The recorded action keeps the two entity ids in the given
        /// order but not the description, score or label.
        /// </summary>
        [WebMethod]
        public bool Link (Guid entity1Id, Guid entity2Id, String description, Double score, out Guid linkId, Guid linkLabelId)
        {
            bool success = false;

            var u = m_semanticStorageContext.Link(entity1Id, entity2Id, description, score, out linkId, linkLabelId);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();

                m_semanticActionProcessor.RecordEntityLinkedWith(entity1Id, entity2Id, out action);

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Creates a link label and returns its id, which Link accepts as linkLabelId.
        /// </summary>
        [WebMethod]
        public bool RememberLinkLabel(String labelDisplayName, out Guid linkLabelId)
        {
            return m_semanticStorageContext.CreateLinkLabel(labelDisplayName, out linkLabelId);
        }

        /// <summary>
        /// The storage query uses the converted ftsQuery, but the recorded action keeps the
        /// caller's original textQuery.
        /// </summary>
        [WebMethod]
        public bool Search(String textQuery, Int32 maxResults, Boolean includeFileNames, out List<InformationEntity> results)
        {
            bool success = false;

            string ftsQuery = m_fts.ToFtsQuery(textQuery);
            var u = m_semanticStorageContext.Search(ftsQuery, maxResults, includeFileNames, out results);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();
                m_semanticActionProcessor.RecordSearchedFor(textQuery, out action); 
                
                success = true;
            }

            return success == true;
        }
        
        /// <summary>
        /// Same flow as Search, but returns the list directly with no success flag. A caller cannot
        /// tell a failed search from an empty result. The third argument fills the same storage
        /// parameter Search passes includeFileNames to.
        /// </summary>
        [WebMethod]
        public List<InformationEntity> Search2(String textQuery, Int32 maxResults, Boolean includeDisplayNames)
        {
            List<InformationEntity> results = new List<InformationEntity>();

            string ftsQuery = m_fts.ToFtsQuery(textQuery);
            var u = m_semanticStorageContext.Search(ftsQuery, maxResults, includeDisplayNames, out results);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();
                m_semanticActionProcessor.RecordSearchedFor(textQuery, out action); 
                
            }

            return results;
        }

        /// <summary>
        /// Finds similar entities and records an explore-similar action for the source entity's id.
        /// </summary>
        [WebMethod]
        public bool Similar(InformationEntity entity, Int32 maxResults, out List<SimilarResultSet> results)
        {
            bool success = false;

            var u = m_semanticStorageContext.Similar(entity, maxResults, out results);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();
                m_semanticActionProcessor.RecordExploreSimilar(entity.InformationEntityId, out action); 
                
                success = true;
            }

            return success;
        }


        /// <summary>
        /// Both counts are returned as Double through the out parameter, straight from storage.
        /// </summary>
        [WebMethod]
        public bool SimilarCount(Guid entityId, out Double count)
        {
            return m_semanticStorageContext.GetSimilarEntitiesCount(entityId, out count);
        }

        [WebMethod]
        public bool LinkedCount(Guid entityId, out Double count)
        {
            return m_semanticStorageContext.GetLinkedEntitiesCount(entityId, out count);
        }

        /// <summary>
        /// Fetches related entities and, on success, records an explore-linked action.
        /// </summary>
        [WebMethod]
        public bool Related(Guid entityId, out List<InformationEntity> relatedEntities)
        {
            bool success = false;

            var u = m_semanticStorageContext.GetRelatedEntities(entityId, out relatedEntities);

            if (u == true)
            {
                SemanticAction action = new SemanticAction();
                m_semanticActionProcessor.RecordExploreLinked(entityId, out action);

                success = true;
            }
            return success;
        }

        /// <summary>
        /// Passes the new thumbnail URI to RefreshEntityMetadata; no action is recorded.
        /// </summary>
        [WebMethod]
        public bool RefreshThumbnail(Guid entityId, string thumbnailUri)
        {
            
            return m_semanticStorageContext.RefreshEntityMetadata(entityId, thumbnailUri);
        }
        

        /// <summary>
        /// Reads the entity's stored position before writing. A move action is recorded only when a
        /// previous position existed. Example: an entity with no position makes the first lookup
        /// return false, so the new position is saved and no action is written.
        /// </summary>
        [WebMethod]
        public void RememberPosition(Guid entityId, StorageRectangle polygon, DateTime dateCreated )
        {
            Boolean recordMoved = false;

            StorageRectangle oldPolygon = new StorageRectangle();
            if (this.GetLatestPosition(entityId, out oldPolygon))
                recordMoved = true;


            // construct a polygon
            String polygonWkt = polygon.ToWKT();

            // STPolyFromText takes SqlChars, so the WKT string is wrapped in SqlString and then
            // SqlChars. The second argument, 0, is the spatial reference id.
            SqlString sqlPolygonWkt = new SqlString(polygonWkt);
            SqlChars sqlPolygonWktChars = new SqlChars(sqlPolygonWkt);

            Microsoft.SqlServer.Types.SqlGeometry sqlPolygon =
                Microsoft.SqlServer.Types.SqlGeometry.STPolyFromText(sqlPolygonWktChars, 0);


            // The return value of the save is not read.
            m_semanticStorageContext.RememberItemPosition(entityId, sqlPolygon, dateCreated);

            StorageRectangle newPolygon = new StorageRectangle();
            // Reads the position back after saving to get the new record's Id, so the action can
            // pair the old and new position ids.
            if (recordMoved && this.GetLatestPosition(entityId, out newPolygon))
            {
                SemanticAction action = new SemanticAction(); 
                m_semanticActionProcessor.RecordEntityMoved(entityId, oldPolygon.Id, newPolygon.Id, out action); 
            }
        }

        /// <summary>
        /// The timestamp comes from the server's local clock, not from the caller. The area is
        /// converted with ToSqlGeometry rather than built from WKT as in RememberPosition.
        /// </summary>
        [WebMethod]
        public void RememberLatestView(StorageRectangle area, string displayName, string thumbnailUri, bool userCreated, double zoomFactor, double offsetX, double offsetY)
        {
            var now = DateTime.Now;

            m_semanticStorageContext.RememberLatestView(displayName, now, area.ToSqlGeometry(), thumbnailUri, userCreated, zoomFactor, offsetX, offsetY);
        }

        /// <summary>
        /// View and entity updates pass straight to storage and record no action.
        /// </summary>
        [WebMethod]
        public bool UpdateView(Guid workspaceViewId, bool userPinned, DateTime dateUpdated, string newDisplayName)
        {
            var u = m_semanticStorageContext.UpdateView(workspaceViewId, userPinned, dateUpdated, newDisplayName);

            return u;
        }

        [WebMethod]
        public bool Update(InformationEntity entity)
        {
            var u = m_semanticStorageContext.Update(entity);

            return u;
        }


        /// <summary>
        /// The initial empty list is replaced by the storage call's out value, and the return value
        /// mirrors the storage result.
        /// </summary>
        [WebMethod]
        public bool GetPositions(Guid entityId, out List<StorageRectangle> points)
        {
            bool success = false;

            points = new List<StorageRectangle>();

            if (m_semanticStorageContext.GetPositions(entityId, out points))
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Both position lookups use GetLatestPosition overloads; the second also takes a cutoff
        /// date.
        /// </summary>
        [WebMethod]
        public bool GetLatestPosition(Guid entityId, out StorageRectangle position)
        {
            return m_semanticStorageContext.GetLatestPosition(entityId, out position);
        }

        [WebMethod]
        public bool GetLatestPositionBeforeDate(Guid entityId, DateTime beforeDate, out StorageRectangle position)
        {
            return m_semanticStorageContext.GetLatestPosition(entityId, beforeDate, out position);
        }

        /// <summary>
        /// View lookups and before/after navigation pass straight to the storage context by view
        /// id.
        /// </summary>
        [WebMethod]
        public bool GetLatestView(out WorkspaceViewItem view)
        {
            return m_semanticStorageContext.GetLatestView(out view);
        }

        [WebMethod]
        public bool GetTopViews(int quantity, out List<WorkspaceViewItem> views)
        {
            return m_semanticStorageContext.GetTopViews(quantity, out views);
        }

        [WebMethod]
        public bool GetView(Guid workspaceViewId, out WorkspaceViewItem view)
        {
            return m_semanticStorageContext.GetView(workspaceViewId, out view);
        }

        [WebMethod]
        public bool GetViewBeforeView(Guid workspaceViewBeforeId, out WorkspaceViewItem view)
        {
            return m_semanticStorageContext.GetViewBeforeView(workspaceViewBeforeId, out view);
        }

        [WebMethod]
        public bool GetViewAfterView(Guid workspaceViewAfterId, out WorkspaceViewItem view)
        {
            return m_semanticStorageContext.GetViewAfterView(workspaceViewAfterId, out view);
        }

        /// <summary>
        /// Maps to GetItemsWithinView, limited by dateBefore.
        /// </summary>
        [WebMethod]
        public bool GetEntitiesWithinViewportById(Guid workspaceViewId, DateTime dateBefore, out List<InformationEntity> entities)
        {
            return m_semanticStorageContext.GetItemsWithinView(workspaceViewId, dateBefore, out entities);
        }

        /// <summary>
        /// entityId may be null. Note that the storage call takes the bytes first and the id
        /// second.
        /// </summary>
        [WebMethod]
        public bool RememberThumbnail(Guid? entityId, Byte[] array, out string thumbnailUri )
        {
 	        return m_semanticStorageContext.RememberThumbnail(array, entityId, out thumbnailUri);
        }

        [WebMethod]
        public bool GetTriples(Guid entityId, out List<StorageTriple> triples)
        {
            return m_semanticStorageContext.GetTriples(entityId, out triples);
        }
        
        /// <summary>
        /// Returns false if the entity cannot be fetched. If the stored name, with trailing spaces
        /// trimmed, already equals displayName, it returns true without writing or recording.
        /// Example: stored "Report  " and new "Report" gives true with no change.
        /// </summary>
        [WebMethod]
        public bool Rename(Guid entityId, String displayName)
        {
            bool success = false;

            // Retrieve the entity
            InformationEntity entity = new InformationEntity();
            if (this.Get(entityId, out entity))
            {
                // Check for name change
                if (entity.DisplayName.TrimEnd(' ') == displayName )
                {
                    success = true;
                }
                else
                {
                    // Track previous display name
                    string previousDisplayName = string.Empty;

                    // Update name of entity
                    var u = m_semanticStorageContext.Rename(entityId, displayName, out previousDisplayName);
                    
                    if (u == true)
                    {
                        SemanticAction action = new SemanticAction();

                        m_semanticActionProcessor.RecordEntityRenamed(entityId, previousDisplayName, out action);
                            
                        success = true;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Pass-through single-entity fetch by id; Rename relies on it.
        /// </summary>
        [WebMethod]
        public bool Get(Guid entityId, out InformationEntity entity)
        {
            return m_semanticStorageContext.Get(entityId, out entity);
        }

        /// <summary>
        /// Returns the count reported by the storage context.
        /// </summary>
        [WebMethod]
        public int Count()
        {
            return m_semanticStorageContext.Count();
        }

        /// <summary>
        /// Builds WKT from the viewport and passes its ZoomLevel along. Results come back through
        /// the out list rather than a return value.
        /// </summary>
        [WebMethod]
        public void GetEntitiesWithinTemporaryViewport(StorageRectangle viewport, out List<InformationEntity> entities)
        {
            String viewportPolygon = viewport.ToWKT();

            entities = m_semanticStorageContext.GetItemsWithinTemporaryView(viewportPolygon, viewport.ZoomLevel );
        }
        
        /// <summary>
        /// Same as the method above, limited to items before dateBefore.
        /// </summary>
        [WebMethod]
        public void GetEntitiesWithinTemporaryViewportBeforeDate(StorageRectangle viewport, DateTime dateBefore, out List<InformationEntity> entities)
        {
            String viewportPolygon = viewport.ToWKT();

            entities = m_semanticStorageContext.GetItemsWithinTemporaryViewportBeforeDate( viewportPolygon, dateBefore, viewport.ZoomLevel );
        }

        /// <summary>
        /// Returns the ids of entities that the storage context finds intersecting the given
        /// rectangle; the second overload adds a date cutoff.
        /// </summary>
        [WebMethod]
        public bool GetIntersectedEntities(StorageRectangle position, out List<Guid> entitiesIds )
        {
            return m_semanticStorageContext.IntersectsWithOtherEntities(position, out entitiesIds);
        }

        [WebMethod]
        public bool GetIntersectedEntitiesBeforeDate(StorageRectangle position, DateTime beforeDate, out List<Guid> entitiesIds)
        {
            return m_semanticStorageContext.IntersectsWithOtherEntities(position, beforeDate, out entitiesIds);
        }
        
        /// <summary>
        /// count is passed to storage to limit how many keyphrases are returned.
        /// </summary>
        [WebMethod]
        public bool GetKeyphrases(Guid entityId, int count, out List<Keyphrase> keyphrases)
        {
            return m_semanticStorageContext.GetKeyphrases(entityId, count, out keyphrases);
        }




        /// <summary>
        /// These two methods map between an entity's integer identity id and its Guid in each
        /// direction.
        /// </summary>
        [WebMethod]
        public bool GetByIdentityId(int identityId, out InformationEntity entity)
        {
            return m_semanticStorageContext.GetByIdentityId(identityId, out entity);
        }


        [WebMethod]
        public bool GetIdentityIdById(Guid entityId, out int identityId)
        {
            return m_semanticStorageContext.GetIdentityIdById(entityId, out identityId);
        }

        #endregion


    }


}
