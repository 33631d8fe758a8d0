/*
 * Loads database records of one type by primary key, by example object or as a whole table, and
 * writes them back, keeping loaded records in BaseCache keyed by ID. Reads take Lock and look in
 * the cache first. On a miss they build a DatabaseQuerySelect from the table and column names of
 * an instance made by CreateInstance, run it through ExecuteQuery, and load each result row into a
 * new instance before caching it. Because a cache hit returns the stored instance, callers asking
 * for the same ID share one object. Commit turns a record into an update or an insert, depending
 * on whether it already exists in the database.
 */
using System.Collections.Generic;
using System.Linq;

using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Flyweight.Base
{
    public abstract class BaseDatabaseModelFlyweight<T> : BaseFlyweight<T>
        where T : IDatabaseRecord, new()

    {
        public override T GetByID(int id)
        {
            if (id < 0)
            {
                // Negative IDs are never looked up or cached.
                return default(T);
            }

            T t = CreateInstance();

            lock (Lock)
            {
                // On a hit, the instance created above is discarded.
                if (BaseCache.ContainsKey(id))
                {
                    return BaseCache[id];
                }
                else
                {
                    IDatabaseRecord databaseRecord = (IDatabaseRecord)t;

                    DatabaseQuerySelect dqs = new DatabaseQuerySelect(databaseRecord.DatabaseTableName);
                    dqs.AddEqualsWhereClause(databaseRecord.DatabaseTablePKeyColumnName, id);

                    DatabaseQueryResult dqr = ExecuteQuery(databaseRecord.DatabaseSource, dqs);

                    // When the query fails or finds no row, the new instance is returned unloaded
                    // and uncached, so the next call for this ID queries again.
                    if (dqr.IsSuccessful && dqr.ResultsCount > 0)
                    {
                        dqr.MoveToResultSetPosition(0);

                        databaseRecord.LoadFromResult(dqr);

                        CacheObjects(new List<T>() { t });
                    }
                }
            }

            return t;
        }

        public override List<T> GetByID(List<int> ids)
        {
            List<T> results = new List<T>();

            lock (Lock)
            {
                List<int> idsToQuery = new List<int>();

                // Distinct keeps repeated IDs from giving repeated results; ids 3, 5, 3, 7 with 5
                // cached put the cached 5 into results and query only 3 and 7.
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

                if (idsToQuery.Count > 0)
                {
                    T databaseRecord = CreateInstance();

                    DatabaseQuerySelect dqs = new DatabaseQuerySelect(databaseRecord.DatabaseTableName);
                    // One IN query fetches all the missing IDs; IDs with no row are left out, so
                    // the result can be shorter than the input.
                    dqs.AddInWhereClause(databaseRecord.DatabaseTablePKeyColumnName, idsToQuery);

                    DatabaseQueryResult dqr = ExecuteQuery(databaseRecord.DatabaseSource, dqs);

                    if (dqr.IsSuccessful && dqr.ResultsCount > 0)
                    {
                        List<T> newResults = new List<T>();

                        for (int i = 0; i < dqr.ResultsCount; i++)
                        {
                            dqr.MoveToResultSetPosition(i);

                            databaseRecord = CreateInstance();

                            databaseRecord.LoadFromResult(dqr);

                            newResults.Add(databaseRecord);
                        }

                        CacheObjects(newResults);

                        // Rows from the database are appended after the cache hits, so results are
                        // ordered cached first, not in the order of ids.
                        results.AddRange(newResults);
                    }
                }
            }

            return results;
        }

        public List<T> GetByObject(T obj)
        {
            List<T> results = new List<T>();

            if (obj == null)
            {
                return results;
            }

            lock (Lock)
            {
                DatabaseQuerySelect dqs = new DatabaseQuerySelect(obj.DatabaseTableName);

                // Each pair from QuerySelectValues becomes an equality condition on that column.
                foreach (KeyValuePair<string, object> pair in obj.QuerySelectValues)
                {
                    dqs.AddEqualsWhereClause(pair.Key, pair.Value);
                }

                DatabaseQueryResult dqr = ExecuteQuery(obj.DatabaseSource, dqs);

                if (dqr.IsSuccessful && dqr.ResultsCount > 0)
                {
                    for (int i = 0; i < dqr.ResultsCount; i++)
                    {
                        dqr.MoveToResultSetPosition(i);

                        // Only the key is read from each row. GetByID then serves the cached
                        // instance or runs its own query, and it can take Lock again because lock
                        // is reentrant on the same thread.
                        results.Add(GetByID(dqr.ReadInt(obj.DatabaseTablePKeyColumnName)));
                    }
                }
            }

            return results;
        }

        public override List<T> GetAll()
        {
            List<T> results = new List<T>();

            T t = CreateInstance();

            lock (Lock)
            {
                DatabaseQuerySelect query = new DatabaseQuerySelect(t.DatabaseTableName);

                DatabaseQueryResult result = ExecuteQuery(t.DatabaseSource, query);

                if (result.IsSuccessful && result.ResultsCount > 0)
                {
                    List<T> toCache = new List<T>();

                    for (int i = 0; i < result.ResultsCount; i++)
                    {
                        result.MoveToResultSetPosition(i);

                        int id = result.ReadInt(t.DatabaseTablePKeyColumnName);

                        // A cached instance wins over the row just read, so existing objects keep
                        // their identity but are not refreshed from this row.
                        if (BaseCache.ContainsKey(id))
                        {
                            results.Add(BaseCache[id]);
                        }
                        else
                        {
                            t = CreateInstance();

                            t.LoadFromResult(result);

                            toCache.Add(t);
                        }
                    }

                    CacheObjects(toCache);

                    // Newly loaded records follow the cached ones, whatever the row order was.
                    results.AddRange(toCache);
                }
            }

            return results;
        }

        internal bool Commit(IWritableDatabaseRecord record)
        {
            if (record == null)
            {
                return false;
            }

            BaseDatabaseQuery query;

            // An existing row is updated by primary key with every QueryUpdateValues pair as a SET
            // clause; a new row gets the same pairs as insert values.
            if (record.ExistsInDataBase)
            {
                DatabaseQueryUpdate update = new DatabaseQueryUpdate(record.DatabaseTableName);
                update.AddEqualsWhereClause(record.DatabaseTablePKeyColumnName, record.ID);

                foreach (KeyValuePair<string, object> pair in record.QueryUpdateValues)
                {
                    update.AddSetClause(pair.Key, pair.Value);
                }

                query = update;
            }
            else
            {
                DatabaseQueryInsert insert = new DatabaseQueryInsert(record.DatabaseTableName, record.DatabaseTablePKeyColumnName);

                foreach (KeyValuePair<string, object> pair in record.QueryUpdateValues)
                {
                    insert.AddInsertValue(pair.Key, pair.Value);
                }

                query = insert;
            }

            DatabaseQueryResult result = ExecuteQuery(record.DatabaseSource, query);

            // For an insert, the first returned row is loaded back into the record, so values the
            // database produced for it appear on the object; update results are not read.
            if (query is DatabaseQueryInsert && result.IsSuccessful && result.ResultsCount > 0)
            {
                result.MoveToResultSetPosition(0);

                record.LoadFromResult(result);
            }

            // Commit neither takes Lock nor touches the cache, and it reports only whether the
            // query succeeded.
            return result.IsSuccessful;
        }
    }
}
