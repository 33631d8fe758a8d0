/*
 * Links a source ingredient to an alternative ingredient with a priority rank, stored as a row in
 * "tbl_IngredientAlternative". `Order` exposes the priority for sorting. `Name`, `Tag` and the
 * alternative names all return the source ID as text. `LoadFromResult` reads the key, both
 * ingredient IDs and the priority. `QuerySelectValues` writes back only values that are zero or
 * more.
 */
using BarBack.Core.Model.BarBackModel;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Query;
using System.Collections.Generic;
using System.Diagnostics;

namespace BarBack.Core.Model.BarBackRelation
{
    /// <summary>
    /// Defines a source ingredient to alternative ingredient connection along with a priority, denoting its suggestion rank.
    /// </summary>
    [DebuggerDisplay("S:{SourceBarBackModel.Name}, T:{TargetBarBackModel.Name}, P:{Priority}")]
    public class BarBackIngredientAltRelation : IBarBackRelation<BarBackIngredient>
    {
        /// <summary>
        /// Gets or sets database record ID.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Gets priority.
        /// </summary>
        public int Priority { get; private set; }

        #region Additional

        private static string DB_TABLE_NAME = "tbl_IngredientAlternative";
        private static string DB_COLUMN_NAME_PREFIX = "ial_";
        private static string DB_COLUMN_NAME_PKEY = $"{DB_COLUMN_NAME_PREFIX}id_pkey";
        private static string DB_COLUMN_NAME_INGREDIENT = $"{DB_COLUMN_NAME_PREFIX}ingredient_id_fkey";
        private static string DB_COLUMN_NAME_INGREDIENT_ALTERNATIVE = $"{DB_COLUMN_NAME_PREFIX}ingredient_alt_id_fkey";
        private static string DB_COLUMN_NAME_PRIORITY = $"{DB_COLUMN_NAME_PREFIX}priority";
        private static string TAG_PREFIX = "INGREDIENT_ALT_";

        /// <summary>
        /// The key and both ingredient IDs start at -1 so they are left out of `QuerySelectValues`
        /// until set. `Priority` is not set here and stays 0, so a fresh relation still maps a
        /// priority of 0.
        /// </summary>
        public BarBackIngredientAltRelation()
        {
            ID = -1;
            SourceBarBackModelID = -1;
            TargetBarBackModelID = -1;
        }

        /// <summary>
        /// All four name members give the source ingredient ID as a string, for example "7" for
        /// source ID 7. Relations that share a source therefore share a tag.
        /// </summary>
        public string Name => SourceBarBackModelID.ToString();
        public string Tag => SourceBarBackModelID.ToString();
        public string AltName => SourceBarBackModelID.ToString();
        public string[] AltNames => new string[] { SourceBarBackModelID.ToString() };

        /// <summary>
        /// Gets ID of source record.
        /// </summary>
        public int SourceBarBackModelID { get; private set; }

        /// <summary>
        /// Gets ID of target record.
        /// </summary>
        public int TargetBarBackModelID { get; private set; }

        /// <summary>
        /// Gets ordering.
        /// </summary>
        public int Order => Priority;

        DatabaseSource Infrastructure.Interface.IDatabaseRecord.DatabaseSource => DatabaseSource.Local;

        /// <summary>
        /// These public column names tell callers which columns hold the source and the alternative
        /// ingredient IDs.
        /// </summary>
        public string DatabaseTableSourceColumnName => DB_COLUMN_NAME_INGREDIENT;

        public string DatabaseTableTargetColumnName => DB_COLUMN_NAME_INGREDIENT_ALTERNATIVE;

        string Infrastructure.Interface.IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;

        string Infrastructure.Interface.IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;

        string Infrastructure.Interface.IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        List<string> Infrastructure.Interface.IDatabaseRecord.QuerySelectColumns => new List<string>() { };

        Dictionary<string, object> Infrastructure.Interface.IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> values = new Dictionary<string, object>();

                // Each value is included only when it is zero or more, so -1 markers never reach
                // the map.
                if (ID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                }
                if (SourceBarBackModelID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_INGREDIENT, SourceBarBackModelID);
                }

                if (TargetBarBackModelID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_INGREDIENT_ALTERNATIVE, TargetBarBackModelID);
                }

                // Because `Priority` defaults to 0, this check passes even on an unloaded
                // relation.
                if (Priority >= 0)
                {
                    values.Add(DB_COLUMN_NAME_PRIORITY, Priority);
                }

                return values;
            }
        }

        void Infrastructure.Interface.IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves the -1 markers and the priority of 0 in place.
            if (r == null) return;

            // All four values are overwritten on each load, so a relation object can be refilled
            // from another row.
            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            SourceBarBackModelID = r.ReadInt(DB_COLUMN_NAME_INGREDIENT);
            TargetBarBackModelID = r.ReadInt(DB_COLUMN_NAME_INGREDIENT_ALTERNATIVE);
            Priority = r.ReadInt(DB_COLUMN_NAME_PRIORITY);
        }

        #endregion
    }
}
