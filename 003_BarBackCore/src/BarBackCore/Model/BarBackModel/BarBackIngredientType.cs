/*
 * Holds one row of the ingredient-type table as a model whose properties can only be filled by the
 * database layer. The constructor marks ID and AverageProof as unset with -1. QuerySelectColumns
 * names the four columns to read. QuerySelectValues offers only the values that have been set.
 * LoadFromResult copies a result row into the properties. Name, AltName and AltNames all expose
 * Description, so the type has no separate display name.
 */
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using BarBack.Infrastructure.Enum;
using System.Collections.Generic;
using System.Diagnostics;

namespace BarBack.Core.Model.BarBackModel {
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackIngredientType : IBarBackModel, IDatabaseRecordWithTag {

        #region external tags

        /// <summary>
        /// The derived tags are concatenated once, when the type is initialized, so reassigning
        /// TAG_PREFIX later leaves them unchanged; for example, TAG_SPIRIT evaluates to
        /// "INGREDIENTTYPE_SPIRIT".
        /// </summary>
        public static string TAG_PREFIX = "INGREDIENTTYPE_";
        public static string TAG_SPIRIT = TAG_PREFIX + "SPIRIT";
        public static string TAG_LIQUEUR = TAG_PREFIX + "LIQUEUR";
        public static string TAG_MIXER = TAG_PREFIX + "MIXER";
        public static string TAG_BEER = TAG_PREFIX + "BEER";
        public static string TAG_GARNISH = TAG_PREFIX + "GARNISH";
        public static string TAG_OTHER = TAG_PREFIX + "OTHER";
        public static string TAG_WINE = TAG_PREFIX + "WINE";

        #endregion
        #region external properties

        public string Description { get; private set; }
        public int AverageProof { get; private set; }

        #endregion
        #region constructors

        /// <summary>
        /// -1 is the unset marker that QuerySelectValues tests with "&gt;= 0", so a real
        /// AverageProof of 0 is still included while -1 is left out.
        /// </summary>
        public BarBackIngredientType() {
            this.ID = -1;
            this.AverageProof = -1;
        }

        #endregion
        #region IModel

        public int ID { get; private set; }
        public string Name { get { return this.Description; } }

        #endregion
        #region IDatabaseRecord

        /// <summary>
        /// Static fields initialize in textual order, so the prefix must stay above the columns
        /// built from it; otherwise they would concatenate a null prefix and become just "id_pkey"
        /// and so on instead of "ity_id_pkey".
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_IngredientType";
        private static string DB_COLUMN_NAME_PREFIX = "ity_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "desc";
        private static string DB_COLUMN_NAME_AVG_PROOF = DB_COLUMN_NAME_PREFIX + "avg_proof";

        /// <summary>
        /// Explicit interface members are reachable only through an IDatabaseRecord or
        /// IDatabaseRecordWithTag reference, not through the class type.
        /// </summary>
        string IDatabaseRecord.DatabaseTableName { get { return DB_TABLE_NAME; } }
        string IDatabaseRecord.DatabaseTablePKeyColumnName { get { return DB_COLUMN_NAME_PKEY; } }
        public string Tag { get; private set; }
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName { get { return DB_COLUMN_NAME_TAG; } }
        string IDatabaseRecord.DatabaseTableColumnPrefix { get { return DB_COLUMN_NAME_PREFIX; } }
        public string AltName { get { return this.Description; } }
        /// <summary>
        /// Builds a new one-element array on every call; the element is null until Description has
        /// been loaded.
        /// </summary>
        public string[] AltNames { get { return new string[] { this.Description }; } }

        DatabaseSource IDatabaseRecord.DatabaseSource { get { return DatabaseSource.SERVER; } }

        List<string> IDatabaseRecord.QuerySelectColumns {
            get {
                return new List<string>() {
                    DB_COLUMN_NAME_PKEY, 
                    DB_COLUMN_NAME_TAG, 
                    DB_COLUMN_NAME_DESC, 
                    DB_COLUMN_NAME_AVG_PROOF
                };
            }
        }

        /// <summary>
        /// Adds only members that are set: ID and AverageProof when non-negative, Tag and
        /// Description when non-null. A freshly constructed instance therefore yields an empty
        /// dictionary, and one with only Tag loaded yields a single "ity_tag" entry.
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues {
            get {
                Dictionary<string, object> retVal = new Dictionary<string, object>();
                if (this.ID >= 0) { retVal.Add(DB_COLUMN_NAME_PKEY, this.ID); }
                if (this.Tag != null) { retVal.Add(DB_COLUMN_NAME_TAG, this.Tag); }
                if (this.Description != null) { retVal.Add(DB_COLUMN_NAME_DESC, this.Description); }
                if (this.AverageProof >= 0) { retVal.Add(DB_COLUMN_NAME_AVG_PROOF, this.AverageProof); }
                return retVal;
            }
        }

        /// <summary>
        /// A null result returns early and leaves the instance unchanged; otherwise all four
        /// properties are overwritten from the row, with no check on their values.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r) {
            if (r == null) { return; }
            
            this.ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            this.Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            this.Description = r.ReadString(DB_COLUMN_NAME_DESC);
            this.AverageProof = r.ReadInt(DB_COLUMN_NAME_AVG_PROOF);
        }

        #endregion

    }
}
