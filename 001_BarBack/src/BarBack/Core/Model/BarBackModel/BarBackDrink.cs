/*
 * Holds one drink row from tbl_Drink in the main database: a name, alternative names, a timestamp,
 * and foreign keys to its type, pack, temperature and color. The IDatabaseRecord members give the
 * table, columns and filter values for a select, and LoadFromResult fills the private-set
 * properties from a returned row. This table has no tag column, so Tag is computed from ID and the
 * tag column name is null. Alternative names are read as an array and passed as one joined string
 * when used as a filter value.
 */
namespace BarBack.Core.Model.BarBackModel
{
    using BarBack.Common.Interface;
    using BarBack.Core.Flyweight;
    using BarBack.Core.Flyweight.Interface;
    using BarBack.Core.Model.Interface;
    using BarBack.Storage.Database;
    using BarBack.Storage.Database.Query;
    using BarBack.Storage.Database.Record;
    using BarBack.Utility;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    [DebuggerDisplay("{Name} ({ID})")]
    public class BarBackDrink : IBarBackModel
    {
        #region ---------- Properties: BarBackDrink -------------------------

        /// <summary>
        /// Returns an empty string for a null or empty array. Otherwise it passes a ", " separator
        /// and a "{0}" per-item format to ArrayListUtility.JoinArray, and QuerySelectValues uses
        /// the result as the alt_names filter.
        /// </summary>
        public string AltNamesFlattened
        {
            get
            {
                if (AltNames == null || AltNames.Length == 0)
                {
                    return string.Empty;
                }
                return ArrayListUtility.JoinArray(", ", AltNames, "{0}");
            }
        }


        /// <summary>
        /// The constructor does not set this, so until LoadFromResult runs it is default(DateTime),
        /// which is DateTime.MinValue, and that value still goes into QuerySelectValues.
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Each foreign key below starts at -1, which QuerySelectValues treats as unset.
        /// </summary>
        public int DrinkTypeID { get; private set; }

        public int DrinkPackID { get; private set; }

        public int DrinkTempID { get; private set; }

        public int DrinkColorID { get; private set; }

        #endregion------------------------------------------

        /// <summary>
        /// Starts the ID and all four foreign keys at -1, so a fresh drink adds none of them to
        /// QuerySelectValues; Name and AltNames stay null.
        /// </summary>
        public BarBackDrink()
        {
            ID = -1;
            DrinkColorID = -1;
            DrinkTempID = -1;
            DrinkTypeID = -1;
            DrinkPackID = -1;
        }

        #region ---------- Interface: IWithID ------------------    

        public int ID { get; private set; }

        #endregion ------------------------------------------    

        #region ---------- Interface: IWithName ------------------    

        public string Name { get; private set; }

        /// <summary>
        /// Built from ID on each read: ID 42 gives DRINK_42, and an unloaded drink gives DRINK_-1.
        /// No tag column appears in QuerySelectColumns, which is why DatabaseTableTagColumnName
        /// returns null.
        /// </summary>
        public string Tag
        {
            get
            {
                return TAG_PREFIX + ID.ToString();
            }
        }

        /// <summary>
        /// Returns Name itself; the separate alternatives are held in AltNames.
        /// </summary>
        public string AltName
        {
            get
            {
                return Name;
            }
        }

        public string[] AltNames
        {
            get; private set;
        }
        #endregion ------------------------------------------


        #region ---------- Interface: IModel ------------------    

        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackDrink>();
        }
        #endregion ------------------------------------------

        #region ---------- Interface: IDatabaseRecord ------------------

        DatabaseSource IDatabaseRecord.DatabaseSource
        {
            get
            {
                return DatabaseSource.Main;
            }
        }

        private static string DB_TABLE_NAME = "tbl_Drink";

        private static string DB_COLUMN_NAME_PREFIX = "dri_";

        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";

        private static string DB_COLUMN_NAME_NAME = DB_COLUMN_NAME_PREFIX + "name";

