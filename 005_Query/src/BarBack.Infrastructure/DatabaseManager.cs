/*
 * Hands out one shared, opened DatabaseAdapter per database source and creates it on the first
 * request for that source. DatabaseHelper and the matching version must be assigned before that
 * first request, because the adapter is built from them then and kept in the cache. Lookup,
 * creation and opening all happen under one static lock, so concurrent callers receive the same
 * adapter instance.
 */
using BarBack.Common.Utility;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System;
using System.Collections.Generic;


namespace BarBack.Infrastructure
{
    public static class DatabaseManager
    {
        public static IDatabaseHelper DatabaseHelper { get; set; }
        /// <summary>
        /// These two are write-only from outside. They are read only when an adapter is first
        /// built, so a later change does not affect an adapter already cached.
        /// </summary>
        public static int MainVersion { private get; set; }
        public static int UserVersion { private get; set; }


        private static Dictionary<DatabaseSource, DatabaseAdapter> DatabaseAdapters { get; set; }
        private static object m_Lock = new object();

        static DatabaseManager()
        {
            DatabaseAdapters = new Dictionary<DatabaseSource, DatabaseAdapter>();
        }        

        public static DatabaseAdapter GetDatabaseAdapter(DatabaseSource s)
        {
            lock(m_Lock)
            {
                if (!DatabaseAdapters.ContainsKey(s))
                {
                    DatabaseAssetInfo info = null;

                    if(s == DatabaseSource.Main)
                    {
                        // Zero is the default of an unassigned int, so it is taken to mean the
                        // version was never set.
                        if(MainVersion == 0)
                        {
                            throw new Exception("Main database version not set");
                        }
                        info = new DatabaseAssetInfo(s, DatabaseUpdateType.Replace, "db_recipes_main", MainVersion);                        
                    }

                    if(s == DatabaseSource.User)
                    {
                        if (UserVersion == 0)
                        {
                            throw new Exception("User database version not set");
                        }
                        info = new DatabaseAssetInfo(s, DatabaseUpdateType.Script, "db_recipes_user_data", UserVersion);
                    }

                    // For a source other than Main or User, info stays null and an adapter is
                    // still cached with it.
                    DatabaseAdapters.Add(s, new DatabaseAdapter(DatabaseHelper, info));
                }

                DatabaseAdapter a = DatabaseAdapters[s];

                // An adapter that was closed through its public Close is reopened here before it
                // is handed out again.
                if (!a.IsOpen)
                {
                    a.Open();
                }

                return a;
            }            
        }
    }
}
