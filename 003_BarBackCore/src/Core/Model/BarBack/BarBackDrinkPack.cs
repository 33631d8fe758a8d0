/*
 * Maps one row of the drink pack table to an object and back. The explicit IDatabaseRecord members
 * give the query layer four things: the table name, the key and tag columns, the columns to
 * select, and a dictionary of the values that are set. LoadFromResult fills the properties from a
 * result row using the same column constants. Every setter is private, so after construction the
 * state changes only through LoadFromResult. The ID of -1 from the constructor marks an object
 * that has not been loaded.
 */
using BarBack.Common.Enum;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System;
using System.Collections.Generic;

namespace BarBack.Core.Model.BarBackModel
{
    /// <summary>
    /// The debugger shows each instance as its tag followed by its ID in parentheses.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackDrinkPack : IBarBackModel, IDatabaseRecordWithTag
    {
        #region CONSTANTS

        /// <summary>
        /// Each column name is the prefix joined to a suffix, so changing the prefix renames all of
        /// them. Static fields are initialized in textual order, so the prefix must stay declared
        /// above the names built from it.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_DrinkPack";
        private static string DB_COLUMN_NAME_PREFIX = "dpk_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_NAME = DB_COLUMN_NAME_PREFIX + "name";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_TIMESTAMP = DB_COLUMN_NAME_PREFIX + "timestamp";
        private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "description";
        private static string DB_COLUMN_NAME_SUB_DESC = DB_COLUMN_NAME_PREFIX + "sub_description";
        private static string DB_COLUMN_NAME_TYPE = DB_COLUMN_NAME_PREFIX + "type";
        private static string DB_COLUMN_NAME_IS_STORE_ITEM = DB_COLUMN_NAME_PREFIX + "is_store_item";

        public static string TAG_PREFIX = "";
        public static string TAG_CLASSICS_1 = TAG_PREFIX + "CLASSICS_1";

        private static string PRODUCT_ID_FORMAT = "DRINK_PACK_{0}";
        private static string PRODUCT_ID_IOS_FORMAT = "DRINK_PACK_IOS_{0}";

        #endregion

        #region PROPERTIES

        public DateTime Timestamp { get; private set; }
        public DrinkPackType Type { get; private set; }
        public string Description { get; private set; }
        public string Subdescription { get; private set; }
        public bool IsStoreItem { get; private set; }

        /// <summary>
        /// The current local time must be strictly after Timestamp, so a pack is not released at
        /// the exact timestamp instant. An object that was never loaded keeps the default
        /// DateTime.MinValue and so reads as released.
        /// </summary>
        public bool IsReleased => DateTime.Now > Timestamp;

        #endregion

        #region CONSTRUCTORS

        public BarBackDrinkPack()
        {
            // The -1 ID keeps the primary key out of QuerySelectValues until LoadFromResult sets a
            // real one.
            ID = -1;
        }

        #endregion

        #region INTERFACE IBarBackModel

        public int ID { get; private set; }
        public string Name { get; private set; }
        public string Tag { get; private set; }

        /// <summary>
        /// There is no separate alternate name column, so both alternate-name members return Name.
        /// AltNames builds a new one-element array on each read.
        /// </summary>
        public string AltName => Name;
        public string[] AltNames => new string[] { Name };

        #endregion

        #region INTERFACE IDatabaseRecord

        /// <summary>
        /// These are explicit interface implementations, so callers reach them only through an
        /// IDatabaseRecord or IDatabaseRecordWithTag reference, not through the class type.
        /// </summary>
        DatabaseSource     IDatabaseRecord.DatabaseSource => DatabaseSource.BarBack;
        string             IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;
        string             IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;
        string            IDatabaseRecordWithTag.DatabaseTableTagColumnName => DB_COLUMN_NAME_TAG;
        string             IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        /// <summary>
        /// A new list is built on each read. Its columns are the same ones LoadFromResult reads, so
        /// a column added here needs a matching read there.
        /// </summary>
        List<string>       IDatabaseRecord.QuerySelectColumns => new List<string>(){
                                                                                   DB_COLUMN_NAME_PKEY,
                                                                                   DB_COLUMN_NAME_NAME,
                                                                                   DB_COLUMN_NAME_TAG,
                                                                                   DB_COLUMN_NAME_DESC,
                                                                                   DB_COLUMN_NAME_SUB_DESC,
                                                                                   DB_COLUMN_NAME_TIMESTAMP,
                                                                                   DB_COLUMN_NAME_TYPE,
                                                                                   DB_COLUMN_NAME_IS_STORE_ITEM
        };

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                // Only the key and the strings are conditional: the key is added when 0 or more,
                // the strings when not null. Timestamp, Type and IsStoreItem are always added,
                // even for an unloaded object, which therefore yields three entries:
                // DateTime.MinValue, 0 and false.
                Dictionary<string, object> retVal = new Dictionary<string, object>();

                if (ID >= 0) retVal.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Name != null) retVal.Add(DB_COLUMN_NAME_NAME, Name);
                if (Tag != null) retVal.Add(DB_COLUMN_NAME_TAG, Tag);
                if (Description != null) retVal.Add(DB_COLUMN_NAME_DESC, Description);
                if (Subdescription != null) retVal.Add(DB_COLUMN_NAME_SUB_DESC, Subdescription);
                retVal.Add(DB_COLUMN_NAME_TIMESTAMP, Timestamp);
                // The enum is sent as its underlying int, the same form LoadFromResult reads and
                // casts back.
                retVal.Add(DB_COLUMN_NAME_TYPE, (int)Type);
                retVal.Add(DB_COLUMN_NAME_IS_STORE_ITEM, IsStoreItem);

                return retVal;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result returns at once and leaves every property as it was, so a fresh object
            // keeps ID -1.
            if (r == null) return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
            Subdescription = r.ReadString(DB_COLUMN_NAME_SUB_DESC);
            Timestamp = r.ReadDateTime(DB_COLUMN_NAME_TIMESTAMP);
            // The cast from int does not check that the number is a defined DrinkPackType member;
            // an unknown value is kept as is.
            Type = (DrinkPackType)r.ReadInt(DB_COLUMN_NAME_TYPE);
            IsStoreItem = r.ReadBool(DB_COLUMN_NAME_IS_STORE_ITEM);
        }

        #endregion
    }
}
