/*
 * Builds InformationEntity objects for web pages, tasks and topics, and updates a stored web page
 * through a ContextProcessor. Each constructor gives the entity a new Guid and derives its
 * GlobalUri from a kind string and that Guid through RuleProcessor. It then attaches
 * StorageTriples whose subject is that GlobalUri, starting with a means triple whose object is
 * also written to Classification. Task and topic go through the shared ConstructEntity and
 * AddTriple helpers, while the web page builds its triples inline. UpdateWebPage instead works on
 * an entity the processor already holds.
 */
using System;
using System.Collections.ObjectModel;
using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.ContextProcessorService.Rules;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    public static class ContextProcessorExtensions
    {
        /// <summary>
        /// Uses the full URL text as the display name and "WebPage" as the kind for the URI; the
        /// passed dateCreated stamps only the entity, while each triple gets DateTime.Now.
        /// </summary>
        public static InformationEntity ConstructWebPage(this ContextProcessor m_contextProcessor, Uri url, DateTime dateCreated)
        {
            var webPageEntity = new InformationEntity();
            webPageEntity.InformationEntityId = Guid.NewGuid();
            webPageEntity.DisplayName = url.ToString();
            webPageEntity.DateCreated = dateCreated;
            string localUriForWebPageEntity = string.Empty;
            localUriForWebPageEntity = RuleProcessor.GenerateLocalUriForInformationEntity("WebPage", webPageEntity.InformationEntityId);
            webPageEntity.GlobalUri = localUriForWebPageEntity;
            webPageEntity.Triples = new ObservableCollection<StorageTriple>();

            // triple: means
            StorageTriple tripleMeans = new StorageTriple();
            tripleMeans.DateCreated = DateTime.Now;
            tripleMeans.InternalStorageTripleId = Guid.NewGuid();
            tripleMeans.Subject = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = localUriForWebPageEntity };
            tripleMeans.Predicate = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Means };
            tripleMeans.Object = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Meanings.WebPage};
            webPageEntity.Triples.Add(tripleMeans);

            // triple: base url
            StorageTriple tripleBaseUrl = new StorageTriple();
            tripleBaseUrl.DateCreated = DateTime.Now;
            tripleBaseUrl.InternalStorageTripleId = Guid.NewGuid();
            tripleBaseUrl.Subject = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = localUriForWebPageEntity };
            tripleBaseUrl.Predicate = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Properties.BaseUrl };
            // Only the host part of the URL goes into the base URL, so a URL with a host, path and
            // query yields just its host name here, while the web URL triple below keeps the full
            // string.
            tripleBaseUrl.Object = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = url.Host };
            webPageEntity.Triples.Add(tripleBaseUrl);

            // triple: web url
            StorageTriple tripleWebUrl = new StorageTriple();
            tripleWebUrl.DateCreated = DateTime.Now;
            tripleWebUrl.InternalStorageTripleId = Guid.NewGuid();
            tripleWebUrl.Subject = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = localUriForWebPageEntity };
            tripleWebUrl.Predicate = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = Constants.Properties.WebUrl };
            tripleWebUrl.Object = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = (url.ToString())};
            webPageEntity.Triples.Add(tripleWebUrl);

            webPageEntity.Classification = Constants.Meanings.WebPage;
            return webPageEntity;
        }
        /// <summary>
        /// Description, author, assignee and status are added as text-literal triples after the
        /// means triple that ConstructEntity adds.
        /// </summary>
        public static InformationEntity ConstructTask(this ContextProcessor m_contextProcessor, string displayName, string details, string author, string assignee, bool isDone, DateTime dateCreated)
        {
            var taskEntity = ConstructEntity("Task", displayName, dateCreated, Constants.Meanings.Task);

            // triples: description, author, assignee and status
            AddTriple(taskEntity, Constants.Meanings.Tasks.Description, TripleNodeType.TextLiteral, details);
            AddTriple(taskEntity, Constants.Meanings.Relationships.Author, TripleNodeType.TextLiteral, author);
            AddTriple(taskEntity, Constants.Meanings.Relationships.Assignee, TripleNodeType.TextLiteral, assignee);
            // The status is stored as the text of bool.ToString, so "True" or "False".
            AddTriple(taskEntity, Constants.Meanings.Tasks.IsDone, TripleNodeType.TextLiteral, isDone.ToString());
            return taskEntity;
        }
        public static InformationEntity ConstructTopic(this ContextProcessor m_contextProcessor, string displayName)
        {
            // Topics carry only the means triple and are dated with the current time.
            return ConstructEntity("Topic", displayName, DateTime.Now, Constants.Meanings.Topic);
        }
        /// <summary>
        /// GlobalUri and the Triples collection must be set before AddTriple runs, because
        /// AddTriple reads GlobalUri as the subject and adds to Triples.
        /// </summary>
        private static InformationEntity ConstructEntity(string kind, string displayName, DateTime dateCreated, string meaning)
        {
            var entity = new InformationEntity();
            entity.InformationEntityId = Guid.NewGuid();
            entity.DisplayName = displayName;
            entity.DateCreated = dateCreated;
            entity.GlobalUri = RuleProcessor.GenerateLocalUriForInformationEntity(kind, entity.InformationEntityId);
            entity.Triples = new ObservableCollection<StorageTriple>();

            // triple: means
            AddTriple(entity, Constants.Means, TripleNodeType.Entity, meaning);
            entity.Classification = meaning;
            return entity;
        }
        /// <summary>
        /// Subject and predicate are always Entity nodes; only the object's node type is chosen by
        /// the caller, and each triple gets its own Guid and the current time.
        /// </summary>
        private static void AddTriple(InformationEntity entity, string predicate, TripleNodeType objectType, string value)
        {
            StorageTriple triple = new StorageTriple();
            triple.DateCreated = DateTime.Now;
            triple.InternalStorageTripleId = Guid.NewGuid();
            triple.Subject = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = entity.GlobalUri };
            triple.Predicate = new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = predicate };
            triple.Object = new TripleNode() { NodeType = objectType, TextValue = value };
            entity.Triples.Add(triple);
        }
        /// <summary>
        /// Loads the entity by id, points it at this processor and renames it both on the object
        /// and in the processor, then stores the thumbnail bytes. Returns true only when both Get
        /// and RememberThumbnail succeed; the outcome of Rename does not affect the result.
        /// </summary>
        public static bool UpdateWebPage(this ContextProcessor m_contextProcessor, Guid entityId, WebPageMetadata metadata, out InformationEntity webPageEntity)
        {
            var result = false;
            webPageEntity = null;
            if (m_contextProcessor.Get(entityId, out webPageEntity))
            {
                webPageEntity.StorageContext = m_contextProcessor;
                webPageEntity.DisplayName = metadata.DisplayName;
                m_contextProcessor.Rename(entityId, metadata.DisplayName);
                if (m_contextProcessor.RememberThumbnail(entityId, metadata.ThumbnailArray))
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
