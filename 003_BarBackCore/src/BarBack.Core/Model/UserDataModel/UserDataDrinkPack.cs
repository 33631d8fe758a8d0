/*
 * Holds whether the user owns a given drink pack, keyed by a context key, together with the time
 * that ownership was last set. The IsOwnedByUser setter stamps the current local time.
 * LoadFromResult restores the flag and timestamp from a row straight into storage and marks the
 * instance as existing in the database. The select and update maps expose those values by column,
 * and the data lives in the user database.
 */
using System;
using System.Collections.Generic;

using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using BarBack.Common.Interface;

namespace BarBack.Core.Model.UserDataModel
{
    /// <summary>
    /// Model representing a context specific drink pack
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("T:{ContextKey} ({ID})")]
    public class UserDataDrinkPack : IUserDataModel, IUserCanOwn
    {
        #region DB_STRUCTURE

        private static string DB_TABLE_NAME = "tbl_DrinkPackData";

        // Column name prefix
        private static string DB_COLUMN_NAME_PREFIX = "dpd_";
        // Column names
        private static string DB_COLUMN_NAME_PKEY =                  $"{DB_COLUMN_NAME_PREFIX}id_pkey";
        private static string DB_COLUMN_NAME_PACK_KEY =              $"{DB_COLUMN_NAME_PREFIX}pack_key";
        private static string DB_COLUMN_NAME_HAS =                   $"{DB_COLUMN_NAME_PREFIX}has";
        private static string DB_COLUMN_NAME_HAS_TIMESTAMP =         $"{DB_COLUMN_NAME_PREFIX}has_timestamp";

        #endregion

        public int ID { get; internal set; }

        /// <summary>
        /// Pack key stored in the pack-key column, which is also reported as the context-key column
        /// at the end of the class.
        /// </summary>
        public string ContextKey { get; set; }

        private bool m_IsOwnedByUser;
        public bool IsOwnedByUser
        {
            get => m_IsOwnedByUser;
            set
            {
                // Every assignment refreshes the timestamp, even one that repeats the current
                // value.
                m_IsOwnedByUser = value;
                IsOwnedByUserTimestamp = DateTime.Now;
            }
        }
        /// <summary>
        /// Not initialised, so it holds default(DateTime) until the setter runs or a row is loaded.
        /// </summary>
        public DateTime IsOwnedByUserTimestamp { get; set; }


        #region Constructors

        /// <summary>
        /// New instances start false; only LoadFromResult sets it true.
        /// </summary>
        internal bool ExistsInDataBase { get; private set; }

        public UserDataDrinkPack()
        {
            ID = -1;
            ExistsInDataBase = false;
        }

        #endregion Constructors

        #region IWithName interface members

        private static string TAG_PREFIX = "USER_DATA_DRINKPACK_";
        /// <summary>
        /// ID 3 gives Name "USER_DATA_DRINKPACK_3"; AltName appends the context key instead of the
        /// id.
        /// </summary>
        public string Name   => $"{TAG_PREFIX}{ID}";
        public string AltName => TAG_PREFIX + ContextKey;

        #endregion IWithName interface members
        #region IDatabaseRecord interface members


        // IDatabaseRecord
        string    IDatabaseRecord.DatabaseTableName            => DB_TABLE_NAME;
        string    IDatabaseRecord.DatabaseTablePKeyColumnName  => DB_COLUMN_NAME_PKEY;
        string    IDatabaseRecord.DatabaseTableColumnPrefix    => DB_COLUMN_NAME_PREFIX;
        Infrastructure.Enum.DatabaseSource IDatabaseRecord.DatabaseSource => Infrastructure.Enum.DatabaseSource.User;


        List<string> IDatabaseRecord.QuerySelectColumns  =>
            new List<string>{
                DB_COLUMN_NAME_PKEY,
                DB_COLUMN_NAME_PACK_KEY,
                DB_COLUMN_NAME_HAS,
                DB_COLUMN_NAME_HAS_TIMESTAMP
            };

        Dictionary<string, object>   IDatabaseRecord.QuerySelectValues
        {
            get
            {
                var values = new Dictionary<string, object>();
                // The id and key are added only when set, but ownership and its timestamp are
                // always present, so a new instance maps to false and default(DateTime).
                if ( ID >= 0 )
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                if ( !string.IsNullOrEmpty(ContextKey) )
                    values.Add(DB_COLUMN_NAME_PACK_KEY, ContextKey);
                values.Add(DB_COLUMN_NAME_HAS, IsOwnedByUser);
                values.Add(DB_COLUMN_NAME_HAS_TIMESTAMP, IsOwnedByUserTimestamp);
                return values;
            }
        }


        void IDatabaseRecord.LoadFromResult(Infrastructure.Query.DatabaseQueryResult r)
        {
            if ( r == null )
                return;

            ID                     = r.ReadInt(DB_COLUMN_NAME_PKEY);
            ContextKey             = r.ReadString(DB_COLUMN_NAME_PACK_KEY);
            // The field is written directly because the IsOwnedByUser setter would overwrite the
            // timestamp just read with the current time.
            m_IsOwnedByUser        = r.ReadBool(DB_COLUMN_NAME_HAS);
            IsOwnedByUserTimestamp = r.ReadDateTime(DB_COLUMN_NAME_HAS_TIMESTAMP);
            ExistsInDataBase       = true;
        }
        

        #endregion IDatabaseRecord interface members

        #region IWritableDatabaseRecord interface members
        
        bool IWritableDatabaseRecord.ExistsInDataBase => ExistsInDataBase;

        /// <summary>
        /// The primary key is not among the update columns or values.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns =>
            new List<string>{
                DB_COLUMN_NAME_PACK_KEY,
                DB_COLUMN_NAME_HAS,
                DB_COLUMN_NAME_HAS_TIMESTAMP
            };


        /// <summary>
        /// Unlike the select map, a null ContextKey is written here as a null entry.
        /// </summary>
        Dictionary<string, object> IWritableDatabaseRecord.QueryUpdateValues =>
            new Dictionary<string, object>
            {
                { DB_COLUMN_NAME_PACK_KEY,     ContextKey },
                { DB_COLUMN_NAME_HAS,          IsOwnedByUser },
                { DB_COLUMN_NAME_HAS_TIMESTAMP, IsOwnedByUserTimestamp },
            };


        #endregion IWritableDatabaseRecord interface members

        string IDatabaseRecordWithContextKey.DatabaseTableContextKeyColumnName => DB_COLUMN_NAME_PACK_KEY;
    }
}
