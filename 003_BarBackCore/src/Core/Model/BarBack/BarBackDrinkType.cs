/*
 * Maps one row of the drink type table to an object and back. The explicit IDatabaseRecord members
 * name the table and columns for the query layer, QuerySelectValues lists the values that are set,
 * and LoadFromResult fills them from a result row. The TAG_* constants hold tag values, each the
 * DRINKTYPE_ prefix plus a suffix. Name is the only property with a public setter, so code outside
 * the class can change it before or after loading.
 */
using BarBack.Common.Enum;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System.Collections.Generic;

namespace BarBack.Core.Model.BarBackModel
{
    [System.Diagnostics.DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackDrinkType : IBarBackModel, IDatabaseRecordWithTag
    {
        #region CONSTANTS

        private static string DB_TABLE_NAME = "tbl_DrinkType";
        private static string DB_COLUMN_NAME_PREFIX = "dty_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_NAME = DB_COLUMN_NAME_PREFIX + "name";
        private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "desc";

        /// <summary>
        /// Static fields are initialized in textual order, so the prefix must precede the tags
        /// built from it; for example, TAG_BEER becomes DRINKTYPE_BEER.
        /// </summary>
        public static string TAG_PREFIX = "DRINKTYPE_";
        public static string TAG_BEER = TAG_PREFIX + "BEER";
        public static string TAG_COCKTAIL = TAG_PREFIX + "COCKTAIL";
        public static string TAG_CREAM = TAG_PREFIX + "CREAM";
        public static string TAG_HIGHBALL = TAG_PREFIX + "HIGHBALL";
        public static string TAG_LOWBALL = TAG_PREFIX + "LOWBALL";
        public static string TAG_MARGARITA = TAG_PREFIX + "MARGARITA";
        public static string TAG_MARTINI = TAG_PREFIX + "MARTINI";
        public static string TAG_SHOOTER = TAG_PREFIX + "SHOOTER";
        public static string TAG_SHOT = TAG_PREFIX + "SHOT";
        public static string TAG_TALL = TAG_PREFIX + "TALL";

        #endregion

        #region PROPERTIES

        public string Description { get; private set; }

        #endregion

        #region CONSTRUCTORS

        public BarBackDrinkType()
        {
            // The -1 ID means not loaded and keeps the key out of QuerySelectValues.
            ID = -1;
        }

        #endregion

        #region INTERFACE IBarBackModel

        public int ID { get; private set; }
        /// <summary>
        /// A value assigned here is what QuerySelectValues reports for the name column, until
        /// LoadFromResult overwrites it with the stored name.
        /// </summary>
        public string Name { get; set; }
        public string Tag { get; private set; }

        /// <summary>
        /// There is no alternate name column; both alternate-name members reuse Name, and AltNames
        /// is a new array on each read.
        /// </summary>
        public string AltName => Name;
        public string[] AltNames => new string[] { Name };

        #endregion

        #region INTERFACE IDatabaseRecord

        DatabaseSource     IDatabaseRecord.DatabaseSource => DatabaseSource.BarBack;
        string             IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;
        string             IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;
        string            IDatabaseRecordWithTag.DatabaseTableTagColumnName => DB_COLUMN_NAME_TAG;
        string             IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        /// <summary>
        /// These match the four values LoadFromResult reads.
        /// </summary>
        List<string>       IDatabaseRecord.QuerySelectColumns => new List<string>(){
                                                                                   DB_COLUMN_NAME_PKEY,
                                                                                   DB_COLUMN_NAME_TAG,
                                                                                   DB_COLUMN_NAME_NAME,
                                                                                   DB_COLUMN_NAME_DESC
        };

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> retVal = new Dictionary<string, object>();

                // Only set values are added: the key when 0 or more, the strings when not null. A
                // fresh object with only Name assigned yields a single name entry.
                if (ID >= 0) retVal.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Tag != null) retVal.Add(DB_COLUMN_NAME_TAG, Tag);
                if (Name != null) retVal.Add(DB_COLUMN_NAME_NAME, Name);
                if (Description != null) retVal.Add(DB_COLUMN_NAME_DESC, Description);

                return retVal;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves every property as it was.
            if (r == null) return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
        }

        #endregion
    }
}
