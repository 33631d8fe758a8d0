/*
 * Holds one user's data for a drink, identified by a context key string: a bookmark flag, the time
 * that flag last changed, and free-text notes, all kept in the user database. The IsBookmarked and
 * Notes setters skip unchanged values; otherwise they write through at once by handing the object
 * to the shared UserDataDrink flyweight's Commit. LoadFromResult fills the backing fields directly
 * and then sets ExistsInDataBase, which starts false and is set nowhere else. Selects filter only
 * by the fields that are set, while updates always send every non-key column.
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
    public class UserDataDrink : IUserDataModel,
        IDatabaseRecordWithContextKey,
        IWritableDatabaseRecord,
        IWithID,
        IWithName
    {
        // ---------------------------------------------------------------------
        // Constants
        private static string DB_TABLE_NAME = "tbl_DrinkData";

        private static string DB_COLUMN_NAME_PREFIX = "drd_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_DRINK_KEY = DB_COLUMN_NAME_PREFIX + "drink_key";
        private static string DB_COLUMN_NAME_BOOKMARK = DB_COLUMN_NAME_PREFIX + "bookmark";
        private static string DB_COLUMN_NAME_BOOKMARK_TIMESTAMP = DB_COLUMN_NAME_PREFIX + "bookmark_timestamp";
        private static string DB_COLUMN_NAME_NOTES = DB_COLUMN_NAME_PREFIX + "notes";

        private static string TAG_PREFIX = "USER_DATA_DRINK_";

        #region Accessor
        #endregion
        // ---------------------------------------------------------------------
        // Members

        public int ID { get; internal set; }
        /// <summary>
        /// Assigning the key does not commit. It fills the column named by
        /// DatabaseTableContextKeyColumnName, so it ties this data to one drink.
        /// </summary>
        public string ContextKey { get; set; } // Key

        // Am I a favorite?
        private bool m_IsBookmarked = false;
        public bool IsBookmarked
        {
            get
            {
                return this.m_IsBookmarked;
            }
            set
            {
                // Setting the same value returns early, so a redundant assignment neither moves
                // the timestamp nor commits.
                if (this.m_IsBookmarked == value) { return; }
                this.m_IsBookmarked = value;
                // The timestamp is updated before Commit, so the committed state carries the new
                // time of change.
                this.BookmarkTimestamp = DateTime.Now;
                FlyweightManager.GetUserDataFlyweight<UserDataDrink>().Commit(this);
            }
        }

        /// <summary>
        /// Unlike the flag, writing this property directly does not commit. It stays at the
        /// DateTime default until a setter or a load assigns it.
        /// </summary>
        public DateTime BookmarkTimestamp { get; set; }

        private string m_Notes = null;
        public string Notes
        {
            get
            {
                return this.m_Notes;
            }
            set
            {
                // Skips only real no-ops: null to null, or existing text equal to the new text.
                // Null to an empty string, or "a" to null, both fall through and commit.
                if ((this.m_Notes == null && value == null) || (this.m_Notes != null && this.m_Notes.Equals(value)))
                {
                    return;
                }
                this.m_Notes = value;
                FlyweightManager.GetUserDataFlyweight<UserDataDrink>().Commit(this);
            }
        }

        /// <summary>
        /// Starts false and turns true only in LoadFromResult, so a record built in code reports
        /// false until a row has been loaded into it.
        /// </summary>
        internal bool ExistsInDataBase { get; private set; }
        // ---------------------------------------------------------------------
        // Instance Constructors

        public UserDataDrink()
        {
            this.ID = -1;
            this.ExistsInDataBase = false;
        }
        // ---------------------------------------------------------------------
        // DatabaseRecord related properties

        public string Name => $"{TAG_PREFIX}{this.ID}";
        /// <summary>
        /// Name embeds the ID, giving the prefix followed by -1 before a load, while AltName embeds
        /// the context key. A null key leaves just the prefix.
        /// </summary>
        public string AltName => TAG_PREFIX + this.ContextKey;

        /// <summary>
        /// Returns the flyweight obtained the same way the setters obtain the one they commit to.
        /// </summary>
        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetUserDataFlyweight<UserDataDrink>();
        }
        #region IDatabaseRecord
        string IDatabaseRecord.DatabaseTableName => UserDataDrink.DB_TABLE_NAME;
        string IDatabaseRecord.DatabaseTablePKeyColumnName => UserDataDrink.DB_COLUMN_NAME_PKEY;
        string IDatabaseRecord.DatabaseTableColumnPrefix  => UserDataDrink.DB_COLUMN_NAME_PREFIX;
        /// <summary>
        /// User-data records use the user database, whereas relation records such as the glass
        /// alternatives use the main one.
        /// </summary>
        DatabaseSource IDatabaseRecord.DatabaseSource => DatabaseSource.User;

        // SELECT [column name] FROM [table name] WHERE [column name] = [value]
        List<string> IDatabaseRecord.QuerySelectColumns => new List<string>
        {
            UserDataDrink.DB_COLUMN_NAME_PKEY,
            UserDataDrink.DB_COLUMN_NAME_DRINK_KEY,
            UserDataDrink.DB_COLUMN_NAME_BOOKMARK,
            UserDataDrink.DB_COLUMN_NAME_BOOKMARK_TIMESTAMP,
            UserDataDrink.DB_COLUMN_NAME_NOTES,
        };
        /// <summary>
        /// ID and key are added only when set, the bookmark flag always, and notes only when
        /// non-empty. For example, a new instance with only its key set yields the key, bookmark
        /// false and the timestamp entry.
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> ret = new Dictionary<string, object>();
                if (this.ID >= 0) { ret.Add(UserDataDrink.DB_COLUMN_NAME_PKEY, this.ID); }
                if (!String.IsNullOrEmpty(this.ContextKey)) { ret.Add(UserDataDrink.DB_COLUMN_NAME_DRINK_KEY, this.ContextKey); }
                ret.Add(UserDataDrink.DB_COLUMN_NAME_BOOKMARK, this.IsBookmarked);
                if (this.BookmarkTimestamp != null) { ret.Add(UserDataDrink.DB_COLUMN_NAME_BOOKMARK_TIMESTAMP, this.BookmarkTimestamp); }
                if (!String.IsNullOrEmpty(this.Notes)) { ret.Add(UserDataDrink.DB_COLUMN_NAME_NOTES, this.Notes); }
                return ret;
            }
        }
        /// <summary>
        /// Writes the backing fields rather than going through the setters, so loading a row does
        /// not stamp a new time or commit the row back.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null) { return; }
            this.ID = r.ReadInt(UserDataDrink.DB_COLUMN_NAME_PKEY);
            this.ContextKey = r.ReadString(UserDataDrink.DB_COLUMN_NAME_DRINK_KEY);
            this.m_IsBookmarked = r.ReadBool(UserDataDrink.DB_COLUMN_NAME_BOOKMARK);
            this.BookmarkTimestamp = r.ReadDateTime(UserDataDrink.DB_COLUMN_NAME_BOOKMARK_TIMESTAMP);
            this.m_Notes = r.ReadString(UserDataDrink.DB_COLUMN_NAME_NOTES);
            this.ExistsInDataBase = true;
        }
        #endregion
        #region IWritableDatabaseRecord
        bool IWritableDatabaseRecord.ExistsInDataBase => this.ExistsInDataBase;
        // UPDATE [table name] SET [column name]=[value] WHERE [column name]=[value]
        List<string> IWritableDatabaseRecord.QueryUpdateColumns => new List<string>
            {
                UserDataDrink.DB_COLUMN_NAME_DRINK_KEY,
                UserDataDrink.DB_COLUMN_NAME_BOOKMARK,
                UserDataDrink.DB_COLUMN_NAME_BOOKMARK_TIMESTAMP,
                UserDataDrink.DB_COLUMN_NAME_NOTES,
            };
        /// <summary>
        /// Every non-key column is sent, including null notes, unlike the select filter, which
        /// leaves empty notes out. The primary key is not among the updated columns.
        /// </summary>
        Dictionary<string, object> IWritableDatabaseRecord.QueryUpdateValues
            => new Dictionary<string, object>
            {
                { UserDataDrink.DB_COLUMN_NAME_DRINK_KEY, this.ContextKey},
                { UserDataDrink.DB_COLUMN_NAME_BOOKMARK, this.IsBookmarked},
                { UserDataDrink.DB_COLUMN_NAME_BOOKMARK_TIMESTAMP, this.BookmarkTimestamp},
                { UserDataDrink.DB_COLUMN_NAME_NOTES, this.Notes},
            };
        #endregion
        #region IDatabaseRecordWithContextKey
        string IDatabaseRecordWithContextKey.DatabaseTableContextKeyColumnName
            => UserDataDrink.DB_COLUMN_NAME_DRINK_KEY;
        #endregion
    }
}