        private static string DB_COLUMN_NAME_ALT_NAMES = DB_COLUMN_NAME_PREFIX + "alt_names";

        private static string DB_COLUMN_NAME_TIMESTAMP = DB_COLUMN_NAME_PREFIX + "timestamp";

        private static string DB_COLUMN_NAME_TYPE_ID_FKEY = DB_COLUMN_NAME_PREFIX + "type_id_fkey";

        private static string DB_COLUMN_NAME_PACK_ID_FKEY = DB_COLUMN_NAME_PREFIX + "pack_id_fkey";

        private static string DB_COLUMN_NAME_TEMP_ID_FKEY = DB_COLUMN_NAME_PREFIX + "temp_id_fkey";

        private static string DB_COLUMN_NAME_COLOR_ID_FKEY = DB_COLUMN_NAME_PREFIX + "color_id_fkey";

        /// <summary>
        /// Public because Tag is built from it: Tag prepends this prefix to ID on every read.
        /// </summary>
        public static string TAG_PREFIX = "DRINK_";

        string IDatabaseRecord.DatabaseTableName
        {
            get
            {
                return DB_TABLE_NAME;
            }
        }

        string IDatabaseRecord.DatabaseTablePKeyColumnName
        {
            get
            {
                return DB_COLUMN_NAME_PKEY;
            }
        }

        /// <summary>
        /// Returns null because this table's columns, as listed in QuerySelectColumns, include no
        /// tag column.
        /// </summary>
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName
        {
            get
            {
                return null;
            }
        }

        string IDatabaseRecord.DatabaseTableColumnPrefix
        {
            get
            {
                return DB_COLUMN_NAME_PREFIX;
            }
        }



        /// <summary>
        /// Lists the eight columns that LoadFromResult reads, in a different order, as a new list
        /// on every call.
        /// </summary>
        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                return new List<string>()
                {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_TIMESTAMP,
                    DB_COLUMN_NAME_COLOR_ID_FKEY,
                    DB_COLUMN_NAME_NAME,
                    DB_COLUMN_NAME_TEMP_ID_FKEY,
                    DB_COLUMN_NAME_TYPE_ID_FKEY,
                    DB_COLUMN_NAME_PACK_ID_FKEY,
                    DB_COLUMN_NAME_ALT_NAMES,
                };
            }
        }

        /// <summary>
        /// Name is skipped only when null, so an empty name still becomes a filter. AltNames needs
        /// at least one item and is sent in its flattened form. Foreign keys below zero are
        /// skipped, while Timestamp is always added.
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                var values = new Dictionary<string, object>();
                // Populate the dictionary with object column values to use in the select query
                if (ID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                }
                if (Name != null)
                {
                    values.Add(DB_COLUMN_NAME_NAME, Name);
                }
                if (AltNames != null && AltNames.Length > 0)
                {
                    values.Add(DB_COLUMN_NAME_ALT_NAMES, AltNamesFlattened);
                }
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
                values.Add(DB_COLUMN_NAME_TIMESTAMP, Timestamp);
                return values;
            }
        }

        /// <summary>
        /// A null result leaves the constructor values in place. Otherwise every property is
        /// replaced from the row, with alt_names read back as an array through ReadStringArray,
        /// while QuerySelectValues sends it as one joined string.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r is null)
            {
                return;
            }

            // Load the object based on what the r contains
            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Timestamp = r.ReadDateTime(DB_COLUMN_NAME_TIMESTAMP);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            AltNames = r.ReadStringArray(DB_COLUMN_NAME_ALT_NAMES);
            DrinkTempID = r.ReadInt(DB_COLUMN_NAME_TEMP_ID_FKEY);
            DrinkTypeID = r.ReadInt(DB_COLUMN_NAME_TYPE_ID_FKEY);
            DrinkPackID = r.ReadInt(DB_COLUMN_NAME_PACK_ID_FKEY);
            DrinkColorID = r.ReadInt(DB_COLUMN_NAME_COLOR_ID_FKEY);
        }
        #endregion ------------------------------------------
    }

}
