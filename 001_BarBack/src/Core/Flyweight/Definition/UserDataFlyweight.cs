/*
 * Fetches per-user data records by context key and returns a cached record, one loaded from the
 * database, or a new one that carries only the key.
 */
using System;
using System.Collections.Generic;

using BarBack.Core.Flyweight.Base;
using BarBack.Core.Model.UserDataModel;
using BarBack.Storage.Database.Query;

namespace BarBack.Core.Flyweight.Definition
{
    public class UserDataFlyweight<T> : BaseDatabaseModelFlyweight<T>
        where T : IUserDataModel, new()
    {
        public T GetByContextKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return default(T);
            }

            T t = CreateInstance();

            lock (Lock)
            {
                // The cache is keyed by ID, so a lookup by key scans every cached record.
                foreach (T x in BaseCache.Values)
                {
                    if (x.ContextKey.Equals(key))
                    {
                        return x;
                    }
                }

                DatabaseQuerySelect dqs = new DatabaseQuerySelect(t.DatabaseTableName);
                dqs.AddEqualsWhereClause(t.DatabaseTableContextKeyColumnName, key);

                DatabaseQueryResult dqr = ExecuteQuery(t.DatabaseSource, dqs);

                if (dqr.IsSuccessful && dqr.ResultsCount > 0)
                {
                    dqr.MoveToResultSetPosition(0);

                    t.LoadFromResult(dqr);
                }
                else
                {
                    // When no row exists or the query fails, the new record gets the key and still
                    // goes to CacheObjects, which keeps it only if its ID is zero or more.
                    t.ContextKey = key;
                }

                CacheObjects(new List<T>() { t });
            }

            return t;
        }
    }
}
