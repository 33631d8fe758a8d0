/*
 * Links one ingredient to an alternative ingredient with a priority, stored as a row of
 * tbl_IngredientAlternative in the main database. Only the two ingredient IDs are kept;
 * SourceBarBackModel and TargetBarBackModel look the ingredients up through the BarBackIngredient
 * flyweight on every read, and the name members pass through to the source ingredient.
 * LoadFromResult fills the IDs and priority from a row, and QuerySelectValues turns whichever of
 * them are non-negative into filter values. Order exposes Priority under the relation interface.
 */
namespace BarBack.Core.Model.BarBackRelation
{
    using BarBack.Common.Interface;
    using BarBack.Core.Flyweight;
    using BarBack.Core.Model.BarBackModel;
    using BarBack.Storage.Database;
    using BarBack.Storage.Database.Query;
    using BarBack.Storage.Database.Record;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// The debugger text reads SourceBarBackModel and TargetBarBackModel, so viewing an instance
    /// triggers two flyweight lookups.
    /// </summary>
    [DebuggerDisplay("S:{SourceBarBackModel.Name}, T:{TargetBarBackModel.Name}, P:{Priority}")]
    public class BarBackIngredientAltRelation : IBarBackRelation<BarBackIngredient>, IDatabaseRecordRelation
    {
        /// <summary>
        /// Read from the priority column and returned by Order. It is -1 until loaded, which keeps
        /// it out of QuerySelectValues.
        /// </summary>
        public int Priority { get; private set; }

        /// <summary>
        /// All four numbers start at -1, so QuerySelectValues adds nothing until they are set.
        /// </summary>
        public BarBackIngredientAltRelation()
        {
            ID = -1;
            SourceBarBackModelID = -1;
            TargetBarBackModelID = -1;
            Priority = -1;
        }

        #region ---------- Interface: IWithID ------------------    

        /// <summary>
        /// Has a public setter, unlike the other numbers, so it can be assigned outside
        /// LoadFromResult.
        /// </summary>
        public int ID { get; set; }

        #endregion

        #region --------- Interface: IWithName -----------

        /// <summary>
        /// Name, Tag, AltName and AltNames each resolve SourceBarBackModel first, so they describe
        /// the source ingredient, not the alternative, and each access repeats the lookup.
        /// </summary>
        public string Name
        {
            get
            {
                return SourceBarBackModel.Name;
            }
        }

        public string Tag
        {
            get
            {
                return SourceBarBackModel.Tag;
            }
        }

        public string AltName
        {
            get
            {
                return SourceBarBackModel.AltName;
            }
        }

        public string[] AltNames
        {
            get
            {
                return SourceBarBackModel.AltNames;
            }
        }
        #endregion ------------------------------------------

        #region --------- Interface: IBarBackRelation -----------

        public int SourceBarBackModelID { get; private set; }

        public int TargetBarBackModelID { get; private set; }

        /// <summary>
        /// Not cached: each read asks the BarBackIngredient flyweight for SourceBarBackModelID, so
        /// what comes back for -1 or an unknown ID depends on GetByID.
        /// </summary>
        public BarBackIngredient SourceBarBackModel
        {
            get
            {
                return FlyweightManager
                    .GetBarBackFlyweight<BarBackIngredient>()
                    .GetByID(SourceBarBackModelID);
            }
        }

        public BarBackIngredient TargetBarBackModel
        {
            get
            {
                return FlyweightManager
                    .GetBarBackFlyweight<BarBackIngredient>()
                    .GetByID(TargetBarBackModelID);
            }
        }

        public int Order
        {
            get
            {
                return Priority;
            }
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
        /// Names the column holding the source ingredient ID; DatabaseTableTargetColumnName below
        /// names the alternative's column.
        /// </summary>
        public string DatabaseTableSourceColumnName
        {
            get
            {
                return DB_COLUMN_NAME_INGREDIENT;
            }
        }

        public string DatabaseTableTargetColumnName
        {
            get
            {
                return DB_COLUMN_NAME_INGREDIENT_ALTERNATIVE;
            }
        }

        private static string DB_TABLE_NAME = "tbl_IngredientAlternative";

        private static string DB_COLUMN_NAME_PREFIX = "ial_";

        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";

        private static string DB_COLUMN_NAME_INGREDIENT = DB_COLUMN_NAME_PREFIX + "ingredient_id_fkey";

        private static string DB_COLUMN_NAME_INGREDIENT_ALTERNATIVE = DB_COLUMN_NAME_PREFIX + "ingredient_alt_id_fkey";

        private static string DB_COLUMN_NAME_PRIORITY = DB_COLUMN_NAME_PREFIX + "priority";

        private static string TAG_PREFIX = "INGREDIENT_ALT_";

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
        string IDatabaseRecord.DatabaseTableColumnPrefix
        {
            get
            {
                return DB_COLUMN_NAME_PREFIX;
            }
        }

        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Each of the four numbers is added only when it is zero or more. A relation with ID 12,
        /// source 3, target 7 and priority 1 yields all four entries; a fresh one yields none.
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
                if (SourceBarBackModelID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_INGREDIENT, SourceBarBackModelID);
                }
                if (TargetBarBackModelID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_INGREDIENT_ALTERNATIVE, TargetBarBackModelID);
                }
                if (Priority >= 0)
                {
                    values.Add(DB_COLUMN_NAME_PRIORITY, Priority);
                }
                return values;
            }
        }

        /// <summary>
        /// A null result keeps every number at -1. Otherwise the ID, both ingredient IDs and the
        /// priority are read by column name; the ingredients themselves are fetched only later,
        /// when SourceBarBackModel or TargetBarBackModel is read.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r is null)
            {
                return;
            }

            // Load the object based on what the r contains
            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            SourceBarBackModelID = r.ReadInt(DB_COLUMN_NAME_INGREDIENT);
            TargetBarBackModelID = r.ReadInt(DB_COLUMN_NAME_INGREDIENT_ALTERNATIVE);
            Priority = r.ReadInt(DB_COLUMN_NAME_PRIORITY);
        }
        #endregion ------------------------------------------

    }

}
