/*
 * Wraps one LINQ to SQL context that holds the Triples table. Rows are turned into StorageTriple
 * values, and back again, through StorageProcessor. Writes go through Try methods that queue a
 * change, call SubmitChanges at once and report success as a bool, with any exception turned into
 * false. Reads filter one position on both its node type and its value, then convert each row. All
 * methods share the one context, so its change tracking spans calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

using DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    /// <summary>
    /// Each instance creates its own context, so two instances track changes separately and do not
    /// see each other's queued, unsubmitted changes.
    /// </summary>
    internal class SemanticTSDataContext
    {
        #region SemanticTripleStoreDataContext methods

        private ContextStorageDataContext m_contextStorageDataContext;
        /// <summary>
        /// Setting this changes the context that every later call reads and writes through; changes
        /// queued on the old context are not submitted by the new one.
        /// </summary>
        public ContextStorageDataContext DataContext 
        {
            get { return m_contextStorageDataContext; }
            set { m_contextStorageDataContext = value; }
        }

        internal SemanticTSDataContext()
        {
            m_contextStorageDataContext = new ContextStorageDataContext();
        }

        /// <summary>
        /// Reads every row in the table on each access and converts each one. The returned list is
        /// a new copy, so adding to it or removing from it changes nothing stored.
        /// </summary>
        internal List<StorageTriple> Triples 
        {
            get 
            {
                List<StorageTriple> result = new List<StorageTriple>();
                var triples = m_contextStorageDataContext.Triples;
                foreach (var triple in triples)
                {
                    result.Add(StorageTypes.StorageProcessor.ToStorageTriple(triple));
                }

                return result;
            }
        }

        /// <summary>
        /// Converts the value to a row, stamps DateCreated with local time, then inserts and
        /// submits at once. On success tripleId holds the row's InternalTripleId, read only after
        /// the submit; on any exception it is Guid.Empty and the result is false.
        /// </summary>
        internal bool TryAddStorageTriple(StorageTriple storageTriple, out Guid tripleId)
        {
            Triple triple = null;
            bool queued = false;
            try
            {
                triple = StorageTypes.StorageProcessor.ToTriple(storageTriple);
                triple.DateCreated = System.DateTime.Now;

                m_contextStorageDataContext.Triples.InsertOnSubmit(triple);
                queued = true;

                m_contextStorageDataContext.SubmitChanges();

                tripleId = triple.InternalTripleId;

                return true;
            }
            catch (Exception)
            {
                if (queued)
                {
                    m_contextStorageDataContext.Triples.DeleteOnSubmit(triple);
                }
                tripleId = Guid.Empty;
                return false;
            }
        }

        /// <summary>
        /// Looks the row up by InternalStorageTripleId only; the argument's other fields are not
        /// compared. Returns false both when no row matches and when the lookup or submit throws,
        /// so callers cannot tell the two cases apart.
        /// </summary>
        internal bool TryDeleteStorageTriple(StorageTriple storageTriple)
        {
            try
            {
                List<Triple> triplesToDelete = 
                    (from t in m_contextStorageDataContext.Triples 
                    where t.InternalTripleId == storageTriple.InternalStorageTripleId
                    select t).ToList();

                if (triplesToDelete.Count > 0)
                {
                    // Only the first matching row is queued for deletion.
                    m_contextStorageDataContext.Triples.DeleteOnSubmit(triplesToDelete.First());

                    m_contextStorageDataContext.SubmitChanges();

                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the tracked row by id and lets StorageProcessor.UpdateTriple copy the new values
        /// onto it. SubmitChanges then writes whatever changes the context's change tracking
        /// detects on that row. No match gives false without touching the store.
        /// </summary>
        internal bool TryUpdateStorageTriple(StorageTriple storageTriple)
        {
            Triple triple = null;
            try
            {
                List<Triple> triples =
                    (from t in m_contextStorageDataContext.Triples
                    where t.InternalTripleId == storageTriple.InternalStorageTripleId
                    select t).ToList();


                if (triples.Count > 0)
                {
                    triple = triples.First();

                    StorageProcessor.UpdateTriple(triple, storageTriple);

                    m_contextStorageDataContext.SubmitChanges();
                    return true;
                }

                return false;
            }
            catch
            {
                if (triple != null)
                {
                    try
                    {
                        m_contextStorageDataContext.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues, triple);
                    }
                    catch
                    {
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// storageTriple is set to a new StorageTriple before the lookup, so callers still get that
        /// value when the result is false.
        /// </summary>
        internal bool TryGetStorageTripleById(Guid internalStorageTripleId, out StorageTriple storageTriple)
        {
            storageTriple = new StorageTriple();
            try
            {
                List<Triple> triples =
                    (from t in m_contextStorageDataContext.Triples
                     where t.InternalTripleId == internalStorageTripleId
                     select t).ToList();

                if (triples.Count > 0)
                {
                    storageTriple = StorageProcessor.ToStorageTriple(triples.First());
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Matches both the node type and the id, so a row whose SubjectLocalItemId column holds
        /// the id while its subject is marked as another node type is not returned. The query runs
        /// when the loop enumerates it, and unlike the Try methods, its exceptions reach the
        /// caller.
        /// </summary>
        internal List<StorageTriple> GetTriplesWhereSubjectIsLocalItem(Guid localItemId)
        {
            List<StorageTriple> storageTriples = new List<StorageTriple>();

            var triples =
                from t in m_contextStorageDataContext.Triples
                where t.SubjectNodeType == (int)TripleNodeType.LocalItem && t.SubjectLocalItemId == localItemId
                select t;

            foreach (var triple in triples)
            {
                storageTriples.Add(StorageProcessor.ToStorageTriple(triple));
            }

            return storageTriples;
        }

        /// <summary>
        /// Same pattern as the subject query, applied to the predicate columns; an empty list means
        /// no match.
        /// </summary>
        internal List<StorageTriple> GetTriplesWherePredicateIsLocalItem(Guid localItemId)
        {
            List<StorageTriple> storageTriples = new List<StorageTriple>();

            var triples =
                from t in m_contextStorageDataContext.Triples
                where t.PredicateNodeType == (int)TripleNodeType.LocalItem && t.PredicateLocalItemId == localItemId
                select t;

            foreach (var triple in triples)
            {
                storageTriples.Add(StorageProcessor.ToStorageTriple(triple));
            }

            return storageTriples;
        }

        /// <summary>
        /// Object-position counterpart; a Guid.Empty id matches only rows whose ObjectLocalItemId
        /// is stored as Guid.Empty with the LocalItemId node type.
        /// </summary>
        internal List<StorageTriple> GetTriplesWhereObjectIsLocalItem(Guid localItemId)
        {
            List<StorageTriple> storageTriples = new List<StorageTriple>();

            var triples =
                from t in m_contextStorageDataContext.Triples
                where t.ObjectNodeType == (int)TripleNodeType.LocalItem && t.ObjectLocalItemId == localItemId
                select t;

            foreach (var triple in triples)
            {
                storageTriples.Add(StorageProcessor.ToStorageTriple(triple));
            }

            return storageTriples;
        }

        /// <summary>
        /// The string comparison is translated to SQL equality and runs in the database, so
        /// matching follows the column's collation rather than C# string comparison.
        /// </summary>
        internal List<StorageTriple> GetTriplesWhereSubjectIsUri(string uri)
        {
            List<StorageTriple> storageTriples = new List<StorageTriple>();

            var triples =
                from t in m_contextStorageDataContext.Triples
                where t.SubjectNodeType == (int)TripleNodeType.Uri && t.SubjectUri == uri
                select t;

            foreach (var triple in triples)
            {
                storageTriples.Add(StorageProcessor.ToStorageTriple(triple));
            }

            return storageTriples;
        }

        internal List<StorageTriple> GetTriplesWherePredicateIsUri(string uri)
        {
            List<StorageTriple> storageTriples = new List<StorageTriple>();

            var triples =
                from t in m_contextStorageDataContext.Triples
                where t.PredicateNodeType == (int)TripleNodeType.Uri && t.PredicateUri == uri
                select t;

            foreach (var triple in triples)
            {
                storageTriples.Add(StorageProcessor.ToStorageTriple(triple));
            }

            return storageTriples;
        }

        internal List<StorageTriple> GetTriplesWhereObjectIsUri(string uri)
        {
            List<StorageTriple> storageTriples = new List<StorageTriple>();

            var triples =
                from t in m_contextStorageDataContext.Triples
                where t.ObjectNodeType == (int)TripleNodeType.Uri && t.ObjectUri == uri
                select t;

            foreach (var triple in triples)
            {
                storageTriples.Add(StorageProcessor.ToStorageTriple(triple));
            }

            return storageTriples;
        }

        /// <summary>
        /// Variable names are matched the same way as addresses: by node type plus exact value, in
        /// the database.
        /// </summary>
        internal List<StorageTriple> GetTriplesWhereSubjectIsVariable(string variable)
        {
            List<StorageTriple> storageTriples = new List<StorageTriple>();

            var triples =
                from t in m_contextStorageDataContext.Triples
                where t.SubjectNodeType == (int)TripleNodeType.Variable && t.SubjectVariable == variable
                select t;

            foreach (var triple in triples)
            {
                storageTriples.Add(StorageProcessor.ToStorageTriple(triple));
            }

            return storageTriples;
        }

        internal List<StorageTriple> GetTriplesWherePredicateIsVariable(string variable)
        {
            List<StorageTriple> storageTriples = new List<StorageTriple>();

            var triples =
                from t in m_contextStorageDataContext.Triples
                where t.PredicateNodeType == (int)TripleNodeType.Variable && t.PredicateVariable == variable
                select t;

            foreach (var triple in triples)
            {
                storageTriples.Add(StorageProcessor.ToStorageTriple(triple));
            }

            return storageTriples;
        }

        /// <summary>
        /// Last of the nine lookups, which cover three positions times three node types and are all
        /// built the same way.
        /// </summary>
        internal List<StorageTriple> GetTriplesWhereObjectIsVariable(string variable)
        {
            List<StorageTriple> storageTriples = new List<StorageTriple>();

            var triples =
                from t in m_contextStorageDataContext.Triples
                where t.ObjectNodeType == (int)TripleNodeType.Variable && t.ObjectVariable == variable
                select t;

            foreach (var triple in triples)
            {
                storageTriples.Add(StorageProcessor.ToStorageTriple(triple));
            }

            return storageTriples;
        }
        #endregion
    }
}
