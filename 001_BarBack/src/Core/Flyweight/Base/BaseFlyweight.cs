/*
 * Base for flyweights that hand out shared instances by integer ID. It owns the ID-keyed cache,
 * the lock object that subclasses hold while they read or fill that cache, instance creation, and
 * the step from a DatabaseSource to its adapter. Subclasses supply GetAll and single-ID GetByID,
 * and the list overloads here fall back to one GetByID call per ID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using BarBack.Common.Interface;
using BarBack.Core.Flyweight.Interface;
using BarBack.Storage.Database;
using BarBack.Storage.Database.Query;
using BarBack.Utility;

namespace BarBack.Core.Flyweight.Base
{
    [DebuggerDisplay("{DebuggerDisplay}")]
    public abstract class BaseFlyweight<T> : ICachedFlyweight<T>, IFlyweight
        where T : IWithID, new()
    {
        public abstract List<T> GetAll();
        public abstract T GetByID(int id);

        private string DebuggerDisplay { get => $"{GetType()}: {nameof(T)}"; }

        protected Dictionary<int, T> BaseCache { get; set; }
        protected object Lock = new object();

        /// <summary>
        /// Initialize runs from this constructor, so a subclass override runs before the subclass's
        /// own constructor body; subclasses create their extra caches there.
        /// </summary>
        public BaseFlyweight()
        {
            BaseCache = new Dictionary<int, T>();

            Initialize();
        }

        public virtual List<T> GetByID(int[] ids)
        {
            return GetByID(new List<int>(ids));
        }

        public virtual List<T> GetByID(List<int> ids)
        {
            List<T> results = new List<T>();

            foreach (int id in ids)
            {
                // Null results are dropped, so the list can be shorter than ids, while repeated
                // IDs give repeated entries.
                T t = GetByID(id);

                if (t != null)
                {
                    results.Add(t);
                }
            }

            return results;
        }

        public virtual T GetRandom()
        {
            return ArrayListUtility.SelectRandomFromList(GetAll());
        }

        public virtual void ClearCache()
        {
            // Replaces the dictionary rather than emptying it; objects already handed out remain
            // usable but are no longer shared with later lookups.
            BaseCache = new Dictionary<int, T>();
        }

        internal void Decache(T obj)
        {
            if (obj == null)
            {
                return;
            }

            Decache(obj.ID);
        }

        internal void Decache(int id)
        {
            // An unknown ID does nothing.
            if (!BaseCache.ContainsKey(id))
            {
                return;
            }

            BaseCache.Remove(id);
        }

        protected virtual void Initialize()
        {

        }

        protected virtual T CreateInstance()
        {
            try
            {
                // Any failure to construct T yields default(T), which is null for a reference
                // type.
                return Activator.CreateInstance<T>();
            }
            catch
            {
                return default(T);
            }
        }

        protected virtual void CacheObjects(List<T> objects)
        {
            if (objects == null || objects.Count == 0)
            {
                return;
            }

            foreach (T t in objects)
            {
                // Objects with a negative ID are never cached, and an existing entry for the same
                // ID is replaced, so later lookups share the most recently cached instance.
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

        private protected DatabaseQueryResult ExecuteQuery(DatabaseSource s, BaseDatabaseQuery q)
        {
            // A null query and a source with no adapter both give the UNSUCESSFUL result, so
            // callers only check IsSuccessful.
            if (q == null)
            {
                return DatabaseQueryResult.UNSUCESSFUL;
            }

            DatabaseAdapter da = DatabaseManager.GetDatabaseAdapter(s);

            if (da == null)
            {
                return DatabaseQueryResult.UNSUCESSFUL;
            }

            return da.ExecuteQuery(q);
        }
    }
}
