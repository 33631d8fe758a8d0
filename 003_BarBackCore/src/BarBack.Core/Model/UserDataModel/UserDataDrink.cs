/*
 * Holds a user's per-drink data, keyed by a context key: a bookmark flag with the time it last
 * changed, and free-text notes. Changing IsBookmarked stamps BookmarkTimestamp with the current
 * local time. LoadFromResult writes the backing fields directly, so values read from a row keep
 * their stored timestamp, and then flags the instance as existing in the database.
 * QuerySelectValues builds a partial column map, while QueryUpdateValues always supplies every
 * non-key column, and the data lives in the user database.
 */
using System;
using System.Collections.Generic;

using BarBack.Infrastructure.Interface;

namespace BarBack.Core.Model.UserDataModel
{
    /// <summary>
    /// Model representing a context specific drink
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("T:{ContextKey} ({ID})")]
    public class UserDataDrink : IUserDataModel
    {
        #region DB_STRUCTURE

        private static string DB_TABLE_NAME = "tbl_DrinkData";

        // Column name prefix
        private static string DB_COLUMN_NAME_PREFIX = "drd_";
        // Column names
        private static string DB_COLUMN_NAME_PKEY =             $"{DB_COLUMN_NAME_PREFIX}id_pkey";
        private static string DB_COLUMN_NAME_DRINK_KEY =        $"{DB_COLUMN_NAME_PREFIX}drink_key";
        private static string DB_COLUMN_NAME_BOOKMARK =         $"{DB_COLUMN_NAME_PREFIX}bookmark";
        private static string DB_COLUMN_NAME_BOOKMARK_TIMESTAMP = $"{DB_COLUMN_NAME_PREFIX}bookmark_timestamp";
        private static string DB_COLUMN_NAME_NOTES =            $"{DB_COLUMN_NAME_PREFIX}notes";
        #endregion

        public int ID { get; internal set; }

        /// <summary>
        /// Key that ties this record to a drink; it is stored in the drink-key column, which is
        /// also reported as the context-key column.
        /// </summary>
        public string ContextKey { get; set; }

        private bool m_IsBookmarked;
        public bool IsBookmarked
        {
            get => m_IsBookmarked;
            set
            {
                // The timestamp moves only on a real change, so setting true on an already
                // bookmarked drink keeps the original time.
                if ( m_IsBookmarked != value )
                {
                    m_IsBookmarked = value;
                    BookmarkTimestamp = DateTime.Now;
                }
            }
        }
        /// <summary>
        /// Starts at DateTime.MinValue and stays there until the flag changes or a row is loaded.
        /// </summary>
        public DateTime BookmarkTimestamp { get; set; } = DateTime.MinValue;

        private string m_Notes = null;
        public string Notes 
        {
            get => m_Notes;
            set
            {
                // The first clause handles a null current value so Equals is never called on null;
                // replacing a non-null value with null takes the second clause, since Equals(null)
                // is false.
                if(
                    (m_Notes == null &&        value != null) ||
                    (m_Notes != null && !(m_Notes.Equals(value)))
                )
                    m_Notes = value;
            }
        }


        #region Constructors

        /// <summary>
        /// New instances start false; only LoadFromResult sets it true.
        /// </summary>
        internal bool ExistsInDataBase { get; private set; }

        public UserDataDrink()
        {
            ID = -1;
            ExistsInDataBase = false;
        }

        #endregion Constructors

        #region IWithName interface members

        private static string TAG_PREFIX = "USER_DATA_DRINK_";
        /// <summary>
        /// Name is built from the row id and AltName from the context key, e.g. ID 7 gives
        /// "USER_DATA_DRINK_7", and an unsaved instance gives "USER_DATA_DRINK_-1".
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

        // IDatabaseRecordWithContextKey
        string IDatabaseRecordWithContextKey.DatabaseTableContextKeyColumnName => DB_COLUMN_NAME_DRINK_KEY;


        List<string> IDatabaseRecord.QuerySelectColumns  =>
            new List<string>{
                DB_COLUMN_NAME_PKEY,
                DB_COLUMN_NAME_DRINK_KEY,
                DB_COLUMN_NAME_BOOKMARK,
                DB_COLUMN_NAME_BOOKMARK_TIMESTAMP,
                DB_COLUMN_NAME_NOTES
            };

        Dictionary<string, object>   IDatabaseRecord.QuerySelectValues
        {
            get
            {
                var values = new Dictionary<string, object>();
                // ID, ContextKey and Notes are added only when set, but the bookmark flag and
                // timestamp are always added, so a new instance still contributes false and
                // DateTime.MinValue.
                if ( ID >= 0 )
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                if ( !string.IsNullOrEmpty(ContextKey) )
                    values.Add(DB_COLUMN_NAME_DRINK_KEY, ContextKey);
                values.Add(DB_COLUMN_NAME_BOOKMARK, IsBookmarked);
                values.Add(DB_COLUMN_NAME_BOOKMARK_TIMESTAMP, BookmarkTimestamp);
                if ( !string.IsNullOrEmpty(Notes) )
                    values.Add(DB_COLUMN_NAME_NOTES, Notes);
                return values;
            }
        }


        void IDatabaseRecord.LoadFromResult(Infrastructure.Query.DatabaseQueryResult r)
        {
            if ( r == null )
                return;

            ID                = r.ReadInt(DB_COLUMN_NAME_PKEY);
            ContextKey        = r.ReadString(DB_COLUMN_NAME_DRINK_KEY);
            // Backing fields are assigned directly to bypass the setter, which would otherwise
            // replace the stored timestamp with the current time.
            m_IsBookmarked    = r.ReadBool(DB_COLUMN_NAME_BOOKMARK);
            BookmarkTimestamp = r.ReadDateTime(DB_COLUMN_NAME_BOOKMARK_TIMESTAMP);
            m_Notes           = r.ReadString(DB_COLUMN_NAME_NOTES);
            ExistsInDataBase  = true;
        }
        

        #endregion IDatabaseRecord interface members

        #region IWritableDatabaseRecord interface members
        
        bool IWritableDatabaseRecord.ExistsInDataBase => ExistsInDataBase;

        /// <summary>
        /// The primary key is left out of the update columns and values.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns =>
            new List<string>{
                DB_COLUMN_NAME_DRINK_KEY,
                DB_COLUMN_NAME_BOOKMARK,
                DB_COLUMN_NAME_BOOKMARK_TIMESTAMP,
                DB_COLUMN_NAME_NOTES
            };


        /// <summary>
        /// Unlike QuerySelectValues, a null ContextKey or Notes is included here as a null entry.
        /// </summary>
        Dictionary<string, object> IWritableDatabaseRecord.QueryUpdateValues =>
            new Dictionary<string, object>
            {
                { DB_COLUMN_NAME_DRINK_KEY,         ContextKey },
                { DB_COLUMN_NAME_BOOKMARK,          IsBookmarked },
                { DB_COLUMN_NAME_BOOKMARK_TIMESTAMP, BookmarkTimestamp },
                { DB_COLUMN_NAME_NOTES,             Notes },
            };

        #endregion IWritableDatabaseRecord interface members
    }
}
