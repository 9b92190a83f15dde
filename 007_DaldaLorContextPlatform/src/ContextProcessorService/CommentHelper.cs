/*
 * Comments on an entity: the service keeps each comment as a triple of the entity whose predicate is
 * Meanings.Comment and whose object holds the text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DaldaLor.ContextPlatform.Ontology;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    public static class CommentHelper
    {
        /// <summary>
        /// The comments of an entity, oldest first
        /// </summary>
        public static List<Comment> GetComments(InformationEntity entity, ContextProcessor storageContext)
        {
            ObservableCollection<StorageTriple> triples;
            if (!storageContext.GetTriples(entity.InformationEntityId, out triples) || triples == null) return new List<Comment>();
            return ToComments(entity.InformationEntityId, triples);
        }

        /// <summary>
        /// The comment triples among an entity's triples, oldest first
        /// </summary>
        public static List<Comment> ToComments(Guid entityId, IEnumerable<StorageTriple> triples)
        {
            return triples.Where(t => t.Predicate != null && t.Object != null && t.Predicate.TextValue != null
                                      && t.Predicate.TextValue.TrimEnd(' ') == Constants.Meanings.Comment)
                          .OrderBy(t => t.DateCreated)
                          .Select(t => new Comment() { Text = (t.Object.TextValue ?? string.Empty).TrimEnd(' '), InformationEntityId = entityId, TripleId = t.InternalStorageTripleId })
                          .ToList();
        }

        /// <summary>
        /// Stores a new comment on an entity
        /// </summary>
        public static bool SaveComment(InformationEntity entity, string text, ContextProcessor storageContext, out Comment comment)
        {
            comment = null;
            Guid tripleId;
            var predicateNode = new TripleNode() { NodeType = TripleNodeType.Uri, TextValue = Constants.Meanings.Comment };
            var objectNode = new TripleNode() { NodeType = TripleNodeType.Variable, TextValue = text };
            if (!storageContext.PublishTriple(entity.InformationEntityId, predicateNode, objectNode, out tripleId)) return false;
            comment = new Comment() { Text = text, InformationEntityId = entity.InformationEntityId, TripleId = tripleId };
            return true;
        }
    }
}
