/*
 * Holds one drink color row from tbl_DrinkColor in the main database: a tag, a description, up to
 * three hex strings and an optional parent color ID. The IDatabaseRecord members give the table,
 * columns and filter values for a select, and LoadFromResult fills the properties from a row.
 * IsMultiColored and HasParent derive their answers from the loaded hex strings and parent ID, and
 * Name, AltName and AltNames all reuse Description. The tag constants give fixed names for color
 * rows.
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
    using System.Collections.Generic;
    using System.Diagnostics;

    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackDrinkColor : IBarBackModel
    {
        #region ---------- Properties: BarBackDrinkColor -------------------------

        public string Description { get; private set; }

        /// <summary>
        /// Hex1 to Hex3 are kept as strings exactly as read; IsMultiColored checks them only for
        /// null or empty.
        /// </summary>
        public string Hex1 { get; private set; }

        public string Hex2 { get; private set; }

        public string Hex3 { get; private set; }

        /// <summary>
        /// Null when no value was read, since LoadFromResult uses ReadNullableInt; HasParent also
        /// treats negative values as having no parent.
        /// </summary>
        public int? ParentColorID { get; private set; }

        /// <summary>
        /// True only when Hex1 is set and at least one of Hex2 or Hex3 is set. With Hex1 and Hex3
        /// set and Hex2 empty, the result is true; with Hex1 empty, it is false whatever the others
        /// hold.
        /// </summary>
        public bool IsMultiColored
        {
            get
            {
                return !(string.IsNullOrEmpty(Hex1)) && (!(string.IsNullOrEmpty(Hex2)) || !(string.IsNullOrEmpty(Hex3)));
            }
        }

        /// <summary>
        /// Null gives false, and so does a negative ID such as -1; 0 and above give true.
        /// </summary>
        public bool HasParent
        {
            get
            {
                if (ParentColorID.HasValue)
                {
                    return ParentColorID.Value >= 0;
                }
                return false;
            }
        }
        #endregion ------------------------------------------


        /// <summary>
        /// Only ID gets the -1 sentinel; ParentColorID stays null, so a fresh color adds neither of
        /// them to QuerySelectValues.
        /// </summary>
        public BarBackDrinkColor()
        {
            ID = -1;
        }

        #region ---------- Interface: IWithID ------------------    

        public int ID { get; private set; }

        #endregion ------------------------------------------    

        #region ---------- Interface: IWithName ------------------    

        public string Name
        {
            get
            {
                return Description;
            }
        }

        /// <summary>
        /// Unlike the other properties, Tag has a public setter, so callers can change it after
        /// loading, and the new value is used by QuerySelectValues.
        /// </summary>
        public string Tag { get; set; }

        public string AltName
        {
            get
            {
                return Description;
            }
        }

        /// <summary>
        /// Builds a new one-element array on each call; a null Description yields an array holding
        /// null.
        /// </summary>
        public string[] AltNames
        {
            get
            {
                return new string[] { Description };
            }
        }
        #endregion ------------------------------------------


        #region ---------- Interface: IModel ------------------    

        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>();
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

        /// <summary>
        /// The column names below are built from the prefix during static initialization, which
        /// runs in textual order, so the prefix must stay declared first.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_DrinkColor";

        private static string DB_COLUMN_NAME_PREFIX = "col_";

        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";

        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";

        private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "desc";

        private static string DB_COLUMN_NAME_HEX_1 = DB_COLUMN_NAME_PREFIX + "hex_1";

        private static string DB_COLUMN_NAME_HEX_2 = DB_COLUMN_NAME_PREFIX + "hex_2";

        private static string DB_COLUMN_NAME_HEX_3 = DB_COLUMN_NAME_PREFIX + "hex_3";

        private static string DB_COLUMN_NAME_PARENT_COLOR_ID_FKEY = DB_COLUMN_NAME_PREFIX + "parent_color_id_fkey";

        /// <summary>
        /// Each tag is TAG_PREFIX plus a suffix, so TAG_RED_ORANGE is DRINKCOLOR_RED_ORANGE. As
        /// with the column prefix, TAG_PREFIX must stay above the tags built from it.
        /// </summary>
        public static string TAG_PREFIX = "DRINKCOLOR_";

        public static string TAG_BLUE = TAG_PREFIX + "BLUE";

        public static string TAG_BROWN = TAG_PREFIX + "BROWN";

        public static string TAG_GREEN = TAG_PREFIX + "GREEN";

        public static string TAG_ORANGE = TAG_PREFIX + "ORANGE";

        public static string TAG_PINK = TAG_PREFIX + "PINK";

        public static string TAG_PURPLE = TAG_PREFIX + "PURPLE";

        public static string TAG_RED = TAG_PREFIX + "RED";

        public static string TAG_WHITE = TAG_PREFIX + "WHITE";

        public static string TAG_YELLOW = TAG_PREFIX + "YELLOW";

        public static string TAG_BLACK = TAG_PREFIX + "BLACK";

        public static string TAG_CLEAR = TAG_PREFIX + "CLEAR";

        public static string TAG_MULTIPLE = TAG_PREFIX + "MULTIPLE";

        public static string TAG_RED_ORANGE = TAG_PREFIX + "RED_ORANGE";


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

        string IDatabaseRecordWithTag.DatabaseTableTagColumnName
        {
            get
            {
                return DB_COLUMN_NAME_TAG;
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
        /// Lists the seven columns that LoadFromResult reads, as a new list on every call.
        /// </summary>
        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                return new List<string>()
                {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_TAG,
                    DB_COLUMN_NAME_DESC,
                    DB_COLUMN_NAME_HEX_1,
                    DB_COLUMN_NAME_HEX_2,
                    DB_COLUMN_NAME_HEX_3,
                    DB_COLUMN_NAME_PARENT_COLOR_ID_FKEY,
                };
            }
        }

        /// <summary>
        /// Strings are skipped only when null, so an empty Hex2 still becomes a filter, whereas
        /// IsMultiColored treats an empty string as unset. ParentColorID is added whenever it has a
        /// value, even a negative one that HasParent rejects. A fresh instance yields an empty
        /// dictionary.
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
                if (Tag != null)
                {
                    values.Add(DB_COLUMN_NAME_TAG, Tag);
                }
                if (Description != null)
                {
                    values.Add(DB_COLUMN_NAME_DESC, Description);
                }
                if (Hex1 != null)
                {
                    values.Add(DB_COLUMN_NAME_HEX_1, Hex1);
                }
                if (Hex2 != null)
                {
                    values.Add(DB_COLUMN_NAME_HEX_2, Hex2);
                }
                if (Hex3 != null)
                {
                    values.Add(DB_COLUMN_NAME_HEX_3, Hex3);
                }
                if (ParentColorID.HasValue)
                {
                    values.Add(DB_COLUMN_NAME_PARENT_COLOR_ID_FKEY, ParentColorID.Value);
                }
                return values;
            }
        }

        /// <summary>
        /// A null result leaves ID at -1 and everything else null. Otherwise every property is
        /// overwritten by column name, with the parent ID read as a nullable int.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r is null)
            {
                return;
            }

            // Load the object based on what the r contains
            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
            Hex1 = r.ReadString(DB_COLUMN_NAME_HEX_1);
            Hex2 = r.ReadString(DB_COLUMN_NAME_HEX_2);
            Hex3 = r.ReadString(DB_COLUMN_NAME_HEX_3);
            ParentColorID = r.ReadNullableInt(DB_COLUMN_NAME_PARENT_COLOR_ID_FKEY);
        }
        #endregion ------------------------------------------
    }

}
