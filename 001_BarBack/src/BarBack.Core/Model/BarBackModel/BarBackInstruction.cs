/*
 * Holds one row of the instruction table: foreign keys to a drink, glass, activity, quantity and
 * ingredient, plus an Order value. Unlike the tagged models, it stores no tag or name. Tag is
 * computed from ID, and the tag column name is null. QuerySelectColumns lists exactly what
 * LoadFromResult reads, and QuerySelectValues emits only the fields not left at -1. That lets the
 * drinkID constructor produce a dictionary keyed on the drink alone.
 */
using System.Collections.Generic;
using System.Diagnostics;

using BarBack.Common.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Storage.Database;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Model.BarBackModel
{
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackInstruction : IBarBackModel, IDatabaseRecordWithTag, IObjectWithOrder
    {
        #region Display representations

        /*
         * Fields are not globalized, as the fields within namespace BarBack.Core.Model are
         * only to be used internally and not to be displayed to the user.
         */

        #endregion

        /*
         * Data members not pertaining to display
         */

        public int DrinkID { get; private set; }

        public int GlassID { get; private set; }

        public int ActivityID { get; private set; }

        public int QuantityID { get; private set; }

        public int IngredientID { get; private set; }

        public int Order { get; private set; }

        /*
         * Constructors
         */

        public BarBackInstruction()
        {
            // Every key starts at -1, the unset marker, which QuerySelectValues skips.
            ID = -1;
            DrinkID = -1;
            GlassID = -1;
            ActivityID = -1;
            QuantityID = -1;
            IngredientID = -1;
            Order = -1;
        }

        /// <summary>
        /// Runs the default constructor first so the other fields are -1. For example, new
        /// BarBackInstruction(7) yields a QuerySelectValues holding only inc_drink_id_fkey = 7,
        /// while a negative drinkID yields an empty dictionary.
        /// </summary>
        public BarBackInstruction(int drinkID) : this()
        {
            DrinkID = drinkID;
        }

        #region BarBackModel interface implementation

        public int ID
        {
            get;
            private set;
        }

        public string Name
        {
            // Instructions have no name: Name and AltName are null, and AltNames is an empty array
            // rather than null.
            get { return null; }
        }

        public string Tag
        {
            // Rebuilt from ID on every read. ID 12 gives "INSTRUCTION_12", and an instance that
            // has not been loaded gives "INSTRUCTION_-1".
            get { return TAG_PREFIX + this.ID.ToString(); }
        }

        public string AltName
        {
            get { return null; }
        }

        public string[] AltNames
        {
            get { return new string[0]; }
        }

        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackInstruction>();
        }

        #endregion

        #region IDatabaseRecord interface implemented members

        DatabaseSource IDatabaseRecord.DatabaseSource { get { return DatabaseSource.Main; } }
        string IDatabaseRecord.DatabaseTableName { get { return DB_TABLE_NAME; } }
        string IDatabaseRecord.DatabaseTablePKeyColumnName { get { return DB_COLUMN_NAME_PKEY; } }
        /// <summary>
        /// Null because no tag column exists for this table; the tag lives only in the computed Tag
        /// property.
        /// </summary>
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName { get { return null; } }
        string IDatabaseRecord.DatabaseTableColumnPrefix { get { return DB_COLUMN_NAME_PREFIX; } }

        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                // The seven columns here match the seven reads in LoadFromResult one for one, so
                // the two lists must be changed together.
                return new List<string>
                {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_DRINK_ID_FKEY,
                    DB_COLUMN_NAME_GLASS_ID_FKEY,
                    DB_COLUMN_NAME_ACTIVITY_ID_FKEY,
                    DB_COLUMN_NAME_QUANTITY_ID_FKEY,
                    DB_COLUMN_NAME_INGREDIENT_ID_FKEY,
                    DB_COLUMN_NAME_ORDER,
                };
            }
        }

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> ret = new Dictionary<string, object>();

                // Each field is added only when it is 0 or more, so an Order of 0 is kept and only
                // -1 and other negatives are dropped.
                if (ID >= 0) { ret.Add(DB_COLUMN_NAME_PKEY, ID); }
                if (DrinkID >= 0) { ret.Add(DB_COLUMN_NAME_DRINK_ID_FKEY, DrinkID); }
                if (GlassID >= 0) { ret.Add(DB_COLUMN_NAME_GLASS_ID_FKEY, GlassID); }
                if (ActivityID >= 0) { ret.Add(DB_COLUMN_NAME_ACTIVITY_ID_FKEY, ActivityID); }
                if (QuantityID >= 0) { ret.Add(DB_COLUMN_NAME_QUANTITY_ID_FKEY, QuantityID); }
                if (IngredientID >= 0) { ret.Add(DB_COLUMN_NAME_INGREDIENT_ID_FKEY, IngredientID); }
                if (Order >= 0) { ret.Add(DB_COLUMN_NAME_ORDER, Order); }

                return ret;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result returns early and leaves all fields at their current values.
            if (r == null) { return; }

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            DrinkID = r.ReadInt(DB_COLUMN_NAME_DRINK_ID_FKEY);
            GlassID = r.ReadInt(DB_COLUMN_NAME_GLASS_ID_FKEY);
            ActivityID = r.ReadInt(DB_COLUMN_NAME_ACTIVITY_ID_FKEY);
            QuantityID = r.ReadInt(DB_COLUMN_NAME_QUANTITY_ID_FKEY);
            IngredientID = r.ReadInt(DB_COLUMN_NAME_INGREDIENT_ID_FKEY);
            Order = r.ReadInt(DB_COLUMN_NAME_ORDER);
        }

        #endregion

        #region Database data

        /// <summary>
        /// The table name, column prefix and column names are reported through the explicit
        /// interface members above.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_InstructionCreate";

        /// <summary>
        /// The prefix must stay declared above the column names, because static initializers run in
        /// text order.
        /// </summary>
        private static string DB_COLUMN_NAME_PREFIX = "inc_";
            private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
            private static string DB_COLUMN_NAME_DRINK_ID_FKEY = DB_COLUMN_NAME_PREFIX + "drink_id_fkey";
            private static string DB_COLUMN_NAME_GLASS_ID_FKEY = DB_COLUMN_NAME_PREFIX + "glass_id_fkey";
            private static string DB_COLUMN_NAME_ACTIVITY_ID_FKEY = DB_COLUMN_NAME_PREFIX + "activity_id_fkey";
            private static string DB_COLUMN_NAME_QUANTITY_ID_FKEY = DB_COLUMN_NAME_PREFIX + "quantity_id_fkey";
            private static string DB_COLUMN_NAME_INGREDIENT_ID_FKEY = DB_COLUMN_NAME_PREFIX + "ingredient_id_fkey";
            private static string DB_COLUMN_NAME_ORDER = DB_COLUMN_NAME_PREFIX + "order";

        #endregion

        #region Reserved Tag List

        /// <summary>
        /// The only reserved tag data for instructions; Tag appends the numeric ID to it.
        /// </summary>
        public static string TAG_PREFIX = "INSTRUCTION_";

        #endregion
    }
}
