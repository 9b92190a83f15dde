/*
 * Records what users do with information entities as SemanticAction records in the semantic store.
 * Each Record method first checks that its entity exists through the shared data context. It then
 * has CreateAction build and validate an action of one fixed type, and hands the result to
 * RememberAction for storage. The Publish, Topics.Create, WebPages.Pin and Files.Remember
 * recorders are dated with the entity's own creation time and store at most one action of their
 * type per entity. GenerateCreateActionForEntity picks one of those three from the entity's
 * classification. All other recorders are stamped with the current time and store a new record on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    class SemanticActionProcessor
    {
        /// <summary>
        /// The one store used for entity lookups, existing-action queries, position checks and
        /// writes. It is set once in the constructor and shared by every method.
        /// </summary>
        private SemanticStorageDataContext m_semanticStorageDataContext;

        internal SemanticActionProcessor(SemanticStorageDataContext semanticStorageDataContext)
        {
            m_semanticStorageDataContext = semanticStorageDataContext;
        }

        /// <summary>
        /// Timestamps the action with DateTime.Now, which is local time, and defers everything else
        /// to the dated overload. The recorders that log user interactions (stars, open, comment,
        /// link, move and so on) go through this overload.
        /// </summary>
        internal bool CreateAction(Guid entityId, string actionType, Guid? entity2Id, Guid? tripleId, Guid? oldGeometryPositionId, Guid? newGeometryPositionId, Guid? oldGeographyPositionId, Guid? newGeographyPositionId, string textValue, out SemanticAction action)
        {
            return CreateAction(entityId, DateTime.Now, actionType, entity2Id, tripleId, oldGeometryPositionId, newGeometryPositionId, oldGeographyPositionId, newGeographyPositionId, textValue, out action);
        }

        /// <summary>
        /// Only builds and validates the action; it never writes to the store. The action is always
        /// assigned, even when the method returns false. Callers must check the result before
        /// passing the action to RememberAction.
        /// </summary>
        internal bool CreateAction(Guid entityId, DateTime dateCreated, string actionType, Guid? entity2Id, Guid? tripleId, Guid? oldGeometryPositionId, Guid? newGeometryPositionId, Guid? oldGeographyPositionId, Guid? newGeographyPositionId, string textValue, out SemanticAction action)
        {
            bool success = false;
            bool storeAction = false;

            // A fresh id is generated on every call, so two calls with identical arguments still
            // produce two distinct actions.
            Guid actionId = Guid.NewGuid();

            action = new SemanticAction();
            action.ActionId = actionId;
            action.ItemId = entityId;
            action.ActionType = actionType;
            action.DateCreated = dateCreated;

            // Action types are matched with ordinary string equality, which is case-sensitive. A
            // type that differs only in case or padding from a known constant falls through to the
            // generic branch at the end.
            if (actionType == Constants.Actions.Topics.Create)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.Forget)
            {
                // For Forget, the text is the classification the caller supplies, kept so the
                // record still says what kind of entity was forgotten.
                action.TextValue = textValue;
                storeAction = true;
            }
            else if (actionType == Constants.Actions.WebPages.Pin)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.Files.Remember)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.Comment || actionType == Constants.Actions.AddTriple)
            {
                // required
                if (tripleId.HasValue)
                {
                    // Comment and AddTriple must carry a triple id. Without one, storeAction stays
                    // false and the method returns false.
                    action.TripleId = tripleId.Value;
                    storeAction = true;
                }
            }
            else if (actionType == Constants.Actions.ExploreLinked)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.ExploreSimilar)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.Link)
            {
                // required
                if (entity2Id.HasValue)
                {
                    // Link must carry the second entity id. It becomes Item2Id, while ItemId holds
                    // the first entity.
                    action.Item2Id = entity2Id.Value;
                    storeAction = true;
                }
            }
            else if (actionType == Constants.Actions.Move)
            {
                // both are required
                if (oldGeometryPositionId.HasValue && newGeometryPositionId.HasValue)
                {
                    // The ids are assigned as nullable values because both were checked just
                    // above. If either is missing, nothing is set and the method returns false.
                    action.OldGeometryPositionTripleId = oldGeometryPositionId;
                    action.NewGeometryPositionTripleId = newGeometryPositionId;
                    storeAction = true;
                }
            }
            else if (actionType == Constants.Actions.Open)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.Overview)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.Rename)
            {
                // For Rename, the text is the old display name passed by RecordEntityRenamed, so
                // the earlier name stays recoverable from the action log.
                action.TextValue = textValue;
                storeAction = true;
            }
            else if (actionType == Constants.Actions.Stickers.AddStar)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.Stickers.RemoveStar)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.TreatAs)
            {
                // For TreatAs, the text is the new classification passed by RecordTreatAs.
                action.TextValue = textValue;
                storeAction = true;
            }
            else if (actionType == Constants.Actions.Publish)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.NavigatedToEntity)
            {
                storeAction = true;
            }
            else if (actionType == Constants.Actions.SearchedFor)
            {
                // For SearchedFor, the text is the query. It is copied even when null or empty,
                // and the action is accepted either way.
                action.TextValue = textValue;
                // optional:
                storeAction = true;
            }
            else
            {
                // Any unrecognised type is recorded as GenericAction instead of being rejected, so
                // the method still returns true. The local is also overwritten, so the caller's
                // original type string is not kept on the action.
                action.ActionType = actionType = Constants.Actions.GenericAction;
                // Only non-empty text is copied here, so a null or empty string leaves TextValue
                // at its default.
                if (textValue != null && textValue.Length > 0)
                    action.TextValue = textValue;
                // optional
                storeAction = true;
            }

            // success mirrors storeAction. The only false outcomes are Comment/AddTriple without a
            // triple id, Link without a second entity, or Move without both geometry ids.
            if (storeAction)
                success = true;

            return success;
        }

        /// <summary>
        /// Records at most one Publish action per entity. It returns false when the entity is
        /// missing or a Publish action already exists. It also returns false when RememberAction
        /// fails.
        /// </summary>
        internal bool RecordEntityPublished(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            // The entity must exist; otherwise the method returns false and the out action is the
            // empty instance created above.
            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                // The action is dated with the entity's own DateCreated, not the current time. A
                // Publish action recorded later therefore lines up with when the entity came into
                // being.
                bool create = CreateAction(entityId, informationEntity.DateCreated, Constants.Actions.Publish, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;

                    List<StorageAction> entityActions = new List<StorageAction>();
                    bool alreadyCreated = false;
                    // If GetActions returns false, alreadyCreated stays false and the action is
                    // stored. A failed query is treated the same as no earlier actions.
                    if (m_semanticStorageDataContext.GetActions(entityId, out entityActions))
                    {
                        // Despite the variable name, this collects earlier Publish actions. Stored
                        // types are trimmed of trailing spaces first, so a space-padded stored
                        // value still equals the constant.
                        List<StorageAction> existingTopicCreateActions = entityActions.Where(a => a.ActionType.TrimEnd(' ') == Constants.Actions.Publish).ToList();
                        if (existingTopicCreateActions.Count > 0)
                            alreadyCreated = true;
                    }

                    // When a matching action already exists, nothing is written and false is
                    // returned. The out action is still populated but was never stored.
                    if (!alreadyCreated)
                        success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Same flow as RecordEntityPublished, but for Topics.Create. A topic gets one creation
        /// action dated with the entity's DateCreated, and repeated calls after the first return
        /// false.
        /// </summary>
        internal bool RecordTopicCreated(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, informationEntity.DateCreated, Constants.Actions.Topics.Create, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;

                    List<StorageAction> entityActions = new List<StorageAction>();
                    bool alreadyCreated = false;
                    // Existing actions of this entity are scanned so the creation action is
                    // written only once.
                    if (m_semanticStorageDataContext.GetActions(entityId, out entityActions))
                    {
                        List<StorageAction> existingTopicCreateActions = entityActions.Where(a => a.ActionType.TrimEnd(' ') == Constants.Actions.Topics.Create).ToList();
                        if (existingTopicCreateActions.Count > 0)
                            alreadyCreated = true;
                    }

                    if (!alreadyCreated)
                        success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Same one-time flow, but for WebPages.Pin. GenerateCreateActionForEntity also routes
        /// Person entities here.
        /// </summary>
        internal bool RecordWebPagePinned(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, informationEntity.DateCreated, Constants.Actions.WebPages.Pin, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    List<StorageAction> entityActions = new List<StorageAction>();
                    bool alreadyCreated = false;

                    if (m_semanticStorageDataContext.GetActions(entityId, out entityActions))
                    {
                        // The list holds earlier Pin actions, compared after trimming trailing
                        // spaces from the stored type.
                        List<StorageAction> existingTopicCreateActions = entityActions.Where(a => a.ActionType.TrimEnd(' ') == Constants.Actions.WebPages.Pin).ToList();
                        if (existingTopicCreateActions.Count > 0)
                            alreadyCreated = true;
                    }

                    if (!alreadyCreated)
                        success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Same one-time flow, but for Files.Remember. GenerateCreateActionForEntity uses it for
        /// every file-like classification and for any unmatched one.
        /// </summary>
        internal bool RecordFileRemembered(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, informationEntity.DateCreated, Constants.Actions.Files.Remember, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;

                    List<StorageAction> entityActions = new List<StorageAction>();
                    bool alreadyCreated = false;
                    if (m_semanticStorageDataContext.GetActions(entityId, out entityActions))
                    {
                        // The list holds earlier Remember actions; any match means the entity's
                        // creation was already logged.
                        List<StorageAction> existingTopicCreateActions = entityActions.Where(a => a.ActionType.TrimEnd(' ') == Constants.Actions.Files.Remember).ToList();
                        if (existingTopicCreateActions.Count > 0)
                            alreadyCreated = true;
                    }

                    if (!alreadyCreated)
                        success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Unlike the creation recorders, there is no duplicate check. Every call that finds the
        /// entity stores another AddStar action stamped with the current time.
        /// </summary>
        internal bool RecordStarAdded(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.Stickers.AddStar, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Stores a RemoveStar action on each call. It does not check that a star was added before,
        /// so add/remove pairs are not enforced here.
        /// </summary>
        internal bool RecordStarRemoved(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.Stickers.RemoveStar, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Each open of an existing entity adds one Open action, stamped with the current time.
        /// </summary>
        internal bool RecordEntityOpened(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.Open, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// The comment triple id is required by CreateAction. Because it arrives as a non-nullable
        /// Guid it always has a value, so creation cannot fail on that check.
        /// </summary>
        internal bool RecordEntityCommented(Guid entityId, Guid commentTripleId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                // The triple id goes in the tripleId slot; every other optional id is null and the
                // text is empty.
                bool create = CreateAction(entityId, Constants.Actions.Comment, null, commentTripleId, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Links the entity to the triple just added to it, through the AddTriple branch, which
        /// requires the triple id.
        /// </summary>
        internal bool RecordAddedTripleToEntity(Guid entityId, Guid tripleId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.AddTriple, null, tripleId, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Stores a NavigatedToEntity action for an existing entity on every call, with no
        /// deduplication.
        /// </summary>
        internal bool RecordNavigatedToEntity(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.NavigatedToEntity, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Searches are not tied to an entity, so no lookup is done. The action's ItemId is
        /// Guid.Empty and the query travels as TextValue.
        /// </summary>
        internal bool RecordSearchedFor(string textQuery, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            bool create = CreateAction(Guid.Empty, Constants.Actions.SearchedFor, null, null, null, null, null, null, textQuery, out action);

            if (create)
            {
                Guid actionId = Guid.Empty;
                success = m_semanticStorageDataContext.RememberAction(action, out actionId);
            }

            return success;
        }

        /// <summary>
        /// Both entities must exist in the store. If either lookup fails, nothing is created and
        /// false is returned.
        /// </summary>
        internal bool RecordEntityLinkedWith(Guid entity1Id, Guid entity2Id, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entity1Id, out informationEntity))
            {
                InformationEntity informationEntity2 = new InformationEntity();
                if (m_semanticStorageDataContext.Get(entity2Id, out informationEntity2))
                {
                    // The first entity is the action's subject and the second goes into Item2Id.
                    // Swapping the arguments therefore records the link under the other entity.
                    bool create = CreateAction(entity1Id, Constants.Actions.Link, entity2Id, null, null, null, null, null, string.Empty, out action);

                    if (create)
                    {
                        Guid actionId = Guid.Empty;
                        success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// The caller passes the old name, not the new one, so the name being replaced is what ends
        /// up in TextValue.
        /// </summary>
        internal bool RecordEntityRenamed(Guid entityId, string oldDisplayName, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.Rename, null, null, null, null, null, null, oldDisplayName, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Stores an ExploreSimilar action for an existing entity each time it is called.
        /// </summary>
        internal bool RecordExploreSimilar(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.ExploreSimilar, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Stores an ExploreLinked action for an existing entity each time it is called.
        /// </summary>
        internal bool RecordExploreLinked(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.ExploreLinked, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Stores an Overview action for an existing entity each time it is called.
        /// </summary>
        internal bool RecordEntityOverviewed(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.Overview, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Stores a GenericAction for an existing entity. The empty text means no TextValue is
        /// attached.
        /// </summary>
        internal bool RecordGenericAction(Guid entityId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.GenericAction, null, null, null, null, null, null, string.Empty, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// Stores a TreatAs action carrying the new classification as TextValue. The entity's
        /// stored classification itself is not changed here.
        /// </summary>
        internal bool RecordTreatAs(Guid entityId, string newClassification, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                bool create = CreateAction(entityId, Constants.Actions.TreatAs, null, null, null, null, null, null, newClassification, out action);

                if (create)
                {
                    Guid actionId = Guid.Empty;
                    success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                }
            }

            return success;
        }

        /// <summary>
        /// The entity, the new position and the old position must all pass their checks, in that
        /// order. Any failure stops the method before an action is built, and false is returned.
        /// </summary>
        internal bool RecordEntityMoved(Guid entityId, Guid oldEntityPositionId, Guid newEntityPositionId, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                if (m_semanticStorageDataContext.IsGeometryPositionValid(newEntityPositionId))
                {
                    if (m_semanticStorageDataContext.IsGeometryPositionValid(oldEntityPositionId))
                    {
                        // The ids go into the geometry slots of CreateAction, which requires both
                        // for a Move. They end up in OldGeometryPositionTripleId and
                        // NewGeometryPositionTripleId.
                        bool create = CreateAction(entityId, Constants.Actions.Move, null, null, oldEntityPositionId, newEntityPositionId, null, null, string.Empty, out action);

                        if (create)
                        {
                            Guid actionId = Guid.Empty;
                            success = m_semanticStorageDataContext.RememberAction(action, out actionId);
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Backfills the single creation action an entity should have, chosen from its
        /// classification. It returns true whenever the entity exists, even if the chosen recorder
        /// stored nothing because the action was already there.
        /// </summary>
        internal bool GenerateCreateActionForEntity(Guid entityId)
        {
            bool success = false;
            InformationEntity informationEntity = new InformationEntity();

            if (m_semanticStorageDataContext.Get(entityId, out informationEntity))
            {
                // Classification is trimmed of trailing spaces before matching, so a space-padded
                // stored value still equals the constants. It must be non-null, since TrimEnd is
                // called on it directly.
                string meaning = informationEntity.Classification.TrimEnd(' ');
                // File, Book, Image, Presentation, Spreadsheet, TextDocument and any unmatched
                // classification all map to file. Topic maps to topic, and both WebPage and Person
                // map to webPage. For example, a Person entity ends up with one WebPages.Pin
                // action dated at its creation.
                EntityTypeTemp itemType = EntityTypeTemp.file;
                if (meaning == Constants.Meanings.File)
                    itemType = EntityTypeTemp.file;
                else if (meaning == Constants.Meanings.Book)
                    itemType = EntityTypeTemp.file;
                else if (meaning == Constants.Meanings.Image)
                    itemType = EntityTypeTemp.file;
                else if (meaning == Constants.Meanings.Presentation)
                    itemType = EntityTypeTemp.file;
                else if (meaning == Constants.Meanings.Spreadsheet)
                    itemType = EntityTypeTemp.file;
                else if (meaning == Constants.Meanings.TextDocument)
                    itemType = EntityTypeTemp.file;
                else if (meaning == Constants.Meanings.Topic)
                    itemType = EntityTypeTemp.topic;
                else if (meaning == Constants.Meanings.WebPage)
                    itemType = EntityTypeTemp.webPage;
                else if (meaning == Constants.Meanings.Person)
                    itemType = EntityTypeTemp.webPage;
                else
                    itemType = EntityTypeTemp.file;

                SemanticAction action = new SemanticAction();
                // The recorder's own result is ignored, so a duplicate skip or a storage failure
                // still leaves success true. Because those recorders deduplicate, calling this
                // method repeatedly stores the creation action only once.
                switch (itemType)
                {
                    case EntityTypeTemp.file:
                        RecordFileRemembered(entityId, out action);
                        success = true;
                        break;
                    case EntityTypeTemp.topic:
                        RecordTopicCreated(entityId, out action);
                        success = true;
                        break;
                    case EntityTypeTemp.webPage:
                        RecordWebPagePinned(entityId, out action);
                        success = true;
                        break;
                }
            }

            return success;
        }

        /// <summary>
        /// Unlike the other entity recorders, it does not look the entity up. The Forget action is
        /// stored whether or not Get would still find the entity, with the caller's classification
        /// kept as TextValue.
        /// </summary>
        internal bool RecordEntityForgotten(Guid entityId, string classification, out SemanticAction action)
        {
            bool success = false;
            action = new SemanticAction();
            InformationEntity informationEntity = new InformationEntity();

            // The caller supplies the classification, since nothing is read from the store here.
            bool create = CreateAction(entityId, Constants.Actions.Forget, null, null, null, null, null, null, classification, out action);

            if (create)
            {
                Guid actionId = Guid.Empty;
                success = m_semanticStorageDataContext.RememberAction(action, out actionId);
            }

            return success;
        }
    }
}
