/*
 * Maps one row of the drink temperature table to an object and back, for a query layer that uses
 * the explicit IDatabaseRecord members. The description column stands in for every name member.
 * The TAG_* constants are tag values built from the DRINKTEMP_ prefix. After construction,
 * LoadFromResult is the only place the key, tag and description are set.
 */
using BarBack.Common.Enum;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System.Collections.Generic;

namespace BarBack.Core.Model.BarBackModel
{
    [System.Diagnostics.DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackDrinkTemp : IBarBackModel, IDatabaseRecordWithTag
    {
        #region CONSTANTS

        private static string DB_TABLE_NAME = "tbl_DrinkTemp";
        private static string DB_COLUMN_NAME_PREFIX = "tmp_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "desc";

        /// <summary>
        /// Each tag is the prefix plus a suffix, e.g. DRINKTEMP_ICED. Static fields are initialized
        /// in textual order, so the prefix must stay declared first.
        /// </summary>
        public static string TAG_PREFIX = "DRINKTEMP_";
        public static string TAG_ICED = TAG_PREFIX + "ICED";
        public static string TAG_WARM = TAG_PREFIX + "WARM";
        public static string TAG_ROOM = TAG_PREFIX + "ROOM";
        public static string TAG_FROZEN = TAG_PREFIX + "FROZEN";
        public static string TAG_CHILLED = TAG_PREFIX + "CHILLED";

        #endregion

        #region PROPERTIES

        public string Description { get; private set; }

        #endregion

        #region CONSTRUCTORS

        public BarBackDrinkTemp()
        {
            // The -1 ID marks an unloaded object and keeps the key out of QuerySelectValues.
            ID = -1;
        }

        #endregion

        #region INTERFACE IBarBackModel

        public int ID { get; private set; }
        /// <summary>
        /// There is no name column: Name, AltName and AltNames all return Description, so they are
        /// null until a row is loaded.
        /// </summary>
        public string Name => Description;
        public string Tag { get; private set; }
        
        public string AltName => Description;
        public string[] AltNames => new string[] { Description };

        #endregion

        #region INTERFACE IDatabaseRecord

        DatabaseSource     IDatabaseRecord.DatabaseSource => DatabaseSource.BarBack;
        string             IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;
        string             IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;
        string            IDatabaseRecordWithTag.DatabaseTableTagColumnName => DB_COLUMN_NAME_TAG;
        string             IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        /// <summary>
        /// These are the same three columns LoadFromResult reads.
        /// </summary>
        List<string>       IDatabaseRecord.QuerySelectColumns => new List<string>(){
                                                                                   DB_COLUMN_NAME_PKEY,
                                                                                   DB_COLUMN_NAME_TAG,
                                                                                   DB_COLUMN_NAME_DESC
        };

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> retVal = new Dictionary<string, object>();

                // Entries are added only for a key of 0 or more and for non-null strings, so an
                // unloaded object yields an empty dictionary.
                if (ID >= 0) retVal.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Tag != null) retVal.Add(DB_COLUMN_NAME_TAG, Tag);
                if (Description != null) retVal.Add(DB_COLUMN_NAME_DESC, Description);

                return retVal;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves the object unchanged.
            if (r == null) return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
        }

        #endregion
    }
}
