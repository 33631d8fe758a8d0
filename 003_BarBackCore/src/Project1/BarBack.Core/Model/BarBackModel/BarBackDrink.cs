/*
 * Represents one drink record: its name, alternative names, update timestamp, and foreign keys to
 * its type, pack, temperature and colour records. The column names are derived from one prefix.
 * `LoadFromResult` fills the properties from a query row. `QuerySelectValues` builds a
 * column-to-value map that leaves out keys still at their -1 "unset" value. No tag column is
 * declared; the tag is computed from the ID instead.
 */
using BarBack.Common.Utility;
using BarBack.Core.Model.Interface;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BarBack.Core.Model.BarBackModel
{
    /// <summary>
    /// Cocktail's recipe and description.
    /// </summary>
    [DebuggerDisplay("{Name} ({ID})")]
    public class BarBackDrink : IBarBackModel
    {
        private static string DB_TABLE_NAME = "tbl_Drink";
        private static string DB_COLUMN_NAME_PREFIX = "dri_";
        private static string DB_COLUMN_NAME_PKEY = $"{DB_COLUMN_NAME_PREFIX}id_pkey";
        private static string DB_COLUMN_NAME_NAME = $"{DB_COLUMN_NAME_PREFIX}name";
        private static string DB_COLUMN_NAME_ALT_NAMES = $"{DB_COLUMN_NAME_PREFIX}alt_names";
        private static string DB_COLUMN_NAME_TIMESTAMP = $"{DB_COLUMN_NAME_PREFIX}timestamp";
        private static string DB_COLUMN_NAME_TYPE_ID_FKEY = $"{DB_COLUMN_NAME_PREFIX}type_id_fkey";
        private static string DB_COLUMN_NAME_PACK_ID_FKEY = $"{DB_COLUMN_NAME_PREFIX}pack_id_fkey";
        private static string DB_COLUMN_NAME_TEMP_ID_FKEY = $"{DB_COLUMN_NAME_PREFIX}temp_id_fkey";
        private static string DB_COLUMN_NAME_COLOR_ID_FKEY = $"{DB_COLUMN_NAME_PREFIX}color_id_fkey";

        public static string TAG_PREFIX = "DRINK_";

        /// <summary>
        /// Every key starts at -1 so that `QuerySelectValues` can tell an unset foreign key or
        /// primary key from a real one. `Timestamp` and `AltNames` keep their defaults until a row
        /// is loaded.
        /// </summary>
        public BarBackDrink()
        {
            ID = -1;
            DrinkColorID = -1;
            DrinkTempID = -1;
            DrinkTypeID = -1;
            DrinkPackID = -1;
        }

        /// <summary>
        /// Joins the alternative names into one string with ", " as separator, and returns "" when
        /// the array is null or empty. `QuerySelectValues` uses this form to store the array in a
        /// single column.
        /// </summary>
        public string AltNamesFlattened
        {
            get
            {
                if (AltNames == null || AltNames.Length == 0) return string.Empty;
                return ArrayListUtility.JoinArray(", ", AltNames, "{0}");
            }
        }

        /// <summary>
        /// Gets timestamp when record was updated.
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Gets ID of associated drink type record.
        /// </summary>
        public int DrinkTypeID { get; private set; }

        /// <summary>
        /// Gets ID of associated drink pack record.
        /// </summary>
        public int DrinkPackID { get; private set; }

        /// <summary>
        /// Gets ID of associated drink temp record.
        /// </summary>
        public int DrinkTempID { get; private set; }

        /// <summary>
        /// Gets ID of associated drink color record.
        /// </summary>
        public int DrinkColorID { get; private set; }

        /// <summary>
        /// Gets database record ID.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Gets name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The tag is derived, not stored: ID 42 gives "DRINK_42", and an unloaded drink gives
        /// "DRINK_-1".
        /// </summary>
        public string Tag => TAG_PREFIX + ID.ToString();

        public string AltName => Name;

        /// <summary>
        /// Gets alternative names.
        /// </summary>
        public string[] AltNames { get; private set; }

        DatabaseSource IDatabaseRecord.DatabaseSource => DatabaseSource.Local;

        string IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;

        string IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;

        /// <summary>
        /// Returns null because drinks have no tag column; `Tag` is built from `ID` instead.
        /// </summary>
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName => null;

        string IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        List<string> IDatabaseRecord.QuerySelectColumns => new List<string>()
        {
            DB_COLUMN_NAME_PKEY,
            DB_COLUMN_NAME_TIMESTAMP,
            DB_COLUMN_NAME_COLOR_ID_FKEY,
            DB_COLUMN_NAME_NAME,
            DB_COLUMN_NAME_TEMP_ID_FKEY,
            DB_COLUMN_NAME_TYPE_ID_FKEY,
            DB_COLUMN_NAME_PACK_ID_FKEY,
            DB_COLUMN_NAME_ALT_NAMES
        };

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> values = new Dictionary<string, object>();

                if (ID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                }

                // Only null is left out here, so an empty `Name` is still written to the map.
                if (Name != null)
                {
                    values.Add(DB_COLUMN_NAME_NAME, Name);
                }

                // An empty array is treated like null and left out, matching the "" that
                // `AltNamesFlattened` would return for it.
                if (AltNames != null && AltNames.Length != 0)
                {
                    values.Add(DB_COLUMN_NAME_ALT_NAMES, AltNamesFlattened);
                }

                // Each foreign key is added only when it is zero or more. A key still at its
                // constructor value of -1 is left out.
                if (DrinkColorID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_COLOR_ID_FKEY, DrinkColorID);
                }

                if (DrinkTempID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_TEMP_ID_FKEY, DrinkTempID);
                }

                if (DrinkTypeID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_TYPE_ID_FKEY, DrinkTypeID);
                }

                if (DrinkPackID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_PACK_ID_FKEY, DrinkPackID);
                }

                // The timestamp is added on every call. On an unloaded drink it carries the
                // `DateTime` default value.
                values.Add(DB_COLUMN_NAME_TIMESTAMP, Timestamp);

                return values;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // With a null result nothing is read, so all keys stay at -1.
            if (r == null) return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Timestamp = r.ReadDateTime(DB_COLUMN_NAME_TIMESTAMP);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            AltNames = r.ReadStringArray(DB_COLUMN_NAME_ALT_NAMES);
            DrinkTempID = r.ReadInt(DB_COLUMN_NAME_TEMP_ID_FKEY);
            DrinkTypeID = r.ReadInt(DB_COLUMN_NAME_TYPE_ID_FKEY);
            DrinkPackID = r.ReadInt(DB_COLUMN_NAME_PACK_ID_FKEY);
            DrinkColorID = r.ReadInt(DB_COLUMN_NAME_COLOR_ID_FKEY);
        }
    }
}
