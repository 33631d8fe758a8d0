/*
 * Wraps one SQLite connection for a database asset, opening it lazily with any required update
 * steps and running queries under a lock. Query objects are turned into SQL and run, and on
 * failure they are retried once on a freshly reopened connection; inserts are followed by a select
 * that returns the newest row.
 */
using System;

using BarBack.Platform;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Update;

using SQLite;

namespace BarBack.Storage.Database
{
    internal class DatabaseAdapter
    {
        public bool IsOpen => DatabaseConnection != null;

        private IPlatformDatabaseHelper DatabaseHelper { get; set; }
        private DatabaseAssetInfo DatabaseAssetInfo { get; set; }
        private SQLiteConnection DatabaseConnection { get; set; }

        private object m_Lock = new object();

        public DatabaseAdapter(IPlatformDatabaseHelper helper, DatabaseAssetInfo databaseAssetInfo)
        {
            DatabaseHelper = helper;
            DatabaseAssetInfo = databaseAssetInfo;
        }

        /// <summary>
        /// Does nothing if already open. Pre-connection updates run before a connection exists;
        /// post-connection updates need one, and afterwards the connection is closed and created
        /// again.
        /// </summary>
        public void Open()
        {
            if (DatabaseConnection != null) return;
            
            if (DatabaseUpdateManager.IsPreConnectionUpdateRequired(DatabaseAssetInfo))
                DatabaseUpdateManager.PerformPreConnectionUpdate(this, DatabaseAssetInfo, DatabaseHelper);

            DatabaseConnection = DatabaseHelper.CreateConnection(DatabaseAssetInfo.Name,
                DatabaseAssetInfo.EXTENSION);

            if (DatabaseUpdateManager.IsPostConnectionUpdateRequired(DatabaseAssetInfo))
            {
                DatabaseUpdateManager.PerformPostConnectionUpdate(this, DatabaseAssetInfo, DatabaseHelper);
                Close();
                DatabaseConnection = DatabaseHelper.CreateConnection(DatabaseAssetInfo.Name,
                    DatabaseAssetInfo.EXTENSION);
            }
        }

        public void Close()
        {
            if (DatabaseConnection == null) return;
            DatabaseConnection.Close();
            DatabaseConnection = null;
        }

        /// <summary>
        /// A null query returns UNSUCESSFUL. After a failed first attempt the connection is closed
        /// and reopened, which may rerun update steps, and the second attempt's result is returned
        /// whether or not it succeeded.
        /// </summary>
        public DatabaseQueryResult ExecuteQuery(BaseDatabaseQuery q)
        {
            DatabaseQueryResult queryResult = DatabaseQueryResult.UNSUCESSFUL;
            if (q == null) return queryResult;
            
            if (TryExecuteQuery(q, out queryResult)) return queryResult;
            
            Close();
            Open();
            TryExecuteQuery(q, out queryResult);
            
            return queryResult;
        }

        public DatabaseQueryResult ExecuteQuery(string query)
        {
            DatabaseQueryResult queryResult = DatabaseQueryResult.UNSUCESSFUL;
            if (String.IsNullOrEmpty(query)) return queryResult;
            
            // m_Lock is also taken by TryExecuteQuery before it calls here; C# locks are
            // re-entrant on the same thread, so that nesting does not deadlock.
            lock (m_Lock)
            {
                try
                {
                    // Prepare2 compiles the SQL into a statement handle on this connection, and
                    // DatabaseQueryResult wraps that handle.
                    queryResult = new DatabaseQueryResult(SQLite3.Prepare2(DatabaseConnection.Handle, query));   
                }
                catch (Exception)
                {
                    queryResult = DatabaseQueryResult.UNSUCESSFUL;
                    DatabaseConnection.Rollback();
                }
            }

            return queryResult;
        }

        private bool TryExecuteQuery(BaseDatabaseQuery query, out DatabaseQueryResult result)
        {
            result = DatabaseQueryResult.UNSUCESSFUL;
            
            lock (m_Lock)
            {
                string generatedQuery = query.GenerateQuery();
                if (string.IsNullOrEmpty(generatedQuery)) return false;
                
                try
                {
                    // For an insert, the newest row by descending primary key is selected and
                    // returned; for example, table Drink with key Id gives SELECT * FROM Drink
                    // ORDER BY Id DESC LIMIT 1.
                    if (query is DatabaseQueryInsert)
                    {
                        if (!ExecuteQuery(generatedQuery).IsSuccessful) return false;
                        
                        DatabaseQueryInsert q = (DatabaseQueryInsert)query;
                        generatedQuery = "SELECT * FROM " + q.TableName + " ORDER BY " + q.PkeyColumnName + " DESC LIMIT 1";
                    }
                    
                    result = ExecuteQuery(generatedQuery);
                }
                catch (Exception)
                {
                    result = DatabaseQueryResult.UNSUCESSFUL;
                }
            }

            return result.IsSuccessful;
        }
    }
}
