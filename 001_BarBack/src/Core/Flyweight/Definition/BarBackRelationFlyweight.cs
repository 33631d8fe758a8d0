/*
 * Caches relation records between two models and answers lookups from either end, by source model
 * ID or by target model ID. Besides the base ID cache, it keeps one list of relations per source
 * ID and one per target ID, each filled by a query on the matching column. A list is stored only
 * after a successful query for that exact ID. CacheObjects then extends lists that are already
 * stored, so a stored list stands for the complete set for its ID.
 */
using System.Collections.Generic;
using System.Linq;

using BarBack.Common.Interface;
using BarBack.Core.Flyweight.Base;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.BarBackRelation;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Flyweight.Definition
{
    public class BarBackRelationFlyweight<T, K> : BaseDatabaseModelFlyweight<T>
        where T : IBarBackRelation<K>, new()
        where K : IBarBackModel, new()
    {
        /// <summary>
        /// Maps a source model ID to all relations starting there; both dictionaries are created in
        /// Initialize.
        /// </summary>
        private Dictionary<int, List<T>> SourceIDCache { get; set; }
        private Dictionary<int, List<T>> TargetIDCache { get; set; }

        public List<T> GetBySourceID(int id)
        {
            List<T> relations = new List<T>();

            if (id < 0)
            {
                return relations;
            }

            lock (Lock)
            {
                if (SourceIDCache.ContainsKey(id))
                {
                    // Returns the cached list itself, so every caller shares that list.
                    return SourceIDCache[id];
                }
                else
                {
                    T t = CreateInstance();
                    IDatabaseRecordRelation dr = (IDatabaseRecordRelation)t;
                    DatabaseQuerySelect dqs = new DatabaseQuerySelect(dr.DatabaseTableName);
                    dqs.AddEqualsWhereClause(dr.DatabaseTableSourceColumnName, id);

                    DatabaseQueryResult dqr = ExecuteQuery(dr.DatabaseSource, dqs);

                    if (dqr.IsSuccessful && dqr.ResultsCount > 0)
                    {
                        for (int i = 0; i < dqr.ResultsCount; i++)
                        {
                            t = CreateInstance();

                            dqr.MoveToResultSetPosition(i);

                            t.LoadFromResult(dqr);

                            relations.Add(t);
                        }
                    }

                    // CacheObjects runs before this ID's list is stored, so it only extends lists
                    // already present for other source and target IDs.
                    CacheObjects(relations);

                    // A successful query with no rows stores an empty list, so later calls for
                    // that ID skip the database; a failed query stores nothing and is retried on
                    // the next call.
                    if (dqr.IsSuccessful)
                    {
                        SourceIDCache[id] = relations;
                    }
                }
            }

            return relations;
        }

        /// <summary>
        /// Works like GetBySourceID, but on the target column and TargetIDCache.
        /// </summary>
        public List<T> GetByTargetID(int id)
        {
            List<T> relations = new List<T>();

            if (id < 0)
            {
                return relations;
            }

            lock (Lock)
            {
                if (TargetIDCache.ContainsKey(id))
                {
                    return TargetIDCache[id];
                }
                else
                {
                    T t = CreateInstance();
                    IDatabaseRecordRelation dr = (IDatabaseRecordRelation)t;
                    DatabaseQuerySelect dqs = new DatabaseQuerySelect(dr.DatabaseTableName);
                    dqs.AddEqualsWhereClause(dr.DatabaseTableTargetColumnName, id);

                    DatabaseQueryResult dqr = ExecuteQuery(dr.DatabaseSource, dqs);

                    if (dqr.IsSuccessful && dqr.ResultsCount > 0)
                    {
                        for (int i = 0; i < dqr.ResultsCount; i++)
                        {
                            t = CreateInstance();

                            dqr.MoveToResultSetPosition(i);

                            t.LoadFromResult(dqr);

                            relations.Add(t);
                        }
                    }

                    CacheObjects(relations);

                    if (dqr.IsSuccessful)
                    {
                        TargetIDCache[id] = relations;
                    }
                }
            }

            return relations;
        }

        public override void ClearCache()
        {
            base.ClearCache();

            SourceIDCache = new Dictionary<int, List<T>>();
            TargetIDCache = new Dictionary<int, List<T>>();
        }

        /// <summary>
        /// Runs from the base constructor, so both dictionaries exist before any lookup.
        /// </summary>
        protected override void Initialize()
        {
            SourceIDCache = new Dictionary<int, List<T>>();
            TargetIDCache = new Dictionary<int, List<T>>();
        }

        protected override void CacheObjects(List<T> objects)
        {
            if (objects == null || objects.Count == 0)
            {
                return;
            }

            base.CacheObjects(objects);

            foreach (T t in objects)
            {
                if (t.ID >= 0)
                {
                    // Lists are extended here but never created: a missing key means that ID was
                    // never fully queried, and a partial list would later be returned as complete.
                    // Relation 9 from source 2 to target 4 is appended to an existing list for
                    // source 2 unless that list already holds ID 9, and no list for target 4 is
                    // created.
                    if (t.SourceBarBackModelID >= 0 && SourceIDCache.ContainsKey(t.SourceBarBackModelID))
                    {
                        if (!SourceIDCache[t.SourceBarBackModelID].Any(x => x.ID == t.ID))
                        {
                            SourceIDCache[t.SourceBarBackModelID].Add(t);
                        }
                    }

                    if (t.TargetBarBackModelID >= 0 && TargetIDCache.ContainsKey(t.TargetBarBackModelID))
                    {
                        if (!TargetIDCache[t.TargetBarBackModelID].Any(x => x.ID == t.ID))
                        {
                            TargetIDCache[t.TargetBarBackModelID].Add(t);
                        }
                    }
                }
            }
        }
    }
}
