using DaldaLor.ContextPlatform.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Windows;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    [ServiceContract]
    public interface IContextProcessor
    {
        [OperationContract]
        int Count();

        Rect Extent { get; }

        [OperationContract]
        bool Forget(InformationEntity entity);

        /// <summary>
        /// Removes all entities
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool ForgetAll();

        /// <summary>
        /// Removes a triple from an entity
        /// </summary>
        /// <param name="storageTriple"></param>
        /// <returns></returns>
        [OperationContract]
        bool ForgetTriple(StorageTriple storageTriple);

        /// <summary>
        /// Retrieves entity by its unique ID
        /// </summary>
        /// <param name="entityId"></param>
        /// <returns></returns>
        [OperationContract]
        bool Get(Guid entityId, out InformationEntity entity);

        /// <summary>
        /// Retrieves all actions for an entity
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="actions"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetActions(Guid entityId, out ObservableCollection<StorageAction> actions);

        /// <summary>
        /// Returns every entity
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        ObservableCollection<InformationEntity> GetAll();

        /// <summary>
        /// Retrieves all information entities in a minimap item form
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        ObservableCollection<MinimapItem> GetAllMinimapItems();

        /// <summary>
        /// Gets entities before a date which have intersected with the 'extent'
        /// </summary>
        /// <param name="extent"></param>
        /// <param name="dateBefore"></param>
        /// <returns></returns>
        [OperationContract]
        List<MinimapItem> GetAllMinimapItemsBeforeDate(Rect extent, DateTime dateBefore);

        /// <summary>
        /// Returns a direct URI to the data
        /// </summary>
        /// <param name="uncPath"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetData(InformationEntity entity, out string uncPath);

        /// <summary>
        /// Gets entities of any position which intersect with the 'viewport' before a given date
        /// </summary>
        /// <param name="viewport"></param>
        /// <param name="dateBefore"></param>
        /// <returns></returns>
        [OperationContract]
        Dictionary<InformationEntity, MinimapItem> GetEntitiesWithinTemporaryViewportBeforeDate(StorageRectangle viewport, DateTime dateBefore);

        /// <summary>
        /// Gets all entity minimap items for the associated view
        /// </summary>
        /// <param name="workspaceViewId"></param>
        /// <param name="entities"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetEntitiesWithinViewportById(Guid workspaceViewId, DateTime dateBefore, out ObservableCollection<InformationEntity> entities);

        /// <summary>
        /// Gets entities which are intersected with a given rectangle before a given date
        /// </summary>
        /// <param name="position"></param>
        /// <param name="beforeDate"></param>
        /// <param name="entitiesIds"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetIntersectedEntitiesBeforeDate(StorageRectangle position, DateTime beforeDate, out ArrayOfGuid entitiesIds);

        [OperationContract]
        bool GetKeyphrases(Guid entityId, int count, out ObservableCollection<Keyphrase> keyphrases);

        /// <summary>
        /// Gets the latest position state for an entity
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetLatestPosition(Guid entityId, out StorageRectangle position);

        /// <summary>
        /// Gets the position of an entity before a set date
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="beforeDate"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetLatestPositionBeforeDate(Guid entityId, DateTime beforeDate, ref StorageRectangle position);

        /// <summary>
        /// Gets the latest used view
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetLatestView(ref WorkspaceViewItem view);

        /// <summary>
        /// Gets all the views sorted by 'date brought forward' in descending order
        /// </summary>
        /// <param name="quantity"></param>
        /// <param name="views"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetTopViews(int quantity, out ObservableCollection<WorkspaceViewItem> views);

        /// <summary>
        /// Gets all the triples about the entity
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="triples"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetTriples(Guid entityId, out ObservableCollection<StorageTriple> triples);

        /// <summary>
        /// Returns workspace view item by its unique ID.
        /// </summary>
        /// <param name="workspaceViewId"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        [OperationContract]
        bool GetView(Guid workspaceViewId, out WorkspaceViewItem view);

        [OperationContract]
        bool GetViewAfterView(Guid workspaceViewAfterId, out WorkspaceViewItem view);

        [OperationContract]
        bool GetViewBeforeView(Guid workspaceViewBeforeId, out WorkspaceViewItem view);

        /// <summary>
        /// Links two entities together
        /// </summary>
        /// <param name="entity1Id"></param>
        /// <param name="entity2Id"></param>
        /// <param name="linkId"></param>
        /// <returns></returns>
        [OperationContract]
        bool Link(Guid entity1Id, Guid entity2Id, string description, double score, Guid linkLabelId, out Guid linkId);

        /// <summary>
        /// The count of any correctly specified entities that are linked
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        [OperationContract]
        bool LinkedCount(Guid entityId, out double count);

        /// <summary>
        /// Publishes an entity object forward in time
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entityId"></param>
        /// <returns></returns>
        [OperationContract]
        bool Publish(InformationEntity entity, DateTime dateCreated, ref Guid entityId);

        /// <summary>
        /// Publishes a new triple
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="predicateNode"></param>
        /// <param name="objectNode"></param>
        /// <param name="tripleId"></param>
        /// <returns></returns>
        [OperationContract]
        bool PublishTriple(Guid entityId, TripleNode predicateNode, TripleNode objectNode, out Guid tripleId);

        /// <summary>
        /// Records an "entity created" action to an entity
        /// </summary>
        /// <param name="entityId"></param>
        /// <returns></returns>
        [OperationContract]
        bool RecordCreateAction(Guid entityId);

        /// <summary>
        /// Gets all entities who have the same biggest parent as a given entity
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="relatedEntities"></param>
        /// <returns></returns>
        [OperationContract]
        bool Related(Guid entityId, out ObservableCollection<InformationEntity> relatedEntities);

        /// <summary>
        /// Remembers an entity and archives a copy
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        [OperationContract]
        bool Remember(string filePath, DateTime dateCreated, out InformationEntity entity);

        /// <summary>
        /// Records an "entity opened" action on an entity
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        [OperationContract]
        bool RememberEntityOpenedAction(Guid entityId, out StorageAction action);

        /// <summary>
        /// Records the current view as the latest one
        /// </summary>
        /// <param name="area"></param>
        /// <param name="zoomFactor"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        [OperationContract]
        void RememberLatestView(StorageRectangle area, string displayName, string thumbnailUri, bool userCreated, double zoomFactor, double offsetX, double offsetY);

        /// <summary>
        /// Records a link label that can be displayed when two create two entities are linked together
        /// </summary>
        /// <param name="labelDisplayName"></param>
        /// <param name="linkLabelId"></param>
        /// <returns></returns>
        [OperationContract]
        bool RememberLinkLabel(string labelDisplayName, out Guid linkLabelId);

        /// <summary>
        /// Records a new position for an entity
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="polygon"></param>
        [OperationContract]
        void RememberPosition(Guid entityId, StorageRectangle polygon, DateTime dateCreated);

        /// <summary>
        /// Remembers a web page entity
        /// </summary>
        /// <param name="webPageUrl"></param>
        /// <param name="dateCreated"></param>
        /// <param name="firstPosition"></param>
        /// <param name="entityId"></param>
        /// <returns></returns>
        [OperationContract]
        bool RememberWebPage(string webPageUrl, DateTime dateCreated, WebPageMetadata meta, StorageRectangle firstPosition, out Guid entityId);

        /// <summary>
        /// Changes the display name for an entity
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="displayName"></param>
        /// <returns></returns>
        [OperationContract]
        bool Rename(Guid entityId, string displayName);

        /// <summary>
        /// Gets information entities based on a search phrase.
        /// </summary>
        /// <param name="textQuery"></param>
        /// <param name="maxResults"></param>
        /// <returns></returns>
        [OperationContract]
        ObservableCollection<InformationEntity> Search(string textQuery, int maxResults, bool includeDisplayNames);

        /// <summary>
        /// Returns similar results to a given entity
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        [OperationContract]
        bool Similar(InformationEntity entity, int maxResults, out ObservableCollection<SimilarResultSet> results);

        /// <summary>
        /// The count of any correctly specified entities that are similar
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        [OperationContract]
        bool SimilarCount(Guid entityId, out double count);

        /// <summary>
        /// Toggles whether this information entity is 'favourited', aka 'starred'
        /// </summary>
        /// <param name="entityId"></param>
        /// <returns></returns>
        [OperationContract]
        bool ToggleStarSticker(Guid entityId);

        /// <summary>
        /// Adds another Intelligible Label that describes what an Information Component is supposed to be
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="meaning"></param>
        /// <returns></returns>
        [OperationContract]
        bool TreatAs(Guid entityId, string meaning);

        /// <summary>
        /// Updates an entity
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        [OperationContract]
        bool Update(InformationEntity entity);

        /// <summary>
        /// Updates a triple
        /// </summary>
        /// <param name="triple"></param>
        /// <returns></returns>
        [OperationContract]
        bool UpdateTriple(StorageTriple triple);

        /// <summary>
        /// Updates an existing workspace view with new details that have been selected manually
        /// </summary>
        /// <param name="workspaceViewId"></param>
        /// <param name="userPinned"></param>
        /// <param name="dateUpdated"></param>
        /// <param name="newDisplayName"></param>
        /// <returns></returns>
        [OperationContract]
        bool UpdateView(Guid workspaceViewId, bool userPinned, DateTime dateUpdated, string newDisplayName);
    }
}
