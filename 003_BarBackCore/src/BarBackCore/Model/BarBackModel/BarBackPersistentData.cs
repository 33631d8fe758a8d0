/*
 * Stores a tagged application setting as a string Data payload with a Timestamp, and, unlike the
 * read-only records, also implements IWritableDatabaseRecord. A new instance has ID -1, no Tag and
 * ExistsInDataBase false. LoadFromResult fills every column and sets ExistsInDataBase to true.
 * Assigning a different Data value stamps Timestamp with the local time. Loading writes the
 * backing field directly, so the stored timestamp survives. The update interface exposes only the
 * timestamp and data columns, leaving the key and tag as they are.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using BarBack.Infrastructure.Enum;

using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Common.Util;

namespace BarBack.Core.Model.BarBackModel {
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackPersistentData : IBarBackModel, IDatabaseRecordWithTag, IWritableDatabaseRecord {

        #region external tags

        /// <summary>
        /// Neither constant is read inside this class.
        /// </summary>
        public static char PERSISTENT_DATA_DELIMITER = ',';
        public static int PERSISTENT_DATA_RECENTLY_VIEWED_MAX = 10;

        /// <summary>
        /// Tag values are concatenated at type initialization, e.g. TAG_RECENTLY_VIEWED becomes
        /// "PERSISTENTDATA_RECENTLY_VIEWED".
        /// </summary>
        public static string TAG_PREFIX = "PERSISTENTDATA_";
        public static string TAG_DRINK_OF_THE_DAY = TAG_PREFIX + "DRINK_OF_THE_DAY";
        public static string TAG_RECENTLY_VIEWED = TAG_PREFIX + "RECENTLY_VIEWED";
        public static string TAG_LAST_INVENTORY_UPDATE = TAG_PREFIX + "LAST_INVENTORY_UPDATE";
        public static string TAG_DRINK_OF_THE_DAY_SUMMARY = TAG_PREFIX + "DRINK_OF_THE_DAY_SUMMARY";
        public static string TAG_LAST_ASK_THE_BARBACK = TAG_PREFIX + "LAST_ASK_THE_BARBACK";
        public static string TAG_LAST_DRINK_PACK_ACQUIRED = TAG_PREFIX + "LAST_DRINK_PACK_ACQUIRED";

        #endregion
        #region IModel

        public int ID { get; private set; }
        public string Name { get { return this.Tag; } }

        #endregion
        #region external properties

        public string Tag { get; private set; }
        public string AltName { get { return this.Tag; } }
        public string[] AltNames { get { return new string[] { this.Tag }; } }

        /// <summary>
        /// Stays default(DateTime) until Data changes or a row is loaded, and QuerySelectValues
        /// includes it even then.
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Assigned directly by LoadFromResult so the loaded timestamp is not replaced.
        /// </summary>
        private string m_Data;
        public string Data {
            get { return m_Data; }
            // Timestamp moves only when the value changes: setting "4,9" twice stamps once. While
            // m_Data is null, any assignment, including null, stamps again. Setting null over a
            // non-null value also stamps, because Equals(null) is false.
            set {
                if (m_Data == null || !m_Data.Equals(value)) {
                    m_Data = value;
                    this.Timestamp = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// False for constructed instances and true only after LoadFromResult, which is the one
        /// place it is set.
        /// </summary>
        public bool ExistsInDataBase { get; private set; }

        #endregion
        #region constructor

        /// <summary>
        /// Tag has a private setter assigned only in LoadFromResult, so an instance made here
        /// carries no tag.
        /// </summary>
        public BarBackPersistentData() {
            this.ID = -1;
            this.ExistsInDataBase = false;
        }

        #endregion

        #region db tables

        private static string DB_TABLE_NAME = "tbl_PersistentData";
        private static string DB_COLUMN_NAME_PREFIX = "ptd_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_TIMESTAMP = DB_COLUMN_NAME_PREFIX + "timestamp";
        private static string DB_COLUMN_NAME_DATA = DB_COLUMN_NAME_PREFIX + "data";

        #endregion

        #region IWritableDatabaseRecord

        /// <summary>
        /// Forwards to the public property so both views report the same load state.
        /// </summary>
        bool IWritableDatabaseRecord.ExistsInDataBase { get { return this.ExistsInDataBase; } }

        /// <summary>
        /// Only these two columns are listed for writing; the key and tag columns are left out.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns {
            get {
                return new List<string>() {
                    DB_COLUMN_NAME_TIMESTAMP,
                    DB_COLUMN_NAME_DATA
                };
            }
        }

        /// <summary>
        /// Data may be null here and is passed through as is, unlike QuerySelectValues, which skips
        /// a null Data.
        /// </summary>
        Dictionary<string, object> IWritableDatabaseRecord.QueryUpdateValues {
            get {
                return new Dictionary<string, object>() {
                    { DB_COLUMN_NAME_TIMESTAMP, this.Timestamp },
                    { DB_COLUMN_NAME_DATA, this.Data }
                };
            }
        }

        #endregion
        #region IDatabaseRecord

        string IDatabaseRecord.DatabaseTableName { get { return DB_TABLE_NAME; } }
        string IDatabaseRecord.DatabaseTablePKeyColumnName { get { return DB_COLUMN_NAME_PKEY; } }
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName { get { return DB_COLUMN_NAME_TAG; } }
        string IDatabaseRecord.DatabaseTableColumnPrefix { get { return DB_COLUMN_NAME_PREFIX; } }

        DatabaseSource IDatabaseRecord.DatabaseSource { get { return DatabaseSource.SERVER; } }

        List<string> IDatabaseRecord.QuerySelectColumns {
            get {
                return new List<string>() {
                    DB_COLUMN_NAME_PKEY, 
                    DB_COLUMN_NAME_TAG, 
                    DB_COLUMN_NAME_TIMESTAMP, 
                    DB_COLUMN_NAME_DATA
                };
            }
        }

        /// <summary>
        /// ID, Tag and Data are added only when set, but Timestamp is always added, so even a fresh
        /// instance yields one entry holding default(DateTime).
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues {
            get {
                Dictionary<string, object> retVal = new Dictionary<string, object>();
                if (this.ID >= 0) { retVal.Add(DB_COLUMN_NAME_PKEY, this.ID); }
                if (this.Tag != null) { retVal.Add(DB_COLUMN_NAME_TAG, this.Tag); }
                if (this.Data != null) { retVal.Add(DB_COLUMN_NAME_DATA, this.Data); }
                retVal.Add(DB_COLUMN_NAME_TIMESTAMP, this.Timestamp);
                return retVal;
            }
        }

        /// <summary>
        /// Timestamp is read before Data is written, and Data goes straight into m_Data. Going
        /// through the Data setter would overwrite the loaded timestamp with DateTime.Now.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r) {
            if (r == null) { return; }

            this.ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            this.Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            this.Timestamp = r.ReadDateTime(DB_COLUMN_NAME_TIMESTAMP);
            m_Data = r.ReadString(DB_COLUMN_NAME_DATA);
            this.ExistsInDataBase = true;
        }

        #endregion

    }
}
