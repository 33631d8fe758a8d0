/*
 * Builds and caches context objects that wrap model records, one context per model ID. A fresh
 * context's GetModelFlyweight supplies the model flyweight. Models are fetched through it when it
 * is an ICachedFlyweight of the model type, and each context is loaded from its model with
 * LoadFromDatabaseRecord. Lookups check this flyweight's own cache first unless reload is set, in
 * which case a rebuilt context replaces the cached one.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BarBack.Common.Interface;
using BarBack.Core.Flyweight.Base;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.BarBackRelation;
using BarBack.Core.Model.Interface;
using BarBack.Core.Context;
using BarBack.Core.Context.Interface;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Flyweight.Definition
{
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class ContextFlyweight<T, K> : BaseFlyweight<T>
        where T : IContext<K>, IDatabaseRecordLoadable, new()
        where K: IModel, IDatabaseRecord, new()
    {
        private string DebuggerDisplay { get => $"{GetType()}: {nameof(T)} - {nameof(K)}"; }

        public override List<T> GetAll()
        {
            // When the model flyweight is not an ICachedFlyweight of K, the result is empty.
            if (CreateInstance().GetModelFlyweight() is ICachedFlyweight<K> iCachedFlyweight)
            {
                List<K> modelEntries = iCachedFlyweight.GetAll();

                // Goes through GetByID so that contexts already cached are reused and not rebuilt.
                return GetByID(modelEntries.Select(x => x.ID).ToList());
            }

            return new List<T>();
        }

        public override T GetByID(int id)
        {
            return GetByID(id, false);
        }

        public T GetByID(int id, bool reload)
        {
            if (id < 0)
            {
                return default(T);
            }

            T t = CreateInstance();

            lock (Lock)
            {
                // With reload set, the cached context is skipped and the rebuilt one replaces it,
                // so earlier holders keep the old object; whether the model itself is re-read
                // depends on the model flyweight.
                if (!reload && BaseCache.ContainsKey(id))
                {
                    return BaseCache[id];
                }
                else
                {
                    IModel m = null;

                    if (t.GetModelFlyweight() is ICachedFlyweight<K> iCachedFlyweight)
                    {
                        m = iCachedFlyweight.GetByID(id);
                    }

                    if (m != null)
                    {
                        t.LoadFromDatabaseRecord((IDatabaseRecord)m);

                        CacheObjects(new List<T>() { t });
                    }
                    else
                    {
                        // No model, or no usable model flyweight, gives default(T) and caches
                        // nothing.
                        return default(T);
                    }
                }
            }

            return t;
        }

        public override List<T> GetByID(List<int> ids)
        {
            return GetByID(ids, false);
        }

        public List<T> GetByID(List<int> ids, bool reload)
        {
            List<T> results = new List<T>();

            lock (Lock)
            {
                List<int> idsToQuery = new List<int>();

                if (reload)
                {
                    // Reload sends every distinct ID to the model flyweight and ignores cached
                    // contexts.
                    idsToQuery.AddRange(ids.Distinct());
                }
                else
                {
                    foreach (int idToQuery in ids.Distinct())
                    {
                        if (BaseCache.ContainsKey(idToQuery))
                        {
                            results.Add(BaseCache[idToQuery]);
                        }
                        else
                        {
                            idsToQuery.Add(idToQuery);
                        }
                    }
                }

                if (idsToQuery.Count > 0)
                {
                    T t = CreateInstance();

                    List<K> modelEntries = new List<K>();

                    if (t.GetModelFlyweight() is ICachedFlyweight<K> iCachedFlyweight)
                    {
                        modelEntries = iCachedFlyweight.GetByID(idsToQuery);
                    }

                    List<T> newResults = new List<T>();

                    // Null models are skipped, so IDs without a model are missing from the result,
                    // and rebuilt contexts come after the cached ones.
                    foreach (K model in modelEntries)
                    {
                        t = CreateInstance();

                        if (model != null)
                        {
                            t.LoadFromDatabaseRecord(model);

                            newResults.Add(t);
                        }
                    }

                    CacheObjects(newResults);

                    results.AddRange(newResults);
                }
            }

            return results;
        }

        protected override void CacheObjects(List<T> objects)
        {
            if (objects == null || objects.Count == 0)
            {
                return;
            }

            // Same rule as the base cache: negative IDs are skipped and an existing entry is
            // replaced.
            foreach (T t in objects)
            {
                if (t.ID >= 0)
                {
                    if (BaseCache.ContainsKey(t.ID))
                    {
                        BaseCache[t.ID] = t;
                    }
                    else
                    {
                        BaseCache.Add(t.ID, t);
                    }
                }
            }
        }
    }
}
