/*
 * Converts between the service's in-memory types and their stored forms. Actions map field by
 * field in both directions, with trailing spaces cut from the action type. Triples are copied one
 * node at a time: for each of subject, predicate and object, the node type picks which of the URI,
 * variable or local-item fields holds the value, and the in-memory triple keeps that type as a
 * byte. Items become information entities, and both that conversion and LoadStorageTriples load an
 * item's subject, predicate and object triples and append them, in that order, to one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    internal static class StorageProcessor
    {
        /// <summary>
        /// Copies every action field into the stored form, renaming the four position fields.
        /// ActionType must not be null, because TrimEnd is called on it.
        /// </summary>
        public static StorageAction ToStorageAction(this SemanticAction action)
        {   
            return new StorageAction()
            {
                ActionId = action.ActionId,
                ActionType = action.ActionType.TrimEnd(' '),
                DateCreated = action.DateCreated,
                ItemId = action.ItemId,
                Item2Id = action.Item2Id,
                NewGeographyPositionId = action.NewGeographyPositionTripleId,
                NewGeometryPositionId = action.NewGeometryPositionTripleId,
                OldGeographyPositionId = action.OldGeographyPositionTripleId,
                OldGeometryPositionId = action.OldGeometryPositionTripleId,
                TripleId = action.TripleId,
                TextValue = action.TextValue
            };
        }

        /// <summary>
        /// Reverse of ToStorageAction with the same field mapping. Trimming the type again means a
        /// type read back as "move   " becomes "move".
        /// </summary>
        public static SemanticAction ToSemanticAction(this StorageAction action)
        {
            return new SemanticAction()
            {
                ActionId = action.ActionId,
                ActionType = action.ActionType.TrimEnd(' '),
                DateCreated = action.DateCreated,
                ItemId = action.ItemId,
                Item2Id = action.Item2Id,
                NewGeographyPositionTripleId = action.NewGeographyPositionId,
                NewGeometryPositionTripleId = action.NewGeometryPositionId,
                OldGeographyPositionTripleId = action.OldGeographyPositionId,
                OldGeometryPositionTripleId = action.OldGeometryPositionId,
                TripleId = action.TripleId,
                TextValue = action.TextValue,
            }; 
        }

        /// <summary>
        /// Keeps input order and returns a new list. An empty input gives an empty list, and a null
        /// input throws when the foreach starts.
        /// </summary>
        internal static List<StorageAction> ToStorageActionsList(this List<SemanticAction> actions)
        {
            List<StorageAction> result = new List<StorageAction>();
            foreach (SemanticAction action in actions)
            {
                result.Add(action.ToStorageAction());
            }

            return result;
        }

        /// <summary>
        /// Overwrites the value and node-type fields of an existing triple from a stored triple,
        /// leaving its internal id and creation date as they were.
        /// </summary>
        internal static void UpdateTriple(this Triple triple, StorageTriple storageTriple)
        {
            // Only the field for the chosen node type is written. Fields for the other types keep
            // what they held, so a subject switched from Uri to Variable still carries its old
            // URI. A node type outside the three cases leaves that position unchanged.
            switch (storageTriple.Subject.NodeType)
            {
                case TripleNodeType.Uri:
                    triple.SubjectUri = storageTriple.Subject.TextValue;
                    // The enum is kept as a byte, and ToStorageTriple compares it against the same
                    // byte casts when reading it back.
                    triple.SubjectNodeType = (byte)(TripleNodeType.Uri);
                    break;
                case TripleNodeType.Variable:
                    triple.SubjectVariable = storageTriple.Subject.TextValue;
                    triple.SubjectNodeType = (byte)(TripleNodeType.Variable);
                    break;
                case TripleNodeType.LocalItem:
                    triple.SubjectLocalItemId = storageTriple.Subject.GuidValue;
                    triple.SubjectNodeType = (byte)(TripleNodeType.LocalItem);
                    break;
            }

            switch (storageTriple.Predicate.NodeType)
            {
                case TripleNodeType.Uri:
                    triple.PredicateUri = storageTriple.Predicate.TextValue;
                    triple.PredicateNodeType = (byte)(TripleNodeType.Uri);
                    break;
                case TripleNodeType.Variable:
                    triple.PredicateVariable = storageTriple.Predicate.TextValue;
                    triple.PredicateNodeType = (byte)(TripleNodeType.Variable);
                    break;
                case TripleNodeType.LocalItem:
                    triple.PredicateLocalItemId = storageTriple.Predicate.GuidValue;
                    triple.PredicateNodeType = (byte)(TripleNodeType.LocalItem);
                    break;
            }

            switch (storageTriple.Object.NodeType)
            {
                case TripleNodeType.Uri:
                    triple.ObjectUri = storageTriple.Object.TextValue;
                    triple.ObjectNodeType = (byte)(TripleNodeType.Uri);
                    break;
                case TripleNodeType.Variable:
                    triple.ObjectVariable = storageTriple.Object.TextValue;
                    triple.ObjectNodeType = (byte)(TripleNodeType.Variable);
                    break;
                case TripleNodeType.LocalItem:
                    triple.ObjectLocalItemId = storageTriple.Object.GuidValue;
                    triple.ObjectNodeType = (byte)(TripleNodeType.LocalItem);
                    break;
            }
        }

        /// <summary>
        /// Builds a new triple from a stored one. Unlike UpdateTriple, it also copies the internal
        /// id and creation date, and fields for node types not chosen stay at their defaults.
        /// </summary>
        internal static Triple ToTriple(this StorageTriple storageTriple)
        {
            Triple result = new Triple();
                
            // The internal storage id is the only identifier carried across, here and in
            // ToStorageTriple.
            result.InternalTripleId = storageTriple.InternalStorageTripleId;
            result.DateCreated = storageTriple.DateCreated;

            switch (storageTriple.Subject.NodeType)
            {
                case TripleNodeType.Uri:
                    result.SubjectUri = storageTriple.Subject.TextValue;
                    result.SubjectNodeType = (byte)(TripleNodeType.Uri);
                    break;
                case TripleNodeType.Variable:
                    result.SubjectVariable = storageTriple.Subject.TextValue;
                    result.SubjectNodeType = (byte)(TripleNodeType.Variable);
                    break;
                case TripleNodeType.LocalItem:
                    result.SubjectLocalItemId = storageTriple.Subject.GuidValue;
                    result.SubjectNodeType = (byte)(TripleNodeType.LocalItem);
                    break;
            }

            switch (storageTriple.Predicate.NodeType)
            {
                case TripleNodeType.Uri:
                    result.PredicateUri = storageTriple.Predicate.TextValue;
                    result.PredicateNodeType = (byte)(TripleNodeType.Uri);
                    break;
                case TripleNodeType.Variable:
                    result.PredicateVariable = storageTriple.Predicate.TextValue;
                    result.PredicateNodeType = (byte)(TripleNodeType.Variable);
                    break;
                case TripleNodeType.LocalItem:
                    result.PredicateLocalItemId = storageTriple.Predicate.GuidValue;
                    result.PredicateNodeType = (byte)(TripleNodeType.LocalItem);
                    break;
            }

            switch (storageTriple.Object.NodeType)
            {
                case TripleNodeType.Uri:
                    result.ObjectUri = storageTriple.Object.TextValue;
                    result.ObjectNodeType = (byte)(TripleNodeType.Uri);
                    break;
                case TripleNodeType.Variable:
                    result.ObjectVariable = storageTriple.Object.TextValue;
                    result.ObjectNodeType = (byte)(TripleNodeType.Variable);
                    break;
                case TripleNodeType.LocalItem:
                    result.ObjectLocalItemId = storageTriple.Object.GuidValue;
                    result.ObjectNodeType = (byte)(TripleNodeType.LocalItem);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reverse of ToTriple. The stored type byte is matched against each TripleNodeType value
        /// cast to byte, so the enum's numbering must match the bytes already held. A byte that
        /// matches none of the three leaves that node as constructed.
        /// </summary>
        internal static StorageTriple ToStorageTriple(this Triple triple)
        {
            StorageTriple result = new StorageTriple();

            result.InternalStorageTripleId = triple.InternalTripleId;
            result.DateCreated = triple.DateCreated;

            if (triple.SubjectNodeType == (byte)TripleNodeType.Uri)
            {
                result.Subject.TextValue = triple.SubjectUri;
                result.Subject.NodeType = TripleNodeType.Uri;
            }
            else if (triple.SubjectNodeType== (byte)TripleNodeType.Variable)
            {
                result.Subject.TextValue = triple.SubjectVariable;
                result.Subject.NodeType = TripleNodeType.Variable;
            }
            else if (triple.SubjectNodeType == (byte)TripleNodeType.LocalItem)
            {
                // A LocalItem node reads the nullable id through Value, so a triple marked
                // LocalItem that has no id throws InvalidOperationException here. The same holds
                // for predicate and object.
                result.Subject.GuidValue = triple.SubjectLocalItemId.Value;
                result.Subject.NodeType = TripleNodeType.LocalItem;
            }

            if (triple.PredicateNodeType == (byte)TripleNodeType.Uri)
            {
                result.Predicate.TextValue = triple.PredicateUri;
                result.Predicate.NodeType = TripleNodeType.Uri;
            }
            else if (triple.PredicateNodeType == (byte)TripleNodeType.Variable)
            {
                result.Predicate.TextValue = triple.PredicateVariable;
                result.Predicate.NodeType = TripleNodeType.Variable;
            }
            else if (triple.PredicateNodeType == (byte)TripleNodeType.LocalItem)
            {
                result.Predicate.GuidValue = triple.PredicateLocalItemId.Value;
                result.Predicate.NodeType = TripleNodeType.LocalItem;
            }

            if (triple.ObjectNodeType == (byte)TripleNodeType.Uri)
            {
                result.Object.TextValue = triple.ObjectUri;
                result.Object.NodeType = TripleNodeType.Uri;
            }
            else if (triple.ObjectNodeType == (byte)TripleNodeType.Variable)
            {
                result.Object.TextValue = triple.ObjectVariable;
                result.Object.NodeType = TripleNodeType.Variable;
            }
            else if (triple.ObjectNodeType == (byte)TripleNodeType.LocalItem)
            {
                result.Object.GuidValue = triple.ObjectLocalItemId.Value;
                result.Object.NodeType = TripleNodeType.LocalItem;
            }

            return result;
        }

        /// <summary>
        /// Converts each triple, in order, into a new list, as ToStorageActionsList does for
        /// actions.
        /// </summary>
        internal static List<StorageTriple> ToStorageTriples(this List<Triple> triples)
        {
            List<StorageTriple> results = new List<StorageTriple>();
            foreach (Triple triple in triples)
            {
                results.Add(triple.ToStorageTriple());
            }

            return results;
        }

        /// <summary>
        /// Maps an item to an information entity. The localUri argument becomes the entity's
        /// LocalUri, while the item's own LocalUri becomes its GlobalUri.
        /// </summary>
        internal static InformationEntity ToInformationEntity(this Item item, String localUri, Boolean loadRelatedTriples)
        {
            InformationEntity entity = new InformationEntity();

            entity.InformationEntityId = item.ItemId;

            // A null display name becomes an empty string; otherwise trailing spaces are cut, so
            // "Harbour  " becomes "Harbour".
            if (item.DisplayName != null)
                entity.DisplayName = item.DisplayName.TrimEnd(' ');
            else
                entity.DisplayName = String.Empty;

            entity.GlobalUri = item.LocalUri;
            entity.LocalUri = localUri;
            entity.ThumbnailUri = item.ThumbnailUri;
            entity.Classification = item.Classification;
            entity.DateCreated = item.DateCreated;
            entity.IdenityId = item.IdentityId;


            // When asked, the three triple collections are each loaded and appended in turn:
            // subject, then predicate, then object. Nothing removes duplicates, so a triple in
            // which the item fills two positions appears twice.
            if (loadRelatedTriples)
            {
                // Load is called on each collection before ToList reads it, so the list is built
                // after the related triples are fetched.
                item.SubjectTriples.Load();
                List<StorageTriple> subjectTriples = item.SubjectTriples.ToList().ToStorageTriples();
                entity.Triples.AddRange(subjectTriples);

                item.PredicateTriples.Load();
                List<StorageTriple> predicateTriples = item.PredicateTriples.ToList().ToStorageTriples();
                entity.Triples.AddRange(predicateTriples);

                item.ObjectTriples.Load();
                List<StorageTriple> objectTriples = item.ObjectTriples.ToList().ToStorageTriples();
                entity.Triples.AddRange(objectTriples);
            }

            return entity;
        }

        /// <summary>
        /// Loads the same three triple collections as ToInformationEntity, in subject, predicate,
        /// object order, and returns them in a new list instead of adding them to the entity.
        /// </summary>
        internal static List<StorageTriple> LoadStorageTriples(this InformationEntity entity, Item item)
        {
            List<StorageTriple> results = new List<StorageTriple>();

            item.SubjectTriples.Load();
            List<StorageTriple> subjectTriples = item.SubjectTriples.ToList().ToStorageTriples();
            results.AddRange(subjectTriples);

            item.PredicateTriples.Load();
            List<StorageTriple> predicateTriples = item.PredicateTriples.ToList().ToStorageTriples();
            results.AddRange(predicateTriples);

            item.ObjectTriples.Load();
            List<StorageTriple> objectTriples = item.ObjectTriples.ToList().ToStorageTriples();
            results.AddRange(objectTriples);

            return results;
        }
    }
}
