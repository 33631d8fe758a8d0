/*
 * Models one drink colour record: a tag, a description, up to three hex colour strings and an
 * optional parent colour. `IsMultiColored` is true only when `Hex1` is set and at least one of
 * `Hex2` or `Hex3` is set. For example, `Hex1` and `Hex3` set with `Hex2` null gives true, but
 * `Hex2` and `Hex3` set with `Hex1` empty gives false. `HasParent` is true for a parent ID of 0 or
 * more and false for null or a negative value. Loading and value mapping work the same way as the
 * other models.
 */
using BarBack.Core.Model.BarBackEnum;
using BarBack.Core.Model.Interface;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System.Collections.Generic;
using System.Diagnostics;

namespace BarBack.Core.Model.BarBackModel
{
    /// <summary>
    /// Color of clear or non-clear cocktail composed of a maximum of 3 colors.
    /// </summary>
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackDrinkColor : IBarBackModel
    {
        private static string DB_TABLE_NAME = "tbl_DrinkColor";
        private static string DB_COLUMN_NAME_PREFIX = "col_";
        private static string DB_COLUMN_NAME_PKEY = $"{DB_COLUMN_NAME_PREFIX}id_pkey";
        private static string DB_COLUMN_NAME_TAG = $"{DB_COLUMN_NAME_PREFIX}tag";
        private static string DB_COLUMN_NAME_DESC = $"{DB_COLUMN_NAME_PREFIX}desc";
        private static string DB_COLUMN_NAME_HEX_1 = $"{DB_COLUMN_NAME_PREFIX}hex_1";
        private static string DB_COLUMN_NAME_HEX_2 = $"{DB_COLUMN_NAME_PREFIX}hex_2";
        private static string DB_COLUMN_NAME_HEX_3 = $"{DB_COLUMN_NAME_PREFIX}hex_3";
        private static string DB_COLUMN_NAME_PARENT_COLOR_ID_FKEY = $"{DB_COLUMN_NAME_PREFIX}parent_color_id_fkey";

        /// <summary>
        /// Known colour tags, each "DRINKCOLOR_" plus a colour word, for example `TAG_RED_ORANGE`
        /// is "DRINKCOLOR_RED_ORANGE".
        /// </summary>
        public static string TAG_PREFIX = "DRINKCOLOR_";
        public static string TAG_BLUE = $"{TAG_PREFIX}BLUE";
        public static string TAG_BROWN = $"{TAG_PREFIX}BROWN";
        public static string TAG_GREEN = $"{TAG_PREFIX}GREEN";
        public static string TAG_ORANGE = $"{TAG_PREFIX}ORANGE";
        public static string TAG_PINK = $"{TAG_PREFIX}PINK";
        public static string TAG_PURPLE = $"{TAG_PREFIX}PURPLE";
        public static string TAG_RED = $"{TAG_PREFIX}RED";
        public static string TAG_WHITE = $"{TAG_PREFIX}WHITE";
        public static string TAG_YELLOW = $"{TAG_PREFIX}YELLOW";
        public static string TAG_BLACK = $"{TAG_PREFIX}BLACK";
        public static string TAG_CLEAR = $"{TAG_PREFIX}CLEAR";
        public static string TAG_MULTIPLE = $"{TAG_PREFIX}MULTIPLE";
        public static string TAG_RED_ORANGE = $"{TAG_PREFIX}RED_ORANGE";

        /// <summary>
        /// Only `ID` gets the -1 marker. `ParentColorID` starts as null, so `HasParent` is false
        /// until a row supplies a parent.
        /// </summary>
        public BarBackDrinkColor()
        {
            ID = -1;
        }

        /// <summary>
        /// Gets description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets hexidecimal representation of the first color.
        /// </summary>
        public string Hex1 { get; private set; }

        /// <summary>
        /// Gets hexidecimal representation of the second color.
        /// </summary>
        public string Hex2 { get; private set; }

        /// <summary>
        /// Gets hexidecimal representation of the third color.
        /// </summary>
        public string Hex3 { get; private set; }

        /// <summary>
        /// Gets the ID of the parent color associated (if any).
        /// </summary>
        public int? ParentColorID { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this DrinkColor has two or more defined Hex values.
        /// </summary>
        public bool IsMultiColored =>
            (!string.IsNullOrEmpty(Hex1) && (!string.IsNullOrEmpty(Hex2) || !string.IsNullOrEmpty(Hex3)));

        /// <summary>
        /// Gets a value indicating whether this DrinkColor has a parent DrinkColor record.
        /// </summary>
        public bool HasParent => ParentColorID.HasValue ? ParentColorID.Value >= 0 : false;

        /// <summary>
        /// Gets database record ID.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// `Name`, `AltName` and `AltNames` all come from `Description`. `Tag`, unlike the other
        /// properties here, has a public setter.
        /// </summary>
        public string Name => Description;

        /// <summary>
        /// Gets or sets tag.
        /// </summary>
        public string Tag { get; set; }

        public string AltName => Description;

        public string[] AltNames => new string[] { Description };

        DatabaseSource IDatabaseRecord.DatabaseSource => DatabaseSource.Local;

        string IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;

        string IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;

        /// <summary>
        /// The tag is stored in its own column "col_tag", which the database layer can look records
        /// up by.
        /// </summary>
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName => DB_COLUMN_NAME_TAG;

        string IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        /// <summary>
        /// The columns read back in `LoadFromResult`, including the nullable parent key.
        /// </summary>
        List<string> IDatabaseRecord.QuerySelectColumns => new List<string>()
        {
            DB_COLUMN_NAME_PKEY,
            DB_COLUMN_NAME_TAG,
            DB_COLUMN_NAME_DESC,
            DB_COLUMN_NAME_HEX_1,
            DB_COLUMN_NAME_HEX_2,
            DB_COLUMN_NAME_HEX_3,
            DB_COLUMN_NAME_PARENT_COLOR_ID_FKEY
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

                // These checks test only for null, so empty strings are still written. This
                // differs from the activity model, which also drops "".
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

                // A parent key is added whenever it has a value, including negative ones. Only
                // null leaves the column out.
                if (ParentColorID.HasValue)
                {
                    values.Add(DB_COLUMN_NAME_PARENT_COLOR_ID_FKEY, ParentColorID.Value);
                }

                return values;
            }
        }

        /// <summary>
        /// A null result leaves `ID` at -1 and `ParentColorID` null.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null) return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
            Hex1 = r.ReadString(DB_COLUMN_NAME_HEX_1);
            Hex2 = r.ReadString(DB_COLUMN_NAME_HEX_2);
            Hex3 = r.ReadString(DB_COLUMN_NAME_HEX_3);
            // The parent key is read as nullable, so a row without a parent keeps `ParentColorID`
            // null rather than turning it into a number.
            ParentColorID = r.ReadNullableInt(DB_COLUMN_NAME_PARENT_COLOR_ID_FKEY);
        }
    }
}
