/*
 * Maps one row of the ingredient type table onto a read-only model object. QuerySelectColumns
 * lists the columns to read, LoadFromResult copies a result's values through the private setters,
 * and QuerySelectValues turns whichever fields are set into a column-to-value dictionary. Unset
 * fields are marked by -1 for numbers and null for strings, and they are left out of that
 * dictionary. Description doubles as the name and the only alternate name, and the reserved tags
 * give fixed string keys to the ingredient categories.
 */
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
    public class BarBackIngredientType : IBarBackModel, IDatabaseRecordWithTag
    {
        #region Display representations

        /*
         * Fields are not globalized, as the fields within namespace BarBack.Core.Model are
         * only to be used internally and not to be displayed to the user.
         */

        public string Description { get; private set; }

        #endregion

        /*
         * Data members not pertaining to display
         */

        public int AverageProof { get; private set; }

        /*
         * Constructors
         */

        public BarBackIngredientType()
        {
            // Both numbers start at -1, the unset marker; QuerySelectValues skips negative values,
            // so a fresh instance adds only its non-null strings.
            ID = -1;
            AverageProof = -1;
        }

        #region BarBackModel interface implementation

        public int ID
        {
            get;
            private set;
        }

        public string Name
        {
            // Name and AltName both come from Description, so both stay null until LoadFromResult
            // fills it.
            get { return Description; }
        }

        public string Tag
        {
            get;
            private set;
        }

        public string AltName
        {
            get { return Description; }
        }

        public string[] AltNames
        {
            // Each read builds a new one-element array, and that element is null before a load.
            get { return new string[] { Description }; }
        }

        public IFlyweight GetFlyweight()
        {
            // Delegates to FlyweightManager, keyed on this type alone; none of the instance's
            // fields are used.
            return FlyweightManager.GetBarBackFlyweight<BarBackIngredientType>();
        }

        #endregion

        #region IDatabaseRecord interface implemented members

        /// <summary>
        /// Explicit interface members keep the table details off the public surface, so they can
        /// only be reached through IDatabaseRecord or IDatabaseRecordWithTag references.
        /// </summary>
        DatabaseSource IDatabaseRecord.DatabaseSource { get { return DatabaseSource.Main; } }
        string IDatabaseRecord.DatabaseTableName { get { return DB_TABLE_NAME; } }
        string IDatabaseRecord.DatabaseTablePKeyColumnName { get { return DB_COLUMN_NAME_PKEY; } }
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName { get { return DB_COLUMN_NAME_TAG; } }
        string IDatabaseRecord.DatabaseTableColumnPrefix { get { return DB_COLUMN_NAME_PREFIX; } }

        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                // These are the four columns LoadFromResult reads. A column added here must also
                // be read there, and added to QuerySelectValues if it should appear in that
                // dictionary.
                return new List<string>
                {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_TAG,
                    DB_COLUMN_NAME_DESC,
                    DB_COLUMN_NAME_AVG_PROOF,
                };
            }
        }

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> ret = new Dictionary<string, object>();

                // An entry is added only for a set field: an ID or proof of 0 or more, or a
                // non-null string. For example, an instance with only Tag set yields the single
                // entry ity_tag, and a fresh instance yields an empty dictionary.
                if (ID >= 0) { ret.Add(DB_COLUMN_NAME_PKEY, ID); }
                if (Tag != null) { ret.Add(DB_COLUMN_NAME_TAG, Tag); }
                if (Description != null) { ret.Add(DB_COLUMN_NAME_DESC, Description); }
                if (AverageProof >= 0) { ret.Add(DB_COLUMN_NAME_AVG_PROOF, AverageProof); }

                return ret;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves every field as it was, so the instance keeps its -1 and null
            // markers.
            if (r == null) { return; }

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
            AverageProof = r.ReadInt(DB_COLUMN_NAME_AVG_PROOF);
        }

        #endregion

        #region Database data

        private static string DB_TABLE_NAME = "tbl_IngredientType";

        /// <summary>
        /// Static initializers run in text order, so the prefix must stay above the names built
        /// from it. If it moved below them, it would still be null when they are built, and each
        /// name would lose its prefix, e.g. "id_pkey" instead of "ity_id_pkey".
        /// </summary>
        private static string DB_COLUMN_NAME_PREFIX = "ity_";
            private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
            private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
            private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "desc";
            private static string DB_COLUMN_NAME_AVG_PROOF = DB_COLUMN_NAME_PREFIX + "avg_proof";

        #endregion

        #region Reserved Tag List

        /// <summary>
        /// Each tag is the prefix plus a category word, e.g. TAG_SPIRIT is "INGREDIENTTYPE_SPIRIT";
        /// the same declaration-order rule applies.
        /// </summary>
        public static string TAG_PREFIX = "INGREDIENTTYPE_";

        public static string TAG_SPIRIT    = TAG_PREFIX + "SPIRIT";
        public static string TAG_LIQUEUR   = TAG_PREFIX + "LIQUEUR";
        public static string TAG_MIXER     = TAG_PREFIX + "MIXER";
        public static string TAG_BEER      = TAG_PREFIX + "BEER";
        public static string TAG_GARNISH   = TAG_PREFIX + "GARNISH";
        public static string TAG_OTHER     = TAG_PREFIX + "OTHER";
        public static string TAG_WINE      = TAG_PREFIX + "WINE";

        #endregion
    }
}
