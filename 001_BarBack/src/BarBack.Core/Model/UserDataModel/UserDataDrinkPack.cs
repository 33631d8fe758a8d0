/*
 * Records whether the user owns a drink pack, identified by a context key, and when that ownership
 * last changed, in the user database. Assigning IsOwnedByUser stamps the time and commits the
 * object through the shared UserDataDrinkPack flyweight. LoadFromResult instead fills the backing
 * field directly and marks the record as existing in the database. The select filter carries the
 * key and the ID only when they are set, but it always carries the ownership flag and its
 * timestamp.
 */
using System;
using System.Collections.Generic;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Storage.Database;
using BarBack.Common.Interface;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Model.UserDataModel
{
    [System.Diagnostics.DebuggerDisplay("T:{ContextKey} ({ID})")]
    public class UserDataDrinkPack : IUserDataModel,
        IDatabaseRecordWithContextKey,
        IWritableDatabaseRecord,
        IUserCanOwn
    {
        // ---------------------------------------------------------------------
        // Constants
        private static string DB_TABLE_NAME = "tbl_DrinkPackData";

        /// <summary>
        /// The column names below concatenate this prefix during static initialization, which runs
        /// top to bottom, so the prefix has to stay above them.
        /// </summary>
        private static string DB_COLUMN_NAME_PREFIX = "dpd_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_PACK_KEY = DB_COLUMN_NAME_PREFIX + "pack_key";
        private static string DB_COLUMN_NAME_HAS = DB_COLUMN_NAME_PREFIX + "has";
        private static string DB_COLUMN_NAME_HAS_TIMESTAMP = DB_COLUMN_NAME_PREFIX + "has_timestamp";
        private static string TAG_PREFIX = "USER_DATA_DRINKPACK_";

        #region Accessor
        #endregion
        // ---------------------------------------------------------------------
        // Members

        public int ID { get; internal set; }
        /// <summary>
        /// Assigning the key does not commit. It is the pack key column that
        /// DatabaseTableContextKeyColumnName names.
        /// </summary>
        public string ContextKey { get; set; } // Key

        private bool m_IsOwnedByUser = false;
        public bool IsOwnedByUser
        {
            get
            {
                return this.m_IsOwnedByUser;
            }
            // Unlike the glass, ingredient and drink setters, this one has no equality check.
            // Assigning the current value again still refreshes the timestamp and commits.
            set
            {
                this.m_IsOwnedByUser = value;
                this.IsOwnedByUserTimestamp = DateTime.Now;
                FlyweightManager.GetUserDataFlyweight<UserDataDrinkPack>().Commit(this);
            }
        }
        /// <summary>
        /// Holds the DateTime default until it is assigned. Setting it directly does not commit.
        /// </summary>
        public DateTime IsOwnedByUserTimestamp { get; set; }

        /// <summary>
        /// Set only by LoadFromResult, and exposed to the writer through the explicit
        /// IWritableDatabaseRecord member below.
        /// </summary>
        internal bool ExistsInDataBase { get; private set; }
        // ---------------------------------------------------------------------
        // Instance Constructors

        public UserDataDrinkPack()
        {
            // -1 means there is no database ID yet, so QuerySelectValues leaves the primary key
            // out of the filter.
            this.ID = -1;
            this.ExistsInDataBase = false;
        }
        // ---------------------------------------------------------------------
        // DatabaseRecord related properties

        public string Name => $"{TAG_PREFIX}{this.ID}";
        /// <summary>
        /// While the ID is still -1, Name reads as the prefix followed by -1, whereas AltName
        /// follows the context key.
        /// </summary>
        public string AltName => TAG_PREFIX + this.ContextKey;

        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetUserDataFlyweight<UserDataDrinkPack>();
        }
        #region IDatabaseRecord
        string IDatabaseRecord.DatabaseTableName => UserDataDrinkPack.DB_TABLE_NAME;
        string IDatabaseRecord.DatabaseTablePKeyColumnName => UserDataDrinkPack.DB_COLUMN_NAME_PKEY;
        string IDatabaseRecord.DatabaseTableColumnPrefix => UserDataDrinkPack.DB_COLUMN_NAME_PREFIX;
        DatabaseSource IDatabaseRecord.DatabaseSource => DatabaseSource.User;

        // SELECT [column name] FROM [table name] WHERE [column name] = [value]
        List<string> IDatabaseRecord.QuerySelectColumns => new List<string>
        {
            UserDataDrinkPack.DB_COLUMN_NAME_PKEY,
            UserDataDrinkPack.DB_COLUMN_NAME_PACK_KEY,
            UserDataDrinkPack.DB_COLUMN_NAME_HAS,
            UserDataDrinkPack.DB_COLUMN_NAME_HAS_TIMESTAMP
        };
        /// <summary>
        /// For a new instance with key K and nothing else set, the filter holds the pack key K,
        /// ownership false and the default DateTime timestamp.
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> ret = new Dictionary<string, object>();
                if (this.ID >= 0) { ret.Add(UserDataDrinkPack.DB_COLUMN_NAME_PKEY, this.ID); }
                if (!String.IsNullOrEmpty(this.ContextKey)) { ret.Add(UserDataDrinkPack.DB_COLUMN_NAME_PACK_KEY, this.ContextKey); }
                ret.Add(UserDataDrinkPack.DB_COLUMN_NAME_HAS, this.IsOwnedByUser);
                ret.Add(UserDataDrinkPack.DB_COLUMN_NAME_HAS_TIMESTAMP, this.IsOwnedByUserTimestamp);
                return ret;
            }
        }
        /// <summary>
        /// A null result changes nothing and leaves ExistsInDataBase false. Otherwise every field,
        /// including the ownership backing field, is overwritten from the row without triggering a
        /// commit.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null) { return; }
            this.ID = r.ReadInt(UserDataDrinkPack.DB_COLUMN_NAME_PKEY);
            this.ContextKey = r.ReadString(UserDataDrinkPack.DB_COLUMN_NAME_PACK_KEY);
            this.m_IsOwnedByUser = r.ReadBool(UserDataDrinkPack.DB_COLUMN_NAME_HAS);
            this.IsOwnedByUserTimestamp = r.ReadDateTime(UserDataDrinkPack.DB_COLUMN_NAME_HAS_TIMESTAMP);
            this.ExistsInDataBase = true;
        }
        #endregion
        #region IWritableDatabaseRecord
        bool IWritableDatabaseRecord.ExistsInDataBase => this.ExistsInDataBase;
        // UPDATE [table name] SET [column name]=[value] WHERE [column name]=[value]
        List<string> IWritableDatabaseRecord.QueryUpdateColumns => new List<string>
            {
                UserDataDrinkPack.DB_COLUMN_NAME_PACK_KEY,
                UserDataDrinkPack.DB_COLUMN_NAME_HAS,
                UserDataDrinkPack.DB_COLUMN_NAME_HAS_TIMESTAMP
            };
        /// <summary>
        /// Sends the key, the flag and the timestamp unconditionally. The primary key is not among
        /// them.
        /// </summary>
        Dictionary<string, object> IWritableDatabaseRecord.QueryUpdateValues
            => new Dictionary<string, object>
            {
                { UserDataDrinkPack.DB_COLUMN_NAME_PACK_KEY, this.ContextKey},
                { UserDataDrinkPack.DB_COLUMN_NAME_HAS, this.IsOwnedByUser},
                { UserDataDrinkPack.DB_COLUMN_NAME_HAS_TIMESTAMP, this.IsOwnedByUserTimestamp},
            };
        #endregion
        #region IDatabaseRecordWithContextKey
        string IDatabaseRecordWithContextKey.DatabaseTableContextKeyColumnName
            => UserDataDrinkPack.DB_COLUMN_NAME_PACK_KEY;
        #endregion
    }
}
