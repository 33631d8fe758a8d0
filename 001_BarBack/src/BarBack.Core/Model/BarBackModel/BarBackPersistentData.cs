/*
 * Stores a tagged string value and the time it last changed, in a table that can be written as
 * well as read. Assigning a different value to Data stamps Timestamp with the local time and
 * immediately commits the object through this type's flyweight. LoadFromResult fills the backing
 * field directly, so loading never commits. ExistsInDataBase turns true only after a load and is
 * exposed to writers through IWritableDatabaseRecord. The reserved tags name the stored items, and
 * two constants describe a delimited value format.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Storage.Database;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Model.BarBackModel
{
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackPersistentData : IBarBackModel, IDatabaseRecordWithTag, IWritableDatabaseRecord
    {
        /*
         * Data members not pertaining to display
         */

        private string m_Data;
        /// <summary>
        /// Stays at the default DateTime until the Data setter or LoadFromResult assigns it.
        /// </summary>
        public DateTime Timestamp { get; private set; }
        public string Data
        {
            get { return m_Data; }
            set
            {
                // Commits only on a change. Assigning "a" when Data is already "a" does nothing,
                // but any assignment while the field is null commits, even assigning null again.
                if (m_Data == null || !m_Data.Equals(value))
                {
                    m_Data = value;
                    // The time is set before Commit, so the object handed over already carries
                    // both the new data and its timestamp.
                    this.Timestamp = DateTime.Now;
                    FlyweightManager.GetBarBackFlyweight<BarBackPersistentData>().Commit(this);
                }
            }
        }

        /*
         * Check to see if exists before writing, as invokation of Commit reading/writing may create it
         */

        internal bool ExistsInDataBase { get; private set; }

        /*
         * Constructors
         */

        public BarBackPersistentData()
        {
            ID = -1;
            // False until LoadFromResult succeeds; nothing else in this class sets it.
            ExistsInDataBase = false;
        }

        #region BarBackModel interface implementation

        public int ID
        {
            get;
            private set;
        }

        public string Name
        {
            // Name, AltName and AltNames all reflect Tag, because this record has no separate
            // description.
            get { return Tag; }
        }

        public string Tag
        {
            get;
            private set;
        }

        public string AltName
        {
            get { return Tag; }
        }

        public string[] AltNames
        {
            get { return new string[] { Tag }; }
        }

        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackPersistentData>();
        }

        #endregion

        #region IDatabaseRecord interface implemented members

        /// <summary>
        /// Exposes the internal flag through the interface, so code outside the assembly can read
        /// it only via IWritableDatabaseRecord.
        /// </summary>
        bool IWritableDatabaseRecord.ExistsInDataBase { get { return this.ExistsInDataBase; } }

        /// <summary>
        /// An update writes only the timestamp and data, so the ID and tag of an existing row are
        /// left alone.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns
        {
            get
            {
                return new List<string>
                {
                    DB_COLUMN_NAME_TIMESTAMP,
                    DB_COLUMN_NAME_DATA,
                };
            }
        }

        Dictionary<string, object> IWritableDatabaseRecord.QueryUpdateValues
        {
            get
            {
                // Unlike QuerySelectValues, Data is included here even when it is null.
                return new Dictionary<string, object>
                {
                    { DB_COLUMN_NAME_TIMESTAMP, this.Timestamp },
                    { DB_COLUMN_NAME_DATA, this.Data },
                };
            }
        }

        DatabaseSource IDatabaseRecord.DatabaseSource { get { return DatabaseSource.Main; } }
        string IDatabaseRecord.DatabaseTableName { get { return DB_TABLE_NAME; } }
        string IDatabaseRecord.DatabaseTablePKeyColumnName { get { return DB_COLUMN_NAME_PKEY; } }
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName { get { return DB_COLUMN_NAME_TAG; } }
        string IDatabaseRecord.DatabaseTableColumnPrefix { get { return DB_COLUMN_NAME_PREFIX; } }

        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                return new List<string>
                {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_TAG,
                    DB_COLUMN_NAME_TIMESTAMP,
                    DB_COLUMN_NAME_DATA,
                };
            }
        }

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> ret = new Dictionary<string, object>();

                // ID and Tag are added only when set, and Data only when it is not null.
                if (ID >= 0) { ret.Add(DB_COLUMN_NAME_PKEY, ID); }
                if (Tag != null) { ret.Add(DB_COLUMN_NAME_TAG, Tag); }
                if (Data != null) { ret.Add(DB_COLUMN_NAME_DATA, Data); }

                // The timestamp has no unset marker, so it is always added. On a fresh instance it
                // is the default DateTime.
                ret.Add(DB_COLUMN_NAME_TIMESTAMP, this.Timestamp);

                return ret;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null) { return; }

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            this.Timestamp = r.ReadDateTime(DB_COLUMN_NAME_TIMESTAMP);
            // Assigns the backing field rather than Data, so loading neither restamps Timestamp
            // nor triggers another Commit, and the stored time is kept.
            this.m_Data = r.ReadString(DB_COLUMN_NAME_DATA);

            // Set last, after the fields have been read from the result.
            this.ExistsInDataBase = true;
        }

        #endregion

        #region Database data

        private static string DB_TABLE_NAME = "tbl_PersistentData";

        /// <summary>
        /// Must stay above the column names built from it, because static initializers run in text
        /// order.
        /// </summary>
        private static string DB_COLUMN_NAME_PREFIX = "ptd_";
            private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
            private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
            private static string DB_COLUMN_NAME_TIMESTAMP = DB_COLUMN_NAME_PREFIX + "timestamp";
            private static string DB_COLUMN_NAME_DATA = DB_COLUMN_NAME_PREFIX + "data";

        #endregion

        #region Reserved Tag List

        public static string TAG_PREFIX = "PERSISTENTDATA_";

        /// <summary>
        /// Each tag is the prefix plus a key, e.g. "PERSISTENTDATA_DRINK_OF_THE_DAY".
        /// </summary>
        public static string TAG_DRINK_OF_THE_DAY = TAG_PREFIX + "DRINK_OF_THE_DAY";
        public static string TAG_RECENTLY_VIEWED = TAG_PREFIX + "RECENTLY_VIEWED";
        public static string TAG_LAST_INVENTORY_UPDATE = TAG_PREFIX + "LAST_INVENTORY_UPDATE";
        public static string TAG_DRINK_OF_THE_DAY_SUMMARY = TAG_PREFIX + "DRINK_OF_THE_DAY_SUMMARY";
        public static string TAG_LAST_ASK_THE_BARBACK = TAG_PREFIX + "LAST_ASK_THE_BARBACK";
        public static string TAG_LAST_DRINK_PACK_ACQUIRED = TAG_PREFIX + "LAST_DRINK_PACK_ACQUIRED";

        /*
         * Data templates
         */

        public static int PERSISTENT_DATA_RECENTLY_VIEWED_MAX = 10;
        /// <summary>
        /// A comma delimiter for values packed into one Data string. This class neither splits nor
        /// joins Data itself.
        /// </summary>
        public static char PERSISTENT_DATA_DELIMITER = ',';

        #endregion
    }
}
