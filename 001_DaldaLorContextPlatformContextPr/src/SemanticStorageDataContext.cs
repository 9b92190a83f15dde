/*
 * Stores files, web pages and notes as items and answers queries about them by coordinating two
 * stores. A file store keeps file contents under local URIs and maps them to UNC paths, and a
 * triple store's LINQ to SQL context holds Item rows, triples, links, positions, views and
 * actions. Saving a file stores the content first, then writes triples about its local URI, and
 * only then inserts the Item row and reads it back as an InformationEntity through
 * StorageProcessor. Most reads find Item rows by ItemId or LocalUri and keep only those whose
 * stored file still maps to a UNC path. Canvas positions and views are exchanged as WKT polygons,
 * which are parsed with SqlGeometry into StorageRectangle corners. Results come back through out
 * parameters with a success flag, and many database errors are caught and turned into false.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Web;
using System.IO;
using System.Data.SqlTypes;
using System.Globalization;
using DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders;
using DaldaLor.ContextPlatform.ContextProcessorService.Rules;
using DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes;
using DaldaLor.ContextPlatform.Ontology;
using System.Data.Linq;
using Microsoft.SqlServer.Types;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    /// <summary>
    /// Holds one file store, one triple store, one storage model and one rule processor, all
    /// created in the constructor and reused by every method of the instance.
    /// </summary>
    internal class SemanticStorageDataContext
    {
        /// <summary>
        /// File store: stores and removes file contents, maps local URIs to UNC paths and back, and
        /// runs full-text searches on contents and file names.
        /// </summary>
        private SemanticFSDataContext m_fsDataContext;
        /// <summary>
        /// Triple store: adds, reads, updates and deletes triples, and exposes the LINQ to SQL
        /// context that every table query and stored-procedure call in this class goes through.
        /// </summary>
        private SemanticTSDataContext m_tsDataContext;
        /// <summary>
        /// Used only by Publish, to make a local URI for an entity that arrives with an empty
        /// GlobalUri.
        /// </summary>
        private ContextStorageModel m_contextStorageModel;
        /// <summary>
        /// Used only by the full Remember overload, to turn a file extension into meaning triples
        /// when the caller gives no meaning triple.
        /// </summary>
        private RuleProcessor m_ruleProcessor;
        private const int ThumbnailWidth = 256;

        /// <summary>
        /// Needs a live ASP.NET request: HttpContext.Current is null outside one, so building this
        /// class from a background thread or a plain test throws before any store is used.
        /// </summary>
        internal SemanticStorageDataContext()
        {
            m_fsDataContext = new SemanticFSDataContext();
            m_tsDataContext = new SemanticTSDataContext();
            m_contextStorageModel = new ContextStorageModel();
            var executionFolder = HttpContext.Current.Server.MapPath("bin");
            // The ruleset is expected as schema.n-triple inside the web application's bin folder;
            // the path is built here and handed to the RuleProcessor.
            var predicatesRulesetPath = Path.Combine(executionFolder, "schema.n-triple");
            m_ruleProcessor = new RuleProcessor(true, predicatesRulesetPath);
        }

        /// <summary>
        /// Stores a file with its name taken from the file name and its meaning taken from the
        /// extension rules; no thumbnail is saved and nothing from the caller overrides the
        /// defaults.
        /// </summary>
        internal bool Remember(string filePath, DateTime dateCreated, out InformationEntity informationEntity)
        {
            return Remember(filePath, false, dateCreated, String.Empty, new StorageTriple(),false,null,out informationEntity);
        }
        
        /// <summary>
        /// Same as the overload above, but also writes the given bytes as the item's thumbnail and
        /// records the thumbnail path on the Item.
        /// </summary>
        internal bool Remember(string filePath, DateTime dateCreated, byte[] array, out InformationEntity informationEntity)
        {
            return Remember(filePath, false, dateCreated, String.Empty, new StorageTriple(), true, array, out informationEntity);
        }

        /// <summary>
        /// Stores only the file content through the file store; no triples and no Item row are
        /// written, so the file is not returned by GetAll, Get or any search that maps back to Item
        /// rows.
        /// </summary>
        internal bool RememberFile(string filePath, bool asCopy, out string localUri)
        {
            var result = false;
            localUri = String.Empty;
            if (m_fsDataContext.TryRememberLocalFile(filePath, asCopy, out localUri)) result = true;
            return result;
        }

        /// <summary>
        /// Stores the file, writes triples about its local URI, inserts an Item and returns it as
        /// an entity. Each step needs the one before: if storing the file, the kind-of triple or
        /// the display-name triple fails, the method returns false and nothing after that step is
        /// written, while whatever was already stored stays. With
        /// useExistingDisplayNameAndMeaningTriple set, the caller's displayName and meaningTriple
        /// are used; otherwise the name comes from the file name and the meanings from the rule
        /// processor. dateCreated goes only to the Item; triples are stamped with DateTime.Now.
        /// </summary>
        internal bool Remember(string filePath, bool useExistingDisplayNameAndMeaningTriple, DateTime dateCreated, string displayName, StorageTriple meaningTriple, bool useExistingThumbnail, byte[] thumbnailArray, out InformationEntity entity)
        {
            FileThumbnailAnalysisProvider fileThumbnailAnalysisProvider = new FileThumbnailAnalysisProvider();
            var success = false;
            var tripleList = new List<StorageTriple>();
            // The fresh id becomes the Item's ItemId and, when a thumbnail is saved, the id the
            // thumbnail file is written for.
            entity = new InformationEntity();
            entity.InformationEntityId = Guid.NewGuid();
            var localUri = string.Empty;

            if (!useExistingDisplayNameAndMeaningTriple) displayName = string.Empty;
            
            if (useExistingDisplayNameAndMeaningTriple)
            {
            }
            else
            {
                // Only the last extension is removed: C:\docs\plan.final.pdf gives the display
                // name plan.final.
                displayName = Path.GetFileNameWithoutExtension(filePath);
            }

            // The extension keeps its leading dot, such as .pdf, and is empty for a name without
            // one; it is what the rule processor classifies on.
            var fileExtension = Path.GetExtension(filePath);

            // The content must be stored first because every triple below uses the returned local
            // URI as its subject.
            if (m_fsDataContext.TryRememberLocalFile(filePath, out localUri))
            {

                // The kind-of triple uses Variable nodes for predicate and object, while the
                // subject is the stored file's URI.
                var tripleKindOf = new StorageTriple();
                tripleKindOf.DateCreated = DateTime.Now;
                tripleKindOf.InternalStorageTripleId = Guid.NewGuid();
                tripleKindOf.Subject.NodeType = TripleNodeType.Uri;
                tripleKindOf.Subject.TextValue = localUri;
                tripleKindOf.Predicate.NodeType = TripleNodeType.Variable;
                tripleKindOf.Predicate.TextValue = Constants.KindOf;
                tripleKindOf.Object.NodeType = TripleNodeType.Variable;
                tripleKindOf.Object.TextValue = Constants.File;
                var tripleIdKindOf = Guid.Empty;
                
                // The id returned by the store is not kept; the triple is identified by the
                // InternalStorageTripleId set above.
                if (m_tsDataContext.TryAddStorageTriple(tripleKindOf, out tripleIdKindOf))
                {
                    tripleList.Add(tripleKindOf);

                    // Remember the displayName
                    var tripleDisplayName = new StorageTriple();
                    tripleDisplayName.DateCreated = DateTime.Now;
                    tripleDisplayName.InternalStorageTripleId = Guid.NewGuid();
                    tripleDisplayName.Subject.NodeType = TripleNodeType.Uri;
                    tripleDisplayName.Subject.TextValue = localUri;
                    tripleDisplayName.Predicate.NodeType = TripleNodeType.Variable;
                    // The predicate is the literal text Display Name rather than a Constants
                    // value, so any lookup of this triple must use exactly this text.
                    tripleDisplayName.Predicate.TextValue = "Display Name";
                    tripleDisplayName.Object.NodeType = TripleNodeType.Variable;
                    tripleDisplayName.Object.TextValue = displayName;
                    var tripleIdDisplayName = Guid.Empty;

                    if (m_tsDataContext.TryAddStorageTriple(tripleDisplayName, out tripleIdDisplayName))
                    {
                        tripleList.Add(tripleDisplayName);

                        // Get the mapping triples
                        var mappingTriples = new List<TextTriple>();
                        // Caller-supplied meaning: the triple's subject is replaced with the new
                        // local URI, and unlike the two triples above a failed insert here does
                        // not stop the method.
                        if (useExistingDisplayNameAndMeaningTriple)
                        {
                            var tripleId = Guid.Empty;
                            meaningTriple.InternalStorageTripleId = Guid.NewGuid();
                            meaningTriple.DateCreated = DateTime.Now;
                            meaningTriple.Subject = new TripleNode() { NodeType = TripleNodeType.Uri, TextValue = localUri };
                            
                            if (m_tsDataContext.TryAddStorageTriple(meaningTriple, out tripleId))
                            {
                                tripleList.Add(meaningTriple);
                            }
                        }
                        else 
                        {
                            // Each rule result becomes a triple with URI nodes for predicate and
                            // object on the stored file; results that fail to insert are skipped
                            // and the loop goes on with the next.
                            mappingTriples = m_ruleProcessor.FileClassifier(fileExtension, localUri);

                            foreach (TextTriple tt in mappingTriples)
                            {
                                var tripleId = Guid.Empty;
                                var storageTriple = new StorageTriple() { InternalStorageTripleId = Guid.NewGuid(), DateCreated = DateTime.Now, Subject = new TripleNode() { NodeType = TripleNodeType.Uri, TextValue = localUri }, Object = new TripleNode() { NodeType = TripleNodeType.Uri, TextValue = tt.Object }, Predicate = new TripleNode() { NodeType = TripleNodeType.Uri, TextValue = tt.Predicate } };

                                if (m_tsDataContext.TryAddStorageTriple(storageTriple, out tripleId))
                                {
                                    tripleList.Add(storageTriple);
                                }
                            }
                        }

                        entity.GlobalUri = localUri;
                        entity.DisplayName = displayName;

                        // Classification is the meaning triple's object, otherwise the object of
                        // the first rule result whether or not its triple was stored, otherwise
                        // Constants.Meanings.File when the rules returned nothing.
                        if (useExistingDisplayNameAndMeaningTriple)
                        {
                            entity.Classification = meaningTriple.Object.TextValue;
                        }
                        else
                        {
                            if (mappingTriples.Count > 0)
                            {
                                entity.Classification = mappingTriples.First().Object;
                            }
                            else entity.Classification = Constants.Meanings.File;
                        }
                        
                        var item = new Item();
                        item.ItemId = entity.InformationEntityId;
                        item.LocalUri = localUri;
                        item.DisplayName = displayName;
                        item.Classification = entity.Classification;
                        // The Item carries the caller's date, while the triples above carry the
                        // current time.
                        item.DateCreated = dateCreated;

                        // A failed thumbnail write leaves ThumbnailUri unset but does not stop the
                        // Item insert.
                        if (useExistingThumbnail)
                        {
                            var path = string.Empty;
                            if (RememberThumbnail(thumbnailArray, entity.InformationEntityId, out path))
                                item.ThumbnailUri = path;
                        }
                        // Any exception from the insert or the read-back gives false; the stored
                        // file and triples written above are not removed.
                        try
                        {
                            m_tsDataContext.DataContext.Items.InsertOnSubmit(item);
                            m_tsDataContext.DataContext.SubmitChanges();

                            // The row is read back so the returned entity is built from stored
                            // values, including columns the database fills in.
                            var itemQuery = from i in m_tsDataContext.DataContext.Items where i.ItemId == item.ItemId select i;
                            var itemList = itemQuery.ToList();

                            if (itemList.Count == 1)
                            {
                                var itemFound = itemList.First();

                                var filePathOfStoredFile = string.Empty;
                                // If the stored file no longer maps to a UNC path, success is
                                // still true and the caller gets the entity assembled above, with
                                // GlobalUri, DisplayName and Classification but nothing
                                // StorageProcessor would add.
                                if (GetData(itemFound, out filePathOfStoredFile)) entity = StorageProcessor.ToInformationEntity(itemFound, filePathOfStoredFile,false);
                                success = true;
                            }
                        }
                        catch 
                        {
                            success = false;
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Inserts one triple and reads it back by the id the store reports, so on success the out
        /// value holds stored state rather than the in-memory copy. If the read fails, the out
        /// value is whatever the lookup left in it and the result is false.
        /// </summary>
        internal bool Remember(TripleNode subjectNode, TripleNode predicateNode, TripleNode objectNode, out StorageTriple storageTriple)
        {
            var result = false;
            storageTriple = new StorageTriple();
            storageTriple.InternalStorageTripleId = Guid.NewGuid();
            storageTriple.Subject = subjectNode;
            storageTriple.Predicate = predicateNode;
            storageTriple.Object = objectNode;
            storageTriple.DateCreated = DateTime.Now;
            
            var tripleId = Guid.Empty;
            if (m_tsDataContext.TryAddStorageTriple(storageTriple, out tripleId))
            {
                if (m_tsDataContext.TryGetStorageTripleById(tripleId, out storageTriple))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes only the stored content; the Item row and its triples remain, and Get will then
        /// report the item as not found.
        /// </summary>
        internal bool ForgetFile(string localUri)
        {
            var success=false;
            if (m_fsDataContext.TryForgetStoredFile(localUri))
            {
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Adds a triple whose subject is the item's LocalUri, so the triple belongs to the item
        /// only through that URI. With no Item for the id, the result is false and tripleId stays
        /// Guid.Empty.
        /// </summary>
        internal bool AddTriple(Guid entityId, TripleNode predicateNode, TripleNode objectNode, out Guid tripleId)
        {
            var success = false;
            tripleId = Guid.Empty;
            var itemQuery = from i in m_tsDataContext.DataContext.Items where i.ItemId == entityId select i;
            var itemList = itemQuery.ToList();
            
            if (itemList.Count > 0)
            {
                var itemFound = itemList.First();
                var subjectNode = new TripleNode(itemFound.LocalUri, TripleNodeType.Uri);
                var storageTriple = new StorageTriple();
                if (Remember(subjectNode, predicateNode, objectNode, out storageTriple))
                {
                    // The id comes from the triple as read back inside Remember.
                    tripleId = storageTriple.InternalStorageTripleId;
                    success = true;
                }
            }
            return success;
        }

        internal bool ForgetStorageTriple(StorageTriple storageTriple)
        {
            var success = false;
            if (m_tsDataContext.TryDeleteStorageTriple(storageTriple))
            {
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Loads every Item row and keeps only those whose content maps to a UNC path, so the list
        /// can be shorter than Count().
        /// </summary>
        internal List<InformationEntity> GetAll()
        {
            var result = new List<InformationEntity>();
            var entityList = m_tsDataContext.DataContext.Items.ToList();
            foreach (var entity in entityList)
            {
                var filePathOfStoredFile = string.Empty;
                if (GetData(entity, out filePathOfStoredFile)) result.Add(StorageProcessor.ToInformationEntity(entity, filePathOfStoredFile,false));
            }
            return result;
        }

        /// <summary>
        /// Inserts the Item first and then adds each triple through AddTriple, which finds the Item
        /// again by id. True only when every triple was added; an empty Triples list gives true,
        /// and the Item stays even when some triples fail.
        /// </summary>
        internal bool Publish(InformationEntity entity, DateTime dateCreated, out Guid entityId)
        {
            var result = false;
            var totalTriplesCount = entity.Triples.Count;
            var totalTriplesPublished = 0;
            entityId = Guid.Empty;

            var itemToInsert = new Item();
            itemToInsert.DisplayName = entity.DisplayName;
            itemToInsert.ItemId = entity.InformationEntityId;
            itemToInsert.Classification = entity.Classification;
            // Only an exactly empty GlobalUri makes a new local URI, built from the new item's id; a
            // null GlobalUri is stored as null.
            if (entity.GlobalUri == String.Empty) itemToInsert.LocalUri = m_contextStorageModel.GenerateLocalUriForInformationEntity(entity.DisplayName, itemToInsert.ItemId); else itemToInsert.LocalUri = entity.GlobalUri;
            itemToInsert.DateCreated = dateCreated;

            m_tsDataContext.DataContext.Items.InsertOnSubmit(itemToInsert);
            // Not guarded: an insert error such as an existing ItemId throws out of this method
            // before any triple is added.
            m_tsDataContext.DataContext.SubmitChanges();
            entityId = itemToInsert.ItemId;

            foreach (var triple in entity.Triples)
            {
                var tripleId = Guid.Empty;
                if (AddTriple(entityId, triple.Predicate, triple.Object, out tripleId))
                {
                    totalTriplesPublished++;
                }
            }

            // Example: 3 triples with 2 added gives false, though the Item and both added triples
            // remain.
            if (totalTriplesCount == totalTriplesPublished) result = true;

            return result;
        }

        /// <summary>
        /// Removes the entity's triples, its thumbnail file, its stored content and finally its
        /// Item row. Only the last step decides the result; failures in the earlier steps are
        /// ignored. Nothing happens and false is returned when no Item has the entity's id.
        /// </summary>
        internal bool Forget(InformationEntity entity)
        {
            var success = false;
            var entityQuery = from i in m_tsDataContext.DataContext.Items where i.ItemId == entity.InformationEntityId select i;
            var entityList = entityQuery.ToList();
            
            if (entityList.Count > 0)
            {
                var itemFound = entityList.First();
                var triples = StorageProcessor.LoadStorageTriples(entity,itemFound);
                
                foreach (var triple in triples)
                {
                    // Each delete result is ignored, so a triple that cannot be removed does not
                    // stop the Item from being removed.
                    m_tsDataContext.TryDeleteStorageTriple(triple);
                }

                // File.Exists returns false for a null or empty path, so an item without a
                // thumbnail skips this block.
                var pathToThumbnail = itemFound.ThumbnailUri;

                if (File.Exists(pathToThumbnail))
                {
                    // Any error while opening or deleting is caught, so the thumbnail
                    // can stay on disk while the item itself is removed.
                    try
                    {
                        using (FileStream fileStream = new FileStream(pathToThumbnail, FileMode.Open))
                        {
                            try
                            {
                                fileStream.Unlock(0, fileStream.Length);
                            }
                            catch (IOException)
                            {
                            }
                        }
                        File.Delete(pathToThumbnail);
                    }
                    catch
                    {
                    }
                }

                var filePathOfStoredFile = string.Empty;

                // The content is removed only when the local URI still maps to a UNC path; the
                // converted path itself is not used.
                if (m_fsDataContext.TryConvertLocalUriToUncPath(itemFound.LocalUri,out filePathOfStoredFile))
                {
                    m_fsDataContext.TryForgetStoredFile(itemFound.LocalUri);
                }

                var fileTriples = m_tsDataContext.DataContext.GetItemGeometricalPosition(itemFound.ItemId);

                // DeleteOnSubmit only marks the row; the delete happens in SubmitChanges, and an
                // exception there leaves success false.
                m_tsDataContext.DataContext.Items.DeleteOnSubmit(itemFound);
                try
                {
                    m_tsDataContext.DataContext.SubmitChanges();
                    success = true;
                }
                catch
                {
                }
            }
            return success;
        }

        private bool RememberEntityForgottenAction(Guid itemId, out SemanticAction entityForgottenAction)
        {
            var result = false;
            entityForgottenAction = new SemanticAction();
            InformationEntity entity;
            if (Get(itemId, out entity))
            {
                entityForgottenAction.ActionType = Constants.Actions.Forget;
                entityForgottenAction.DateCreated = DateTime.Now;
                entityForgottenAction.ItemId = itemId;
                entityForgottenAction.TextValue = entity.Classification.TrimEnd(' ');
                Guid actionId;
                if (RememberAction(entityForgottenAction, out actionId))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Forgets every entity one by one, then clears positions, geography positions and views
        /// through stored procedures, then calls ForgetAll. True only when no resolvable item is
        /// left and the three clearing calls all succeeded; the outcome of ForgetAll is not part of
        /// the result. GetAll lists only items whose content resolves, so items whose content is
        /// already gone are neither forgotten in the loop nor counted as left.
        /// </summary>
        internal bool ClearStorageSystem()
        {
            var success = false;
            var entitiesRemoved = false;
            var geometryTripleRemoved = false;
            
            var entityList = GetAll();

            foreach (var entity in entityList)
            {
                Forget(entity);
            }

            // Re-reading confirms the loop actually removed the items, since Forget reports
            // failures only through its ignored return value.
            var entiesLeft = GetAll();
            if (entiesLeft.Count == 0)
            {
                success = true;
            }

            try
            {
                m_tsDataContext.DataContext.ForgetAllGeometryPositionTriples(null);
                m_tsDataContext.DataContext.ForgetAllGeographyPositionTriples(null);
                m_tsDataContext.DataContext.ForgetAllWorkspaceViews();
                entitiesRemoved = true;
            }
            catch
            {
            }
                
            try
            {
                // Runs after the item-by-item pass; its errors are caught and ignored.
                m_tsDataContext.DataContext.ForgetAll();
            }
            catch
            {
            }

            // Both the empty check and the clearing calls must have succeeded for true.
            if (success && entitiesRemoved) geometryTripleRemoved = true;

            return geometryTripleRemoved;
        }

        /// <summary>
        /// Links two entities with a triple between their GlobalUris, unlike Link, which writes a
        /// row to the Links table.
        /// </summary>
        internal bool LinkOld(InformationEntity entity1,InformationEntity entity2, TripleNode predicateNode, out Guid tripleId)
        {
            var success = false;
            tripleId = Guid.Empty;
            var subjectNode = new TripleNode(entity1.GlobalUri,TripleNodeType.Uri);
            var objectNode = new TripleNode(entity2.GlobalUri,TripleNodeType.Uri);
           
            var storageTriple = new StorageTriple();
            if (Remember(subjectNode, predicateNode, objectNode, out storageTriple))
            {
                tripleId = storageTriple.InternalStorageTripleId;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Prefers GlobalUri and falls back to LocalUri only when GlobalUri is null; an empty
        /// GlobalUri is still tried and does not fall back. With both null, the result is false and
        /// the path is empty.
        /// </summary>
        internal bool GetData(InformationEntity entity, out string uncPath)
        {
            var result = false;
            uncPath = String.Empty;
            if(entity.GlobalUri != null) result=m_fsDataContext.TryConvertLocalUriToUncPath(entity.GlobalUri,out uncPath);
            else
                if(entity.LocalUri != null) result = m_fsDataContext.TryConvertLocalUriToUncPath(entity.LocalUri, out uncPath);

            return result;
        }

        /// <summary>
        /// Every entity builder in this class calls this first; the UNC path it gives is passed on
        /// to StorageProcessor.ToInformationEntity.
        /// </summary>
        internal bool GetData(Item item, out string uncPath)
        {
            return m_fsDataContext.TryConvertLocalUriToUncPath(item.LocalUri, out uncPath);
        }

        /// <summary>
        /// Full-text search over file contents in the file store; each hit is a local URI that is
        /// matched back to an Item row. Hits without a row or without a UNC path are dropped, so
        /// fewer than maxResults entities can come back. True means at least one entity was
        /// returned.
        /// </summary>
        internal bool Search(string textQuery, int maxResults, out List<InformationEntity> results)
        {
            var success = false;
            results = new List<InformationEntity>();
            var unprocessedResults = m_fsDataContext.FullTextSearchOnFiles(textQuery, maxResults);
            
            foreach (var fileFound in unprocessedResults)
            {
                var query = from i in m_tsDataContext.DataContext.Items where i.LocalUri == fileFound select i;
                var foundItemList = query.ToList();

                if (foundItemList.Count > 0)
                {
                    var foundItem = foundItemList.First();
                    var ie=new InformationEntity();
                    var filePathOfStoredFile = string.Empty;
                    if (GetData(foundItem, out filePathOfStoredFile))
                    {
                        ie = StorageProcessor.ToInformationEntity(foundItem, filePathOfStoredFile,false);
                        results.Add(ie);
                        success = true;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Searches display names through a stored procedure and loads each hit with Get, dropping
        /// hits that no longer resolve. Always returns true, even with no hits.
        /// </summary>
        internal bool SearchItemName(string textQuery, int maxResults, out List<InformationEntity> results)
        {
            var success = false;
            results = new List<InformationEntity>();
            var unprocessedResults = m_tsDataContext.DataContext.SearchForEntityDisplayNames(textQuery, maxResults);
            
            foreach (var rRest in unprocessedResults)
            {
                var ie = new InformationEntity();
                if (Get(rRest.ItemId, out ie))
                {
                    results.Add(ie);
                }
            }
            success = true;
            return success;
        }

        /// <summary>
        /// Same flow as the content search, but the file store matches on file names.
        /// </summary>
        internal bool SearchFileName(string textQuery, int maxResults, out List<InformationEntity> results)
        {
            var success = false;
            results = new List<InformationEntity>();
            var unprocessedResults = m_fsDataContext.FullTextSearchOnFileNames(textQuery, maxResults);
            
            foreach (var fileFound in unprocessedResults)
            {
                var query = from i in m_tsDataContext.DataContext.Items where i.LocalUri == fileFound select i;
                var foundItemList = query.ToList();

                if (foundItemList.Count > 0)
                {
                    var foundItem = foundItemList.First();
                    var filePathOfStoredFile = string.Empty;
                    
                    if (GetData(foundItem, out filePathOfStoredFile))
                    {
                        var ie = StorageProcessor.ToInformationEntity(foundItem, filePathOfStoredFile,false);
                        results.Add(ie);
                        success = true;
                    }
                }
            }   

            return success;
        }

        /// <summary>
        /// Merges display-name hits with content hits. Name hits classified as tasks or topics are
        /// kept as they are; other name hits are kept only when File.Exists is true for their
        /// LocalUri. Content hits are then added unless an entity with the same id is already in
        /// the list, and only if Get still finds them. Always returns true.
        /// </summary>
        internal bool Search(string textQuery, int maxResults, bool includeFileNames, out List<InformationEntity> results)
        {
            results = new List<InformationEntity>();
            // With divider 1, both searches get the full maxResults, so the merged list can hold
            // more than maxResults entities.
            var divider = 1;

            if (includeFileNames)
            {
                var searchedItems = new List<InformationEntity>();
                SearchItemName(textQuery, maxResults / divider, out searchedItems);
                foreach (var res in searchedItems)
                {
                    var classification = res.Classification;
                    // Classifications are compared without trailing spaces, so a padded stored
                    // value still matches the constant.
                    if ((classification.TrimEnd(' ') != Constants.Meanings.Task)  &&( classification.TrimEnd(' ') != Constants.Meanings.Topic))
                    {
                        // LocalUri is passed to File.Exists as a file path; a value that is not a
                        // path on this machine makes the check false and the hit is dropped.
                        if (File.Exists(res.LocalUri))
                        {
                            results.Add(res);
                        }
                    }
                    else
                    {
                        results.Add(res);
                    }
                }
            }

            var searchedResultsTopics = new List<InformationEntity>();
            Search(textQuery, maxResults / divider, out searchedResultsTopics);
            foreach (var res in searchedResultsTopics)
            {
                var entity = new InformationEntity();
                // Duplicates are found by InformationEntityId; the later Get call only filters,
                // and the entity it loads is not used.
                var searchedItemEntity = results.Where(r => r.InformationEntityId == res.InformationEntityId);
                if (searchedItemEntity.Count() == 0)
                {
                    if (Get(res.InformationEntityId, out entity))
                    {
                        results.Add(res);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Collects entities that have no readable latest position, meaning they were never placed
        /// on the canvas or their geometry does not parse into a five-point ring. True only when at
        /// least one such entity exists.
        /// </summary>
        internal bool GetDirtyEntities(out List<InformationEntity> results)
        {
            var success=false;
            results = new List<InformationEntity>();
            var entites = this.GetAll();
            foreach (var e in entites)
            {
                var position = new StorageRectangle();
                if (!this.GetLatestPosition(e.InformationEntityId, out position))
                {
                    results.Add(e);
                }
            }
            if (results.Count > 0) success = true;

            return success;
        }

        /// <summary>
        /// Finds entities similar to the given one, then optionally one level further. The first
        /// pass asks the store for maxResults rows and keeps rows while its counter is at most 10.
        /// Only when maxResults is above 10 are the neighbours of each first-pass hit searched, and
        /// only then can the method return true. Example: maxResults 40 with 8 first-pass hits
        /// leaves 32 slots, depth 32 / 8 = 4, so each neighbour query keeps up to 5 rows, and rows
        /// already present by entity id are skipped.
        /// </summary>
        internal bool Similar(InformationEntity entity, int maxResults, out List<SimilarResultSet> results)
        {
            var success = false;
            results = new List<SimilarResultSet>();

            var g = new List<SimilarResultSet>();
            var uncPath = string.Empty;
            GetSimilarResultsForEntity(entity, maxResults, true, out g, out uncPath, 10);
            foreach (var ng in g)
            {
                results.Add(ng);
            }
            if (maxResults > 10)
            {
                // Remaining slots after the first pass; the first-pass hits are added without any
                // duplicate check.
                var internalMaxResults = maxResults - g.Count;
                if (g.Count > 0)
                {
                    // Integer division: 3 remaining slots over 4 hits gives 0, and no second level
                    // is searched.
                    var depth = internalMaxResults/g.Count;
                    if (depth > 0)
                    {
                        foreach (var rresult in g)
                        {
                            var similarEntity = rresult.Entity;
                            var innerUncPath = string.Empty;
                            var resultv2 = new List<SimilarResultSet>();
                            // An exception while expanding one neighbour skips only that
                            // neighbour.
                            try
                            {
                                // Each neighbour query asks the store for 10 rows and is cut off
                                // by depth.
                                GetSimilarResultsForEntity(similarEntity, 10, true, out resultv2, out innerUncPath, depth);
                                foreach (var rresultv2 in resultv2)
                                {
                                    if (
                                        results.Where(
                                            r => r.Entity.InformationEntityId == rresultv2.Entity.InformationEntityId)
                                            .Count() == 0)
                                        results.Add(rresultv2);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                // Reached only when maxResults is above 10, whether or not any result was found.
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Asks the store for files similar to the entity's stored file by UNC path, then maps each
        /// hit back to an Item through its local URI. The incoming result value is returned
        /// unchanged unless a hit is added; callers pass true, so the method returns true even with
        /// no hits. The counter counts rows, including rows that map to no item, and the loop stops
        /// once it passes top, so top 10 looks at up to 11 rows.
        /// </summary>
        private bool GetSimilarResultsForEntity(InformationEntity entity, int maxResults,  bool result, out List<SimilarResultSet> results, out string uncPath, int top)
        {
            results=new List<SimilarResultSet>();
            uncPath = string.Empty;
            var uri = entity.GlobalUri;
            // GlobalUri is preferred; LocalUri is used only when GlobalUri is null.
            if (uri == null) uri = entity.LocalUri;
            if (m_fsDataContext.TryConvertLocalUriToUncPath(uri, out uncPath))
            {
                // An empty UNC path skips the query, so nothing is returned for content that maps
                // to no path.
                if (uncPath.Length > 0)
                {
                   var query = m_tsDataContext.DataContext.GetTopSimilarFiles(uncPath,maxResults);
                   var i = 0;
                    foreach (var qq in query)
                    {
                        if (i > top)
                        {
                            break;
                        }
                        var newres=new SimilarResultSet();
                        newres.Score = qq.Score;
                        var localUri = string.Empty;
                        // The similar file's UNC path is turned back into the local URI form that
                        // Item rows store.
                        if (m_fsDataContext.TryConvertUncPathToLocalUri2(qq.FileNamespacePath, out localUri))
                        {
                            List<Item> itemList = m_tsDataContext.DataContext.Items.Where(res => res.LocalUri == localUri).ToList();
                            if (itemList.Count > 0)
                            {
                                var firstItem = itemList.First();
                                var filePathOfStoredFile = string.Empty;
                                if (GetData(firstItem, out filePathOfStoredFile))
                                {
                                    newres.Entity = StorageProcessor.ToInformationEntity(firstItem, filePathOfStoredFile,false);
                                    results.Add(newres);
                                    result = true;
                                }
                            }
                        }
                        i++;
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// The geometry is passed as WKT text from SqlGeometry.ToString, together with the caller's
        /// date.
        /// </summary>
        internal void RememberItemPosition(Guid itemId, SqlGeometry geo, DateTime dateCreated)
        {
            m_tsDataContext.DataContext.RememberItemGeometricalPosition(itemId, geo.ToString(), dateCreated);
        }

        /// <summary>
        /// Reads the item's stored point positions. Rows with a null X or Y are skipped but still
        /// make the result true, so true can come back with an empty list.
        /// </summary>
        internal bool GetItemPositions(Guid itemId, out List<StoragePoint> points)
        {
            var success = false;
            points=new List<StoragePoint>();
            var result=new List<GetItemGeometricalPositionResult>();
            
            result = m_tsDataContext.DataContext.GetItemGeometricalPosition(itemId).ToList();
            if (result.Count > 0) {
                
                foreach (var res in result)
                {
                    var p = new StoragePoint();
                    p.X = 0;
                    p.Y = 0;
                    if (res.X != null && res.Y != null)
                    {
                        p.X =  res.X.Value;
                        p.Y = res.Y.Value;
                        points.Add(p);
                    }
                    success = true;
                }
                
            }

            return success;
        }

        /// <summary>
        /// Turns every stored position of the item into a rectangle. A closed rectangle ring has
        /// five points with the first repeated at the end, and the corners are taken in ring order:
        /// A11 from point 0, A12 from point 1, A22 from point 2, A21 from point 3. For POLYGON((0
        /// 0, 10 0, 10 5, 0 5, 0 0)) that gives A11 (0,0), A12 (10,0), A22 (10,5) and A21 (0,5).
        /// Rows with another point count or unparsable WKT are skipped.
        /// </summary>
        internal bool GetPositions(Guid itemId, out List<StorageRectangle> positions)
        {
            bool success = false;
            positions = new List<StorageRectangle>();
            var result=new List<GetItemGeometricalPositionsResult>();
            
            result= m_tsDataContext.DataContext.GetItemGeometricalPositions(itemId).ToList();
            if (result.Count > 0)
            {
                foreach (var res in result)
                {
                    // Column1 carries the WKT text; an empty value is skipped.
                    if (res.Column1.Length > 0)
                    {
                        var sGeo = res.Column1;
                        var pos = new StorageRectangle();
                        pos.A11 = new StoragePoint();
                        pos.A12 = new StoragePoint();
                        pos.A21 = new StoragePoint();
                        pos.A22 = new StoragePoint();
                        try
                        {
                            var sqlGeo = SqlGeometry.Parse(sGeo);
                            var points = new List<Point>();
                            points = SqlGeometryHelper.GetPointsFromSqlGeometry(sqlGeo).ToList();
                            if (points.Count == 5)
                            {
                                pos.A11 = new StoragePoint() { X = points[0].X, Y = points[0].Y };
                                pos.A12 = new StoragePoint() { X = points[1].X, Y = points[1].Y };
                                pos.A21 = new StoragePoint() { X = points[3].X, Y = points[3].Y };
                                pos.A22 = new StoragePoint() { X = points[2].X, Y = points[2].Y };
                                pos.Id = res.PositionId;
                                pos.DateCreated = res.DateCreated;
                                positions.Add(pos);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // True only when at least one row parsed into a rectangle.
            if (positions.Count > 0) success = true;

                return success;
        }

        /// <summary>
        /// Same parsing as GetPositions for a single position id, and also fills ItemId so that
        /// callers such as IsGeometryPositionValid can check the owning item.
        /// </summary>
        internal bool GetPositionById(Guid positionId, out StorageRectangle rect)
        {
            bool success = false;

            var result = m_tsDataContext.DataContext.GetPositionById(positionId);
            var res=new List<GetPositionByIdResult>();
            res = result.ToList();
            rect=new StorageRectangle();
            if (res.Count > 0)
            {
                var resultS = res.First();
                if (resultS.Column1.Length > 0)
                {
                    var sGeo = resultS.Column1;
                    rect = new StorageRectangle();
                    rect.A11 = new StoragePoint();
                    rect.A12 = new StoragePoint();
                    rect.A21 = new StoragePoint();
                    rect.A22 = new StoragePoint();
                    try
                    {
                        var sqlGeo = SqlGeometry.Parse(sGeo);
                        var points = new List<Point>();
                        points = SqlGeometryHelper.GetPointsFromSqlGeometry(sqlGeo).ToList();
                        if (points.Count == 5)
                        {
                            rect.A11 = new StoragePoint() { X = points[0].X, Y = points[0].Y };
                            rect.A12 = new StoragePoint() { X = points[1].X, Y = points[1].Y };
                            rect.A21 = new StoragePoint() { X = points[3].X, Y = points[3].Y };
                            rect.A22 = new StoragePoint() { X = points[2].X, Y = points[2].Y };
                            rect.Id = positionId;
                            rect.DateCreated = resultS.DateCreated;
                            rect.ItemId = resultS.ItemId;
                            success = true;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return success;
        }
        /// <summary>
        /// Newest position of the item, as chosen by the GetLatestPosition procedure, parsed with
        /// the same corner order. Unlike the date overload it sets neither WKT nor DateCreated.
        /// </summary>
        internal bool GetLatestPosition(Guid itemId, out StorageRectangle rect)
        {
            bool success = false;
            var result = m_tsDataContext.DataContext.GetLatestPosition(itemId);
            var res = new List<GetLatestPositionResult>();
            res = result.ToList();
            rect = new StorageRectangle();
            
                if (res.Count > 0)
                {
                    var resultS = res.First();
                    if (resultS.Column1.Length > 0)
                    {
                        var sGeo = resultS.Column1;
                        
                        rect.A11 = new StoragePoint();
                        rect.A12 = new StoragePoint();
                        rect.A21 = new StoragePoint();
                        rect.A22 = new StoragePoint();
                        try
                        {
                            var sqlGeo = SqlGeometry.Parse(sGeo);
                            var points = new List<Point>();
                            
                                points = SqlGeometryHelper.GetPointsFromSqlGeometry(sqlGeo).ToList();
                                if (points.Count == 5)
                                {
                                    rect.A11 = new StoragePoint() {X = points[0].X, Y = points[0].Y};
                                    rect.A12 = new StoragePoint() {X = points[1].X, Y = points[1].Y};
                                    rect.A21 = new StoragePoint() {X = points[3].X, Y = points[3].Y};
                                    rect.A22 = new StoragePoint() {X = points[2].X, Y = points[2].Y};
                                    rect.Id = resultS.PositionId;
                                    success = true;
                                }
                            
                        }
                        catch
                        {
                        }
                    }
                }
            return success;
        }

        /// <summary>
        /// Same as above, limited to positions before beforeDate, and it also keeps the raw WKT;
        /// RememberLatestView rebuilds the entity geometry from that WKT.
        /// </summary>
        internal bool GetLatestPosition(Guid itemId, DateTime beforeDate, out StorageRectangle rect)
        {
            bool success = false;
            var result = m_tsDataContext.DataContext.GetLatestPositionBeforeDate(itemId,beforeDate);
            var res = new List<GetLatestPositionBeforeDateResult>();
            res = result.ToList();
            rect = new StorageRectangle();
            
            if (res.Count > 0)
            {
                var resultS = res.First();
                if (resultS.Column1.Length > 0)
                {
                    var sGeo = resultS.Column1;

                    rect.A11 = new StoragePoint();
                    rect.A12 = new StoragePoint();
                    rect.A21 = new StoragePoint();
                    rect.A22 = new StoragePoint();
                    try
                    {
                        var sqlGeo = SqlGeometry.Parse(sGeo);
                        var points = new List<Point>();
                        
                            points = SqlGeometryHelper.GetPointsFromSqlGeometry(sqlGeo).ToList();
                            if (points.Count == 5)
                            {
                                rect.A11 = new StoragePoint() { X = points[0].X, Y = points[0].Y };
                                rect.A12 = new StoragePoint() { X = points[1].X, Y = points[1].Y };
                                rect.A21 = new StoragePoint() { X = points[3].X, Y = points[3].Y };
                                rect.A22 = new StoragePoint() { X = points[2].X, Y = points[2].Y };
                                rect.Id = resultS.PositionId;
                                rect.WKT= sGeo;
                                success = true;
                            }
                        
                    }
                    catch
                    {
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Point form of the latest position; true only when both coordinates are non-null.
        /// </summary>
        internal bool GetLatestPointPosition(Guid itemId, out StoragePoint point)
        {
            bool success = false;
            var result = m_tsDataContext.DataContext.GetLatestPointPosition(itemId);
            var res = new List<GetLatestPointPositionResult>();
            res = result.ToList();
            point=new StoragePoint();
            if (res.Count > 0)
            {
                var resultS = res.First();
                if (resultS.X!=null && resultS.Y!=null)
                        {
                            point.X = resultS.X.Value;
                            point.Y = resultS.Y.Value;
                            success = true;
                        }
            }
            
            return success;
        }

        /// <summary>
        /// Reads the newest saved view and converts its WKT into corners with the same ring order
        /// as the position readers. An empty WKT, another point count or a parse error all give
        /// false and an empty view.
        /// </summary>
        internal bool GetLatestView(out WorkspaceViewItem viewItem)
        {
            bool success = false;
            viewItem = new WorkspaceViewItem();
            var res = new StorageRectangle();
            res.A11=new StoragePoint();
            res.A12=new StoragePoint();
            res.A21=new StoragePoint();
            res.A22=new StoragePoint();
            var result = m_tsDataContext.DataContext.GetLatestView();
            var res2 = new List<WorkspaceView>();
            res2 = result.ToList();
            if (res2.Count > 0)
            {
                var resultS = res2.First();
                if (resultS.WKT.Length > 0)
                {
                    try
                    {
                        var sqlGeo = SqlGeometry.Parse(resultS.WKT);
                        var points = new List<Point>();
                        
                           points = SqlGeometryHelper.GetPointsFromSqlGeometry(sqlGeo).ToList();
                                   
                        if (points.Count == 5)
                        {
                            res.A11=new StoragePoint(){X=points[0].X, Y=points[0].Y};
                            res.A12=new StoragePoint(){X=points[1].X, Y=points[1].Y};
                            res.A21=new StoragePoint(){X=points[3].X, Y=points[3].Y};
                            res.A22=new StoragePoint(){X=points[2].X, Y=points[2].Y};
            
                            viewItem.DateCreated = resultS.DateCreated;
                            viewItem.DisplayName = resultS.DisplayName;
                            viewItem.ThumbnailUri = resultS.ThumbnailUri;
                            viewItem.UserCreated = resultS.UserCreated;
                            viewItem.ViewId = resultS.ViewId;
                            viewItem.WKT = res;
                            viewItem.ZoomFactor = resultS.ZoomFactor;
                            viewItem.OffsetX = resultS.OffsetX;
                            viewItem.OffsetY = resultS.OffsetY;
                            success = true;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            
            return success;
        }

        /// <summary>
        /// Saves a view and then names it after the main topic inside it. The view is stored under
        /// a new id and read back; the entities whose latest positions before now intersect the
        /// view's rectangle are collected with their geometry and whether each is a Topic; and
        /// InfiniteSpaceTopicAnalysisProvider picks the main topic id. When it finds one, the view
        /// is updated with that topic's display name and the update date; otherwise the view keeps
        /// the caller's displayName.
        /// </summary>
        internal void RememberLatestView(string displayName, DateTime dateCreated, SqlGeometry geo, string thumbnailUri, bool userCreated, double zoomFactor, double offsetX, double offsetY)
        {
            Guid temporaryViewId = Guid.NewGuid();
            WorkspaceViewItem temporaryView=new WorkspaceViewItem();
            // The id is generated here rather than by the store, so the view can be read back by
            // it right away.
            m_tsDataContext.DataContext.RememberLatestView(temporaryViewId, geo.ToString(), displayName, thumbnailUri, zoomFactor, userCreated, offsetX, offsetY);
            
            if (GetView(temporaryViewId, out temporaryView))
            {
            }

            var topicMeaner = new InfiniteSpaceTopicAnalysisProvider();
            var view = new WorkspaceViewItem();
            if (GetView(temporaryViewId, out view))
            {
               
                // Taken once and used both as the cutoff for intersecting positions and as the
                // update date, so positions created after this moment are not considered.
                var dateBefore=DateTime.Now;
                // The view's rectangle is rebuilt from its corners with SRID 0, the same spatial
                // reference used for the entity geometries below.
                var data=new SqlString(view.WKT.ToWKT());
                var data2=new SqlChars(data);
                var currentSpace = SqlGeometry.STGeomFromText( data2,0);
                var entitiesIds = new List<Guid>();
                var itemList=new List<InputData>();
                if (IntersectsWithOtherEntities(view.WKT, dateBefore, out entitiesIds))
                {
                    foreach (var entityId in entitiesIds)
                    {
                        var position = new StorageRectangle();
                        if (GetLatestPosition(entityId, dateBefore, out position))
                        {
                            var entity = new InformationEntity();
                            // position.WKT is filled only by the date overload of
                            // GetLatestPosition, which is the one called above.
                            var data1 = new SqlString(position.WKT);
                            var data12 = new SqlChars(data1);
                            var geo1 = SqlGeometry.STGeomFromText(data12, 0);
                            var isEntityTopic = false;
                            if (Get(entityId, out entity))
                            {
                                if (entity.Classification.TrimEnd(' ') == Constants.Meanings.Topic)
                                {
                                    isEntityTopic = true;
                                }
                            }
                            // Entities whose latest position before the cutoff cannot be read are
                            // left out of the input to the topic analysis.
                            var item = new InputData() { ItemId = entityId, GeometryPosition = geo1, IsTopic = isEntityTopic };
                            itemList.Add(item);
                        }
                    }
                }
                // Guid.Empty means no main topic was found, and the view keeps its name.
                var id = topicMeaner.GetMainTopicIdForGivenSpace(currentSpace,itemList);
                if (id != Guid.Empty)
                {
                    var r=new InformationEntity();
                    if (Get(id, out r))
                    { 
                        // Trailing spaces are removed first and line breaks at both ends second,
                        // so "Plans \r\n" keeps its space: the first call removes nothing because
                        // the text ends in a line feed, and the result is "Plans ".
                        var s = r.DisplayName.TrimEnd(' ');
                        s = s.Trim('\r', '\n');
                        UpdateView(temporaryViewId, userCreated, dateBefore, s);
                        if (GetView(temporaryViewId, out temporaryView))
                        {
                
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists entities placed within a saved view and created no later than dateBefore. The view
        /// is read again for every hit, and its zoom factor sets the filter: at 0.6 or above every
        /// entity is kept, below 0.6 only topics. True once any item passes the view and content
        /// checks, even when the zoom filter then drops it.
        /// </summary>
        internal bool GetItemsWithinView(Guid workspaceViewId, DateTime dateBefore, out List<InformationEntity> entities)
        {
            var success=false;
            entities=new List<InformationEntity>();
            var entitiesIds = m_tsDataContext.DataContext.GetEntitiesIdsLocatedWithinViewport(workspaceViewId, dateBefore).ToList();
            foreach (var itemPosition in entitiesIds)
            {
                if (itemPosition.TempItemId.HasValue)
                {
                    List<Item> itemList = m_tsDataContext.DataContext.Items.Where(i => i.ItemId == itemPosition.TempItemId.Value).ToList();
                    if (itemList.Count>0)
                    {
                        var item =itemList.First();
                        if (item != null)
                        {
                            // The item's own creation date must be no later than dateBefore, in
                            // addition to the date passed to the procedure.
                            if (item.DateCreated <= dateBefore)
                            {
                                var viewItem = new WorkspaceViewItem();
                                if (GetView(workspaceViewId, out viewItem))
                                {
                                    var filePathOfStoredFile = string.Empty;
                                    if (GetData(item, out filePathOfStoredFile))
                                    {
                                        var entity = StorageProcessor.ToInformationEntity(item, filePathOfStoredFile, false);
                                        var zoom = viewItem.ZoomFactor;
                                        if (zoom >= 0.6)
                                        {
                                            entities.Add(entity);
                                        }
                                        else
                                            if (zoom < 0.6)
                                            {
                                                if (entity.Classification.TrimEnd(' ').ToString() == Constants.Meanings.Topic.ToString())
                                                {
                                                    entities.Add(entity);
                                                }
                                            }
                                        success = true;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Writes the image bytes to a file through ImageExtensions.ToFileInfo and returns that
        /// file's full path; any exception gives false and an empty URI.
        /// </summary>
        internal bool RememberThumbnail(byte[] array, Guid? viewOrEntityId, out string thumbnailUri)
        {
            var success = false;
            thumbnailUri = string.Empty;
            try
            {
                var notUsed = InformationAnalysisProviders.ImageAnalysisProvider.ImageExtensions.ToFileInfo(array, viewOrEntityId);
                thumbnailUri = notUsed.FullName;
                success = true;
            }
            catch
            {
            }


            return success;
        }

        /// <summary>
        /// Collects the triples StorageProcessor loads for the item, then appends every Triples row
        /// that has the item's LocalUri as subject, predicate or object. False only when no Item
        /// has the id.
        /// </summary>
        internal bool GetTriples(Guid entityId, out List<StorageTriple> triples)
        {
            bool success = false;
            triples = new List<StorageTriple>();
            var items = (from i in m_tsDataContext.DataContext.Items where i.ItemId == entityId select i).ToList();
            if (items.Count > 0)
            {
                var item = items.First();
                var entity = new InformationEntity();
                // An empty entity is passed, so the triples loaded here depend only on the Item
                // row.
                triples = StorageProcessor.LoadStorageTriples(entity, item);
                var triplesFound = (from t in m_tsDataContext.DataContext.Triples where t.SubjectUri == item.LocalUri || t.PredicateUri == item.LocalUri || t.ObjectUri == item.LocalUri select t).ToList();
                foreach (var tripleFound in triplesFound)
                {
                    triples.Add(StorageProcessor.ToStorageTriple(tripleFound));
                }
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Returns the old name without trailing spaces. The stored name is replaced only when it
        /// differs from the new one after trimming spaces at both ends: with "Report  " stored,
        /// renaming to "Report" leaves "Report  " in place. SubmitChanges runs in either case.
        /// </summary>
        internal bool Rename(Guid entityId, string displayName, out string oldDisplayName)
        {
            bool success=false;
            oldDisplayName = String.Empty;
            var items=(from i in m_tsDataContext.DataContext.Items where i.ItemId == entityId select i).ToList();
            if (items.Count > 0)
            {
                var item = items.First();
                oldDisplayName = item.DisplayName.TrimEnd(' ');
                if (item.DisplayName.Trim(' ') != displayName) item.DisplayName = displayName;
                m_tsDataContext.DataContext.SubmitChanges();
                success = true;
               
            }
            return success;
        }

        /// <summary>
        /// Central lookup used by most methods: an Item counts as found only when its stored
        /// content maps to a UNC path; otherwise the result is false with an empty entity.
        /// </summary>
        internal bool Get(Guid entityId, out InformationEntity entity)
        {
            var success = false;
            entity = new InformationEntity();
            var results = (from i in m_tsDataContext.DataContext.Items where i.ItemId == entityId select i).ToList();
            if (results.Count > 0)
            {
                var item = results.First();
                var filePathOfStoredFile = string.Empty;
                if (GetData(item, out filePathOfStoredFile))
                {
                    entity = StorageProcessor.ToInformationEntity(item, filePathOfStoredFile,false);
                    success = true;
                }
            }
            return success;
        }
        
        /// <summary>
        /// Same zoom filter as GetItemsWithinView, but for an unsaved rectangle given as WKT, with
        /// the zoom level passed in and no date cutoff.
        /// </summary>
        internal List<InformationEntity> GetItemsWithinTemporaryView(string geo, double zoomLevel)
        {
            var result = new List<InformationEntity>();
            var entitiesIds = m_tsDataContext.DataContext.GetEntitiesIdsLocatedWithinTemporaryView(geo.ToString()).ToList();
                    if (entitiesIds.Count > 0)
                    {
                        foreach (var itemPosition in entitiesIds)
                        {
                            if (itemPosition.TempItemId.HasValue)
                            {
                                var itemId = itemPosition.TempItemId.GetValueOrDefault();
                                var entity = new InformationEntity();
                                    if (Get(itemId, out entity))
                                    {
                                        if (zoomLevel >= 0.6)
                                        {
                                            result.Add(entity);
                                        }
                                        else if (zoomLevel < 0.6)
                                        {
                                            if (entity.Classification.TrimEnd(' ').ToString() ==
                                                Constants.Meanings.Topic.ToString())
                                            {
                                                result.Add(entity);
                                            }
                                        }
                                    }
                            }
                        }
                    }
            return result;
        }
        
        /// <summary>
        /// Counts links in both directions, so a link from the entity to itself counts twice.
        /// Always returns true, with 0 for an unknown id.
        /// </summary>
        internal bool GetLinkedEntitiesCount(Guid entityId, out double count)
        {
            bool success = false;
            var linksFrom = from l in m_tsDataContext.DataContext.Links where l.Entity1Id == entityId select l;
            var linksTo = from l in m_tsDataContext.DataContext.Links where l.Entity2Id == entityId select l;
            count = linksFrom.ToList().Count + linksTo.ToList().Count;
            success = true;
            return success;
        }

        /// <summary>
        /// Outgoing links give their Entity2, incoming links their Entity1; entities that no longer
        /// resolve through Get are skipped, and an entity linked both ways appears twice. True when
        /// at least one entity was found.
        /// </summary>
        internal bool GetRelatedEntities(Guid entityId, out List<InformationEntity> relatedEntities)
        {
            var success = false;
            relatedEntities = new List<InformationEntity>();
            List<Link> results;
            var query = from l in m_tsDataContext.DataContext.Links where l.Entity1Id == entityId select l;
            results = query.ToList();
                foreach (var r in results)
                {
                    InformationEntity entity;
                    if (Get(r.Entity2Id, out entity))
                    {
                        relatedEntities.Add(entity);
                    }
                }
            var query2 = from l in m_tsDataContext.DataContext.Links where l.Entity2Id == entityId select l;
            results = query2.ToList();
                foreach (var r in results)
                {
                    InformationEntity entity;
                    if (Get(r.Entity1Id, out entity))
                    {
                        relatedEntities.Add(entity);
                    }
                }

                if (relatedEntities.Count > 0) success = true;
            return success;
        }

        /// <summary>
        /// Writes a Links row with a new id and the current time. linkId is set before the insert,
        /// so it holds a value even when the insert fails; only the result tells whether the row
        /// exists.
        /// </summary>
        internal bool Link(Guid entity1Id, Guid entity2Id, String description, double score,out Guid linkId, Guid linkLabelId)
        {
            var success = false;

            var newLink = new Link();

            linkId = Guid.NewGuid();
            newLink.LinkId = linkId;
            newLink.Entity1Id = entity1Id;
            newLink.Entity2Id = entity2Id;
            newLink.Description = description;
            newLink.Score = score;
            newLink.DateCreated = DateTime.Now;
            newLink.LinkLabelId = linkLabelId;
            try
            {
                m_tsDataContext.DataContext.Links.InsertOnSubmit(newLink);
                m_tsDataContext.DataContext.SubmitChanges();
                success = true;
            }
            catch
            {
            }

            return success;
        }

        /// <summary>
        /// Stores a new link label under a new id; an error on insert gives false.
        /// </summary>
        internal bool CreateLinkLabel(string displayName, out Guid linkLabelId)
        {
            var success = false;

            var newLinkLabel = new LinkLabel();

            linkLabelId = Guid.NewGuid();
            newLinkLabel.LinkLabelId = linkLabelId;
            newLinkLabel.DisplayName = displayName;
            try
            {
                m_tsDataContext.DataContext.LinkLabels.InsertOnSubmit(newLinkLabel);
                m_tsDataContext.DataContext.SubmitChanges();
                success = true;
            }
            catch
            {
            }

            return success;
        }

        [Obsolete]
        internal bool Remember(string filePath, out InformationEntity entity, Guid sharedSpaceId, StorageEntityACL ACL)
        {
            bool success=false;
            entity = new InformationEntity();
            var results = (from a in m_tsDataContext.DataContext.SharedSpacesACLs where a.SharedSpaceId == sharedSpaceId select a).ToList();
            return success;
        }

        /// <summary>
        /// Reads one view by id; an empty WKT, a ring without five points or any parse error gives
        /// false.
        /// </summary>
        internal bool GetView(Guid workspaceViewId, out WorkspaceViewItem viewItem)
        {
            var success = false;
            viewItem = new WorkspaceViewItem();
            var result = m_tsDataContext.DataContext.GetViewById(workspaceViewId);
            var res2 = new List<WorkspaceView>();
            res2 = result.ToList();
            if (res2.Count > 0)
            {
                var resultS = res2.First();
                if (resultS.WKT.Length > 0)
                {
                    try
                    {
                        success=GetViewItemFromView(resultS, out viewItem);
                    }
                    catch
                    {
                    }
                }
            }
            
            return success;
        }

        /// <summary>
        /// Shared conversion from a WorkspaceView row using the same corner order as the position
        /// readers. An exception from SqlGeometry.Parse reaches the caller: GetView catches it,
        /// GetTopViews does not.
        /// </summary>
        private bool GetViewItemFromView(WorkspaceView res, out WorkspaceViewItem viewItem)
        {
            var success = false;
            viewItem = new WorkspaceViewItem();
            var res2=new StorageRectangle();
            res2.A11 = new StoragePoint();
            res2.A12 = new StoragePoint();
            res2.A21 = new StoragePoint();
            res2.A22 = new StoragePoint();
            var sqlGeo = SqlGeometry.Parse(res.WKT);
            var points = new List<Point>();
            points = SqlGeometryHelper.GetPointsFromSqlGeometry(sqlGeo).ToList();
            if (points.Count == 5)
            {
                res2.A11 = new StoragePoint() { X = points[0].X, Y = points[0].Y };
                res2.A12 = new StoragePoint() { X = points[1].X, Y = points[1].Y };
                res2.A21 = new StoragePoint() { X = points[3].X, Y = points[3].Y };
                res2.A22 = new StoragePoint() { X = points[2].X, Y = points[2].Y };

                viewItem.DateCreated = res.DateCreated;
                viewItem.DisplayName = res.DisplayName;
                viewItem.ThumbnailUri = res.ThumbnailUri;
                viewItem.UserCreated = res.UserCreated;
                viewItem.ViewId = res.ViewId;
                viewItem.WKT = res2;
                viewItem.ZoomFactor = res.ZoomFactor;
                viewItem.OffsetX = res.OffsetX;
                viewItem.OffsetY = res.OffsetY;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Always returns true; views whose WKT is not a five-point ring are left out of the list.
        /// </summary>
        internal bool GetTopViews(int quantity, out List<WorkspaceViewItem> views)
        {
            bool success = true;
            var query = from r in m_tsDataContext.DataContext.GetTopWorkspaceViews(quantity) select r;
            views = new List<WorkspaceViewItem>();
            foreach (var item in query)
            {
                WorkspaceViewItem viewItem;
                if (GetViewItemFromView(item, out viewItem))
                {
                    views.Add(viewItem);
                }
            }
            return success;
        }

        /// <summary>
        /// Stores the details that arrive later for a web page already stored: the page's display
        /// name, and its thumbnail, written for the entity's id and recorded on the Item. False when
        /// no entity has the id or the thumbnail cannot be written.
        /// </summary>
        internal bool SaveWebPageDetails(Guid entityId, WebPageMetadata meta)
        {
            var success = false;
            InformationEntity entity;
            if (Get(entityId, out entity))
            {
                var previousDisplayName = string.Empty;
                Rename(entityId, meta.DisplayName, out previousDisplayName);
                var thumbnailUri = string.Empty;
                if (RememberThumbnail(meta.ThumbnailArray, entityId, out thumbnailUri))
                    success = RefreshEntityMetadata(entityId, thumbnailUri);
            }

            return success;
        }

        /// <summary>
        /// Stores a web page as an item. The HTML bytes are decoded with the page's encoding and
        /// written to a temporary .html file, Remember is run with the page's display name, a
        /// WebPage meaning triple and the page thumbnail, and base-URL and web-URL triples are then
        /// added. The temporary file is deleted whether or not Remember succeeds. The result follows
        /// Remember alone, because success is set to true after both triple calls whatever they
        /// returned.
        /// </summary>
        internal bool SaveWebPage(string webPageUrl, WebPageMetadata meta, DateTime dateCreated, out Guid entityId)
        {
            bool success = false;
            entityId = Guid.Empty;
            var informationEntity = new InformationEntity();

            var storageTriple = new StorageTriple();
            storageTriple.Predicate = new TripleNode() { NodeType = TripleNodeType.Uri, TextValue = Constants.Meaning };
            storageTriple.Object = new TripleNode() { NodeType = TripleNodeType.Uri, TextValue = Constants.Meanings.WebPage };

            var guid = Guid.NewGuid();
            
            var tempFilePath = Path.GetTempPath() + "\\" + guid + ".html";
            // Encoding.GetEncoding throws for an unknown encoding name, before anything is written
            // or stored.
            var enc = Encoding.GetEncoding(meta.Encoding);
            var str = enc.GetString(meta.EncodedHTML);
            File.WriteAllText(tempFilePath, str, enc);
            // The meaning triple carries only predicate and object; Remember sets its subject, id
            // and date.
            if (Remember(tempFilePath, true, dateCreated, meta.DisplayName, storageTriple,true, meta.ThumbnailArray, out informationEntity))
            {
                entityId = informationEntity.InformationEntityId;
                File.Delete(tempFilePath);
                var totalTriplesCount = 0;
                var tripleId=Guid.Empty;
                if (AddTriple(entityId, new TripleNode(Constants.Properties.BaseUrl, TripleNodeType.Uri), new TripleNode(meta.BaseURL, TripleNodeType.Uri), out tripleId)) totalTriplesCount++;
                else success = false;

                var webUrlTripleId = Guid.Empty;
                if (AddTriple(entityId, new TripleNode(Constants.Properties.WebUrl, TripleNodeType.Uri), new TripleNode(webPageUrl, TripleNodeType.Uri), out webUrlTripleId)) totalTriplesCount++;
                else success = false;

                success = true;
            }
            else
            {
                success = false;
                File.Delete(tempFilePath);
            }
            return success;
        }

        /// <summary>
        /// Sets the item's ThumbnailUri only when its stored content resolves twice: once from the
        /// Item and once from the entity built from it, which tries GlobalUri before LocalUri.
        /// </summary>
        internal bool RefreshEntityMetadata(Guid entityId, string thumbnailUri)
        {
            bool success=false;
            var items = (from i in m_tsDataContext.DataContext.Items where i.ItemId == entityId select i).ToList();
            if (items.Count > 0)
            {
                var item = items.First();
                string filePathOfStoredFile = string.Empty;
                if (GetData(item, out filePathOfStoredFile))
                {
                    var entity = StorageProcessor.ToInformationEntity(item, filePathOfStoredFile,false);
                    string res = string.Empty;
                    if (GetData(entity,out res))
                    {
                        item.ThumbnailUri=thumbnailUri;
                        m_tsDataContext.DataContext.SubmitChanges();
                        success = true;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Finds items whose positions intersect the rectangle, sending the raw WKT when UseWKT is
        /// set and otherwise the WKT built from the corners. true follows the raw rows, so it can
        /// be true with an empty id list when no hit resolves through Get.
        /// </summary>
        internal bool IntersectsWithOtherEntities(StorageRectangle position, out List<Guid> entitiesIds)
        {
            var success = false;
            var stringToPass=string.Empty;
            if (position.UseWKT) stringToPass = position.WKT;
            else stringToPass = position.ToWKT();
            var res = m_tsDataContext.DataContext.GetIntersectedEntities(stringToPass).ToList();
            entitiesIds = new List<Guid>();
            foreach (var r in res)
            {
                if(r.TempItemId.HasValue)
                {
                    var rr = r.TempItemId.GetValueOrDefault();
                    var ie=new InformationEntity();
                    if (Get(rr, out ie))
                    {
                        entitiesIds.Add(rr);
                    }
                }
            }
            if (res.Count > 0) success = true;
            return success;
        }

        /// <summary>
        /// Picks the WKT the same way as the overload above and forwards it with the date cutoff.
        /// </summary>
        internal bool IntersectsWithOtherEntities(StorageRectangle position, DateTime beforeDate, out List<Guid> entitiesIds)
        {
            var stringToPass = string.Empty;
            if (position.UseWKT) stringToPass = position.WKT;
            else stringToPass = position.ToWKT();

            return IntersectsWithOtherEntities(stringToPass, beforeDate, out entitiesIds);
        }

        /// <summary>
        /// Parses the text as a polygon, repairs it with MakeValid and sends the repaired WKT to
        /// the procedure with the date. A self-crossing ring such as a bow-tie is made valid before
        /// the intersection query sees it. Like the overload without a date, true follows the raw
        /// rows, not the resolved ids.
        /// </summary>
        internal bool IntersectsWithOtherEntities(string stringToPass, DateTime beforeDate, out List<Guid> entitiesIds)
        {
            var success = false;
            // string.ToString with a format provider returns the string unchanged, so the text
            // must already use a dot as its decimal separator.
            var s = stringToPass.ToString(CultureInfo.CreateSpecificCulture("en-us"));
            var data = new SqlString(s);
            var data2 = new SqlChars(data);
            // STPolyFromText accepts only a polygon; any other geometry type or malformed text
            // throws out of this method.
            var g = SqlGeometry.STPolyFromText(data2, 0);
            g = g.MakeValid();
            stringToPass = g.STAsText().ToSqlString().Value;
            var res = m_tsDataContext.DataContext.GetIntersectedEntitiesBeforeDate(stringToPass, beforeDate).ToList();
            entitiesIds = new List<Guid>();
            foreach (var r in res)
            {
                var rr = r.ItemId;
                var ie=new InformationEntity();
                if (Get(rr, out ie))
                {
                    entitiesIds.Add(rr);
                }
            }
            if (res.Count > 0) success = true;
            return success;
        }

        /// <summary>
        /// Counts similar entities by running Similar with 99 results; Similar reports success only
        /// above 10, which 99 meets. count stays 0 when Get fails or Similar returns false.
        /// </summary>
        internal bool GetSimilarEntitiesCount(Guid entityId, out double count)
        {
            bool success = false;
            count = 0;
            InformationEntity entity=new InformationEntity();
            if (Get(entityId, out entity))
            {
                var ress = new List<SimilarResultSet>();
                if (Similar(entity, 99 ,out ress))
                {
                    count = ress.Count;
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Records the entity's current classification as a meaning triple, then sets the Item's
        /// classification to the new meaning; true only when both happened. The triple holds the
        /// value from before the change, not the new meaning.
        /// </summary>
        internal bool TreatAs(Guid entityId, string meaning)
        {
            var success = false;
            var entity=new InformationEntity();
            if (Get(entityId,out entity))
            {
                var predicateNode = new TripleNode(Constants.Meaning, TripleNodeType.Uri);
                var objectNode = new TripleNode(entity.Classification, TripleNodeType.Uri);
                var tripleId = Guid.Empty;
                
                var addedTriple=AddTriple(entityId, predicateNode, objectNode, out tripleId);
                var items=(from i in m_tsDataContext.DataContext.Items where i.ItemId==entity.InformationEntityId select i).ToList();
                bool changedItem = false;
                if (items.Count > 0)
                {
                    var item = items[0];
                    item.Classification = meaning;
                    m_tsDataContext.DataContext.SubmitChanges();
                    changedItem = true;
                }
                if (addedTriple && changedItem) success = true;
            }
            return success;
        }

        /// <summary>
        /// Toggles the star sticker: when matching triples exist only the first is removed,
        /// otherwise one is added. Matching requires Uri node types, as the star is added with, and
        /// compares the texts without trailing spaces.
        /// </summary>
        internal bool ToggleStarSticker(Guid entityId)
        {
            var success = false;
            var entity = new InformationEntity();
            if (Get(entityId, out entity))
            {
                var triples = new List<StorageTriple>();
                if (GetTriples(entityId, out triples))
                {
                    var starStickers = triples.Where(t => t.Predicate.NodeType == TripleNodeType.Uri && t.Predicate.TextValue.TrimEnd(' ') == Constants.Sticker && t.Object.NodeType == TripleNodeType.Uri && t.Object.TextValue.TrimEnd(' ') == Constants.Stickers.Star).ToList();
                    if (starStickers.Count > 0)
                    {
                        var tripleToRemove = starStickers.First();
                        success = this.ForgetStorageTriple(tripleToRemove);
                    }
                    else
                    {
                        var predicateNode = new TripleNode(Constants.Sticker, TripleNodeType.Uri);
                        var objectNode = new TripleNode(Constants.Stickers.Star, TripleNodeType.Uri);
                        var tripleId = Guid.Empty;

                        success = this.AddTriple(entityId, predicateNode, objectNode, out tripleId);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// A position counts as valid when it parses into a rectangle and its owning item still
        /// resolves through Get.
        /// </summary>
        internal bool IsGeometryPositionValid(Guid positionId)
        {
            var success = false;
            var storagePoint = new StorageRectangle();
            if (GetPositionById(positionId, out storagePoint))
            {
                var ie=new InformationEntity();
                if (Get(storagePoint.ItemId, out ie))
                {
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Inserts the action as given; actionId is never read from the row, so it stays Guid.Empty
        /// even on success.
        /// </summary>
        internal bool RememberAction(SemanticAction action, out Guid actionId)
        {
            var success = false;
            actionId = Guid.Empty;
            var queued = false;
            try
            {
                m_tsDataContext.DataContext.SemanticActions.InsertOnSubmit(action);
                queued = true;
                m_tsDataContext.DataContext.SubmitChanges();
                success = true;
            }
            catch
            {
                if (queued)
                {
                    m_tsDataContext.DataContext.SemanticActions.DeleteOnSubmit(action);
                }
            }
            return success;
        }

        /// <summary>
        /// Returns actions only for entities that still resolve; true even when the entity has
        /// none.
        /// </summary>
        internal bool GetActions(Guid entityId, out List<StorageAction> actions)
        {
            var success = false;
            actions = new List<StorageAction>();
            var entity=new InformationEntity();
            if (Get(entityId,out entity))
            {
                var sActions = (from sa in m_tsDataContext.DataContext.SemanticActions where sa.ItemId == entityId select sa).ToList();
                actions.AddRange(StorageProcessor.ToStorageActionsList(sActions));
                success = true;
            }
            return success;
        }

        internal bool ExtractActions(Guid entityId, out List<StorageAction> actions)
        {
            var success = false;
            actions = new List<StorageAction>();

            return success;
        }

        /// <summary>
        /// Builds minimap bounds from each item's polygon using ring points 0 and 2, which are
        /// opposite corners. For POLYGON((0 0, 10 0, 10 5, 0 5, 0 0)) that gives x1 0, y1 0, x2 10
        /// and y2 5. There is no catch or point-count check here, so one unparsable polygon or one
        /// with fewer than three points raises an exception out of the whole call.
        /// </summary>
        internal List<MinimapItem> GetAllMinimapItems()
        {
            var list=new List<MinimapItem>();
            var result = m_tsDataContext.DataContext.GetAllMinimapItems();
            foreach (var item in result)
            {
                var i=new MinimapItem();
                i.EntityId = item.ItemId;
                i.IdentityId = item.ItemIdentityId;
                var data = new SqlString(item.Position);
                var data2 = new SqlChars(data);
                var sqlGeo = SqlGeometry.STPolyFromText(data2, 0);
                var points = SqlGeometryHelper.GetPointsFromSqlGeometry(sqlGeo);
                var p1 = points[0];
                var p2 = points[2];
                i.x1 = p1.X;
                i.y1 = p1.Y;
                i.x2=p2.X;
                i.y2=p2.Y;
                i.DateCreated = item.DateCreated;
                list.Add(i);
            }
            return list;
            
        }

        /// <summary>
        /// Same bounds calculation for one item; only the first row is used, and DateCreated is not
        /// set.
        /// </summary>
        internal bool GetMinimapItem(Guid entityId, out MinimapItem minimapItem)
        {
            var success = false;
            var list=new List<MinimapItem>();
            minimapItem = new MinimapItem();
            var result = m_tsDataContext.DataContext.GetMinimapItem(entityId).ToList();
            if (result.Count > 0)
            {
                var item = result.First();
                minimapItem.EntityId=item.ItemId;
                var data = new SqlString(item.Position);
                var data2 = new SqlChars(data);
                var sqlGeo = SqlGeometry.STPolyFromText(data2, 0);
                var points = SqlGeometryHelper.GetPointsFromSqlGeometry(sqlGeo);
                var p1 = points[0];
                var p2 = points[2];
                minimapItem.x1 = p1.X;
                minimapItem.y1 = p1.Y;
                minimapItem.x2 = p2.X;
                minimapItem.y2 = p2.Y;
                minimapItem.IdentityId = item.ItemIdentityId;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Same zoom filter as GetItemsWithinTemporaryView, with a date cutoff passed to the
        /// procedure.
        /// </summary>
        internal List<InformationEntity> GetItemsWithinTemporaryViewportBeforeDate(string geo, DateTime dateBefore, double zoomLevel)
        {
            var result = new List<InformationEntity>();
            var entitiesIds = m_tsDataContext.DataContext.GetEntitiesIdsLocatedWithinTemporaryViewBeforeDate(geo.ToString(),dateBefore).ToList();
            if (entitiesIds.Count > 0)
            {
                foreach (var itemPosition in entitiesIds)
                {
                    if (itemPosition.TempItemId.HasValue)
                    {
                        var itemId = itemPosition.TempItemId.GetValueOrDefault();

                        var entity = new InformationEntity();
                            if (Get(itemId, out entity))
                            {
                                if (zoomLevel >= 0.6)
                                {
                                    result.Add(entity);
                                }
                                else if (zoomLevel < 0.6)
                                {
                                    if (entity.Classification.TrimEnd(' ').ToString() ==
                                        Constants.Meanings.Topic.ToString())
                                    {
                                        result.Add(entity);
                                    }
                                }
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Counts all Item rows, including ones whose content no longer resolves and that GetAll
        /// therefore leaves out.
        /// </summary>
        internal int Count()
        {
            return m_tsDataContext.DataContext.Items.Count();
        }

        /// <summary>
        /// Brings the FileTriples row for the entity's GlobalUri up to date with the file store's
        /// current UNC path, writing only when the path differs. error names the step that failed;
        /// it stays empty when the entity itself is not found.
        /// </summary>
        internal bool SaveUncPath(Guid entityId, out string error)
        {
            var result = false;
            error = string.Empty;
            InformationEntity entity;
            if (Get(entityId, out entity))
            {
                var localUri = entity.GlobalUri;
                var unc = string.Empty;
                if (m_fsDataContext.TryConvertLocalUriToUncPath(localUri, out unc))
                {
                    var query = from f in m_tsDataContext.DataContext.FileTriples where f.LocalUri == localUri select f;
                    var fileTriples = query.ToList();

                    if (fileTriples.Count > 0)
                    {
                        var res = fileTriples.First();
                        if (res.UncPath != unc)
                        {
                            res.UncPath = unc;
                            m_tsDataContext.DataContext.SubmitChanges();
                        }
                        result = true;
                    }
                    else
                    {
                        error = "No FileTriple found for " + localUri;
                    }
                }
                else
                {
                    error = "TryConverLocalUriToUncPath() failed for " + localUri;
                }
            }
            return result;
        }

        /// <summary>
        /// Delegates straight to the triple store; the result is its answer.
        /// </summary>
        internal bool UpdateTriple(StorageTriple triple)
        {
            return m_tsDataContext.TryUpdateStorageTriple(triple);
        }

        /// <summary>
        /// The procedure receives the given date as the update time; any exception gives false.
        /// </summary>
        internal bool UpdateView(Guid workspaceViewId, bool userPinned, DateTime dateUpdated, string newDisplayName)
        {
            var success = false;
            try {
                m_tsDataContext.DataContext.UpdateView(workspaceViewId, userPinned, dateUpdated, newDisplayName);
                success = true;
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Each Score is converted to double to become Rank; true only when at least one keyphrase
        /// came back.
        /// </summary>
        internal bool GetKeyphrases(Guid entityId, int count, out List<Keyphrase> keyphrases)
        {
            var success = false;
            keyphrases = new List<Keyphrase>();
            var results = m_tsDataContext.DataContext.GetKeyphrases(entityId, count).ToList();
            foreach (var r in results)
            {
               var keyphrase=new Keyphrase();
               keyphrase.Rank = Convert.ToDouble(r.Score);
               keyphrase.Phrase = r.keyphrase;
               keyphrases.Add(keyphrase);
            }
            if (keyphrases.Count > 0) success = true;

            return success;
        }

        /// <summary>
        /// Reads the given view for its creation date, asks the store for views before that date
        /// and fully reads the first row returned; the procedure decides the ordering.
        /// </summary>
        internal bool GetViewBeforeView(Guid workspaceViewBeforeId, out WorkspaceViewItem view)
        {
            var success = false;
            view=new WorkspaceViewItem();
            WorkspaceViewItem viewBefore;

            if (GetView(workspaceViewBeforeId, out viewBefore))
            {
                var results = m_tsDataContext.DataContext.GetViewBeforeDate(viewBefore.DateCreated).ToList();
                if (results.Count > 0)
                {
                    if(GetView(results.First().ViewId, out view)) success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Mirror of GetViewBeforeView, using views after the given view's creation date.
        /// </summary>
        internal bool GetViewAfterView(Guid workspaceViewAfterId, out WorkspaceViewItem view)
        {
            var success = false;
            view = new WorkspaceViewItem();
            WorkspaceViewItem viewAfter;

            if (GetView(workspaceViewAfterId, out viewAfter))
            {
                var results = m_tsDataContext.DataContext.GetViewAfterDate(viewAfter.DateCreated).ToList();
                if (results.Count > 0)
                {
                    if (GetView(results.First().ViewId, out view)) success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Looks an item up by its integer IdentityId instead of its Guid, with the same
        /// content-resolution rule as Get.
        /// </summary>
        internal bool GetByIdentityId(int identityId, out InformationEntity entity)
        {
            var success = false;
            entity = new InformationEntity();
            var results = (from i in m_tsDataContext.DataContext.Items where i.IdentityId == identityId select i).ToList();
            if (results.Count > 0)
            {
                var item = results.First();
                var filePathOfStoredFile = string.Empty;
                if (GetData(item, out filePathOfStoredFile))
                {
                    entity = StorageProcessor.ToInformationEntity(item, filePathOfStoredFile, false);
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// -1 marks an id with no Item row.
        /// </summary>
        internal bool GetIdentityIdById(Guid entityId, out int identityId)
        {
            var success = false;
            identityId = -1;
            var results = (from i in m_tsDataContext.DataContext.Items where i.ItemId == entityId select i).ToList();
            if (results.Count > 0)
            {
                var item = results.First();
                identityId = item.IdentityId;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Like GetAllMinimapItems, but keeps only items that resolve through Get and also fills
        /// the classification without trailing spaces, LocalUri and ThumbnailUri from the entity.
        /// </summary>
        internal List<MinimapItem> GetAllAvailableMinimapItems()
        {
            var list = new List<MinimapItem>();
            var result = m_tsDataContext.DataContext.GetAllAvailableMinimapItems();
            foreach (var item in result)
            {
                var entity = new InformationEntity();
                if (Get(item.ItemId, out entity))
                {
                    var i = new MinimapItem();
                    i.EntityId = item.ItemId;
                    i.IdentityId = item.ItemIdentityId;
                    var data = new SqlString(item.Position);
                    var data2 = new SqlChars(data);
                    var sqlGeo = SqlGeometry.STPolyFromText(data2, 0);
                    var points = SqlGeometryHelper.GetPointsFromSqlGeometry(sqlGeo);
                    var p1 = points[0];
                    var p2 = points[2];
                    i.x1 = p1.X;
                    i.y1 = p1.Y;
                    i.x2 = p2.X;
                    i.y2 = p2.Y;
                    i.DateCreated = item.DateCreated;
                    i.Classification = item.Classification.TrimEnd(' ');
                    if(entity.LocalUri != null) 
                        i.LocalUri = entity.LocalUri;
                    if(entity.ThumbnailUri !=null)
                        i.ThumbnailUri = entity.ThumbnailUri;
                    list.Add(i);
                }
            }
            return list;
        }

        /// <summary>
        /// Applies a changed entity: renames it first, then updates ThumbnailUri, the item's
        /// LocalUri (the entity's GlobalUri, as ToInformationEntity fills it) and Classification
        /// where they differ after trailing spaces are removed. A ThumbnailUri or a GlobalUri
        /// also fills a null stored value.
        /// The result is true when any of these fields changed or when the name changed.
        /// </summary>
        internal bool Update(InformationEntity updatedEntity)
        {
            var success=false;
            var messageOfDisplayNameChanged = string.Empty;
            // Rename submits its own change, so a new name is saved even if nothing below changes.
            Rename(updatedEntity.InformationEntityId, updatedEntity.DisplayName.TrimEnd(' '),out messageOfDisplayNameChanged);
           var items=m_tsDataContext.DataContext.Items.Where(i => i.ItemId == updatedEntity.InformationEntityId).ToList();
           if (items.Count > 0)
           {
               var item = items.First();
               var pendingChanges = false;
               if (updatedEntity.ThumbnailUri != null)
               {
                    if (item.ThumbnailUri == null || updatedEntity.ThumbnailUri.TrimEnd(' ') != item.ThumbnailUri.TrimEnd(' '))
                    {
                        item.ThumbnailUri = updatedEntity.ThumbnailUri;
                        pendingChanges = true;
                    }
               }
               if (updatedEntity.GlobalUri != null)
               {
                   if (item.LocalUri != null)
                   {
                       if (updatedEntity.GlobalUri.TrimEnd(' ') != item.LocalUri.TrimEnd(' '))
                       {
                           item.LocalUri = updatedEntity.GlobalUri;
                           pendingChanges = true;
                       }
                   }
                   else
                   {
                       item.LocalUri = updatedEntity.GlobalUri;
                       pendingChanges = true;
                   }
               }
                    // Classification must be non-null on both sides, since it is trimmed without a
                    // null check.
                    if (updatedEntity.Classification.TrimEnd(' ') != item.Classification.TrimEnd(' '))
                   {
                       item.Classification = updatedEntity.Classification;
                       pendingChanges = true;
                   }
                   if (pendingChanges)
                   {
                       m_tsDataContext.DataContext.SubmitChanges();
                       success = true;
                   }
           }
           // Rename hands back the old name, so a difference means the name changed: old "Draft"
           // and new "Final" give true even when no other field changed.
           if (messageOfDisplayNameChanged.TrimEnd(' ') != updatedEntity.DisplayName.TrimEnd(' '))
                success = true;
          return success;
        }

        /// <summary>
        /// Replaces an item's content: the bytes are decoded with the named encoding, written to a
        /// temporary .html file and stored under a new local URI, and the Item and every triple
        /// whose subject was the old URI are moved to the new URI in one SubmitChanges. Triples
        /// that use the old URI as predicate or object keep it, and the old stored content is not
        /// removed.
        /// </summary>
        internal bool UpdateFile(Guid entityId, byte[] fileDataArray, string encoding, out string updatedLocalUri)
        {
            var result=false;
            updatedLocalUri = String.Empty;
            var items=m_tsDataContext.DataContext.Items.Where(i=>i.ItemId==entityId).ToList();
            if (items.Count > 0)
            {
                var item = items.First();

                var tempGuid = Guid.NewGuid();
                var tempFilePath = Path.GetTempPath() + "\\" + tempGuid + ".html";
                // Encoding.GetEncoding throws for an unknown name before any file is written.
                var enc = Encoding.GetEncoding(encoding);
                var str = enc.GetString(fileDataArray);
                File.WriteAllText(tempFilePath, str, enc);
                var newLocalUri=String.Empty;
                if (m_fsDataContext.TryRememberLocalFile(tempFilePath, out newLocalUri))
                {
                    var oldLocalUri = item.LocalUri;
                    item.LocalUri = newLocalUri;
                    // Only subject URIs are rewritten; the query is for exact matches on the old
                    // local URI.
                    var triples = m_tsDataContext.DataContext.Triples.Where(t => t.SubjectUri == oldLocalUri).ToList();
                    foreach (var triple in triples)
                    {
                        triple.SubjectUri = newLocalUri;
                    }
                    m_tsDataContext.DataContext.SubmitChanges();
                    updatedLocalUri = newLocalUri;
                    result = true;
                }
                File.Delete(tempFilePath);
            }
            return result;
        }
    }
}
