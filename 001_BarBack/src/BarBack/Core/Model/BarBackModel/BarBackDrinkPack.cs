/*
 * Maps one row of the drink pack table to an object and back. The query layer uses the explicit
 * IDatabaseRecord members to get the table, key, tag column and select columns, then calls
 * LoadFromResult to copy a result row into the private setters. QuerySelectValues turns whatever
 * the instance currently holds back into column-value pairs. ProductID and IsReleased derive a
 * platform-specific store product ID and a release check from the loaded Tag and Timestamp.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Xamarin.Forms;

using BarBack.Storage.Database;
using BarBack.Storage.Database.Record;
using BarBack.Storage.Database.Query;
using BarBack.Common.Interface;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Common.Enum;

namespace BarBack.Core.Model.BarBackModel
{
    /// <summary>
    /// a pack of drinks, optionally sold as a store item
    /// </summary>
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackDrinkPack : IBarBackModel, IDatabaseRecordWithTag
    {
        /// <summary>
        /// Each column name is the shared prefix plus a suffix; these strings must stay in step
        /// with QuerySelectColumns, QuerySelectValues and LoadFromResult.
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

        // begin hardcoded reference tags
        public static string TAG_PREFIX = "";
        /// <summary>
        /// Static initialisers run once, in order, so with the empty TAG_PREFIX this is
        /// "CLASSICS_1"; reassigning TAG_PREFIX later does not change it.
        /// </summary>
        public static string TAG_CLASSICS_1 = TAG_PREFIX + "CLASSICS_1";
        // end hardcoded reference tags

        private static string PRODUCT_ID_FORMAT = "DRINK_PACK_{0}";
        private static string PRODUCT_ID_IOS_FORMAT = "DRINK_PACK_IOS_{0}";

        public DateTime Timestamp { get; private set; }

        public DrinkPackType Type { get; private set; }

        public string Description { get; private set; }

        public string Subdescription { get; private set; }

        public bool IsStoreItem { get; private set; }

        public string ProductID
        {
            get
            {
                // Picks the format by Xamarin.Forms runtime platform and lowercases the result.
                // Tag "CLASSICS_1" gives "drink_pack_ios_classics_1" on iOS and
                // "drink_pack_classics_1" elsewhere. A null Tag formats as empty, leaving only the
                // prefix.
                if (Device.RuntimePlatform == Device.iOS)
                    return string.Format(PRODUCT_ID_IOS_FORMAT, Tag).ToLower();

                return string.Format(PRODUCT_ID_FORMAT, Tag).ToLower();
            }
        }

        public bool IsReleased
        {
            // Compares against local time. A pack that was never loaded keeps the default
            // DateTime.MinValue Timestamp and so counts as released.
            get { return DateTime.Now > Timestamp; }
        }

        public BarBackDrinkPack() 
        {
            // -1 marks an instance with no database row yet, and QuerySelectValues leaves the key
            // out while ID is negative.
            ID = -1;
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public string Tag { get; private set; }

        public string AltName
        {
            get
            {
                return Name;
            }
        }
        /// <summary>
        /// Builds a new one-element array holding Name on every call.
        /// </summary>
        public string[] AltNames
        {
            get
            {
                return new string[] { Name };
            }
        }

        public IFlyweight GetFlyweight()
        {
            // Asks FlyweightManager for the flyweight kept for this type; no field of this
            // instance is involved.
            return Core.Flyweight.FlyweightManager.GetBarBackFlyweight<BarBackDrinkPack>();
        }

        /// <summary>
        /// The record members below are explicit interface implementations, reachable only through
        /// an IDatabaseRecord or IDatabaseRecordWithTag reference.
        /// </summary>
        DatabaseSource IDatabaseRecord.DatabaseSource
        {
            get { return DatabaseSource.Main; }
        }

        string IDatabaseRecord.DatabaseTableName
        {
            get { return DB_TABLE_NAME; }
        }

        string IDatabaseRecord.DatabaseTablePKeyColumnName
        {
            get { return DB_COLUMN_NAME_PKEY; }
        }

        string IDatabaseRecordWithTag.DatabaseTableTagColumnName
        {
            get { return DB_COLUMN_NAME_TAG; }
        }

        string IDatabaseRecord.DatabaseTableColumnPrefix
        {
            get { return DB_COLUMN_NAME_PREFIX; }
        }

        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                // Lists every column that LoadFromResult reads, in a fresh list on each call.
                return new List<string>()
                {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_NAME,
                    DB_COLUMN_NAME_TAG,
                    DB_COLUMN_NAME_DESC,
                    DB_COLUMN_NAME_SUB_DESC,
                    DB_COLUMN_NAME_TIMESTAMP,
                    DB_COLUMN_NAME_TYPE,
                    DB_COLUMN_NAME_IS_STORE_ITEM,
                };
            }
        }

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                // The negative ID and null strings are skipped. Timestamp, Type and IsStoreItem
                // are always added, so even a fresh instance carries DateTime.MinValue, 0 and
                // false for them.
                Dictionary<string, object> values = new Dictionary<string, object>();

                if (ID >= 0)
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Name != null)
                    values.Add(DB_COLUMN_NAME_NAME, Name);
                if (Tag != null)
                    values.Add(DB_COLUMN_NAME_TAG, Tag);
                if (Description != null)
                    values.Add(DB_COLUMN_NAME_DESC, Description);
                if (Subdescription != null)
                    values.Add(DB_COLUMN_NAME_SUB_DESC, Subdescription);

                values.Add(DB_COLUMN_NAME_TIMESTAMP, Timestamp);
                // The enum is stored as its integer value, matching the int cast back in
                // LoadFromResult.
                values.Add(DB_COLUMN_NAME_TYPE, (int)Type);
                values.Add(DB_COLUMN_NAME_IS_STORE_ITEM, IsStoreItem);
        
                return values;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves the instance as it was, with ID still -1 if it was never
            // loaded.
            if (r == null)
                return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
            Subdescription = r.ReadString(DB_COLUMN_NAME_SUB_DESC);
            Timestamp = r.ReadDateTime(DB_COLUMN_NAME_TIMESTAMP);
            // The cast does no range check, so an integer with no named DrinkPackType member still
            // becomes that enum value.
            Type = (DrinkPackType)r.ReadInt(DB_COLUMN_NAME_TYPE);
            IsStoreItem = r.ReadBool(DB_COLUMN_NAME_IS_STORE_ITEM);
        }
    }
}
