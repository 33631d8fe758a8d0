/*
 * Keeps one DatabaseAdapter per DatabaseSource, created on first request and reopened whenever it
 * is found closed, all under a single static lock.
 */
using System.Collections.Generic;

using BarBack.Platform;
using BarBack.Storage.Database;

namespace BarBack.Storage.Database
{
    internal static class DatabaseManager
    {
        /// <summary>
        /// Must be set before the first GetDatabaseAdapter call, since each adapter captures the
        /// helper when it is created.
        /// </summary>
        public static IPlatformDatabaseHelper DatabaseHelper { get; set; }
        
        private static Dictionary<DatabaseSource, DatabaseAdapter> DatabaseAdapters { get; set; }

        static DatabaseManager()
        {
            DatabaseAdapters = new Dictionary<DatabaseSource, DatabaseAdapter>();
        }

        private static int DB_VERSION_MAIN = 59;
        private static int DB_VERSION_USER = 3;

        private static object m_Lock = new object();

        public static DatabaseAdapter GetDatabaseAdapter(DatabaseSource s)
        {
            lock (m_Lock)
            {
                if (!DatabaseAdapters.ContainsKey(s))
                {
                    DatabaseAssetInfo databaseAssetInfo = null;
                    // Main is versioned 59 and replaced on update, and User is versioned 3 and
                    // updated by script; any other source gets an adapter with null asset info.
                    if (s == DatabaseSource.Main)
                        databaseAssetInfo = new DatabaseAssetInfo(s, DatabaseUpdateType.Replace, "db_recipes_main",
                            DB_VERSION_MAIN);
                    else if (s == DatabaseSource.User)
                        databaseAssetInfo = new DatabaseAssetInfo(s, DatabaseUpdateType.Script, "db_recipes_user_data",
                            DB_VERSION_USER);

                    DatabaseAdapters.Add(s, new DatabaseAdapter(DatabaseHelper, databaseAssetInfo));
                }

                DatabaseAdapter databaseAdapter = DatabaseAdapters[s];
                // Callers receive an adapter that has been opened, with any update steps run on
                // first use.
                if (!databaseAdapter.IsOpen) databaseAdapter.Open();
                return databaseAdapter;
            }
        }
    }
}
