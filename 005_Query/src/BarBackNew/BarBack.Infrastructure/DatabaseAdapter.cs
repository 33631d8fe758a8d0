/*
 * Owns one SQLite connection for one database asset and runs queries on it. Open applies any
 * update the update manager reports as needed, before connecting and after connecting, and
 * recreates the connection after a post-connection update. Queries run under a per-instance lock.
 * A failed BaseDatabaseQuery triggers one close, reopen and retry, and the reopen re-checks for
 * updates. Each insert is followed by a select of the row with the highest primary key, and that
 * row is what the caller receives.
 */
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using BarBack.Infrastructure.Update;
using SQLite;
using System;

namespace BarBack.Infrastructure
{
    public class DatabaseAdapter
    {
        public bool IsOpen
        {
            get
            {
                // The adapter counts as open exactly while a connection object is held; Close
                // resets it to null.
                return DatabaseConnection != null;
            }
        }

        private IDatabaseHelper DatabaseHelper { get; set; }
        private DatabaseAssetInfo DatabaseAssetInfo { get; set; }
        private SQLiteConnection DatabaseConnection { get; set; }

        private object m_Lock = new object();

        
        public DatabaseAdapter(IDatabaseHelper helper, DatabaseAssetInfo databaseAssetInfo)
        {
            DatabaseHelper = helper;
            this.DatabaseAssetInfo = databaseAssetInfo;            
        }
        

        public void Open()
        {
            // Calling Open again does nothing, and the update checks are skipped while a
            // connection is held.
            if(DatabaseConnection != null)
            {
                return;
            }

            // The order is fixed: pre-connection update, then connect, then post-connection
            // update. The post-connection update is passed this adapter while its connection is
            // open.
            if(DatabaseUpdateManager.IsPreConnectionUpdateRequired(DatabaseAssetInfo))
            {
                DatabaseUpdateManager.PerformPreConnectionUpdate(this, DatabaseAssetInfo, DatabaseHelper);
            }
            
            DatabaseConnection = DatabaseHelper.CreateConnection(this.DatabaseAssetInfo.Name, DatabaseAssetInfo.EXTENSION);

            if (DatabaseUpdateManager.IsPostConnectionUpdateRequired(DatabaseAssetInfo))
            {
                DatabaseUpdateManager.PerformPostConnectionUpdate(this, DatabaseAssetInfo, DatabaseHelper);
                // After the update, the connection is closed and recreated, so later queries run
                // on a new connection.
                Close();
                DatabaseConnection = DatabaseHelper.CreateConnection(this.DatabaseAssetInfo.Name, DatabaseAssetInfo.EXTENSION);
            }
        }
        

        public void Close()
        {
            if(DatabaseConnection == null)
            {
                return;
            }

            DatabaseConnection.Close();
            DatabaseConnection = null;
        }

        public DatabaseQueryResult ExecuteQuery(BaseDatabaseQuery q)
        {
            DatabaseQueryResult result = DatabaseQueryResult.UNSUCESSFUL;

            // A null query returns UNSUCESSFUL without touching the connection.
            if (q == null)
            {
                return result;
            }

            if (TryExecuteQuery(q, out result))
            {
                return result;
            }
            
            // If query fails, likely needs a update. In order to get the most up to date update, we need to close the Database Adapter
            Close();
            // Reopening reruns Open's update checks. The retry's result is returned whether or not
            // it succeeds, so there is at most one retry.
            Open();

            TryExecuteQuery(q, out result);

            return result; 
        }        

        /// <summary>
        /// You should only use this if you if absolutly need to. Otherwise use BaseDatabaseQuery
        /// </summary>
        public DatabaseQueryResult ExecuteQuery(string query)
        {
            DatabaseQueryResult result = DatabaseQueryResult.UNSUCESSFUL;

            // Null or empty text is rejected before the lock is taken.
            if (string.IsNullOrEmpty(query))
            {
                return result;
            }            

            lock(m_Lock)
            {
                try
                {
                    // The statement is prepared directly on the raw handle and wrapped. Any
                    // exception while preparing or wrapping lands in the catch below.
                    result = new DatabaseQueryResult(SQLite3.Prepare2(DatabaseConnection.Handle, query));
                }
                catch (Exception)
                {
                    result = DatabaseQueryResult.UNSUCESSFUL;
                    // A failed statement returns UNSUCESSFUL, and Rollback is called on the
                    // connection before returning.
                    DatabaseConnection.Rollback();
                }
            }           
          
            return result;
        }

        /// <summary>
        /// Tries to execute query. Allows for easier extension of BaseDatabaseQueries
        /// </summary>
        private bool TryExecuteQuery(BaseDatabaseQuery query, out DatabaseQueryResult result)
        {            
            result = DatabaseQueryResult.UNSUCESSFUL;

            lock (m_Lock)
            {
                // The text is generated inside the lock. Empty text counts as failure and nothing
                // is executed.
                string queryStr = query.GenerateQuery();

                if(string.IsNullOrEmpty(queryStr))
                {
                    return false;
                }

                try
                {
                    // Handle Insert separately to get generated row primary key
                    if(query is DatabaseQueryInsert)
                    {
                        // Run insert
                        if (!ExecuteQuery(queryStr).IsSuccessful)
                        {
                            return false;
                        }

                        // Update query string to get last inserted item
                        DatabaseQueryInsert iQ = (DatabaseQueryInsert)query;
                        // Example: table Recipe with key column Id gives "SELECT * FROM Recipe
                        // ORDER BY Id DESC LIMIT 1". That is the row with the highest key, taken
                        // as the one just inserted.
                        queryStr = "SELECT * FROM " + iQ.TableName + " ORDER BY " + iQ.PkeyColumnName + " DESC LIMIT 1";
                        
                    }

                    // Calling ExecuteQuery(string) while this lock is already held works, because
                    // a C# lock can be re-entered by the thread that owns it.
                    result = ExecuteQuery(queryStr);
                }
                catch (Exception)
                {
                    result = DatabaseQueryResult.UNSUCESSFUL;
                }
            }
            
            // IsSuccessful of the result decides the return value, and the caller uses it to
            // decide whether to retry.
            return result.IsSuccessful;
        }
    }
}
