/*
 * Holds one step of a drink's instructions as a row that joins a drink, glass, activity, quantity
 * and ingredient by foreign key, plus an Order position exposed through IObjectWithOrder. Every id
 * starts at -1. QuerySelectValues includes only the ids that are non-negative, so the drink-only
 * constructor yields a filter on the drink key alone. LoadFromResult fills all seven columns from
 * a row. Unlike the other records, Tag is computed from ID rather than stored, and the tag column
 * name is null.
 */
using System.Collections.Generic;
using System.Diagnostics;

using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using BarBack.Infrastructure.Enum;

using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Common.Util;

namespace BarBack.Core.Model.BarBackModel {
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackInstruction : IBarBackModel, IDatabaseRecordWithTag, IObjectWithOrder {

        #region external tags

        /// <summary>
        /// Used only as the prefix of the computed Tag, never as a stored column value.
        /// </summary>
        public static string TAG_PREFIX = "INSTRUCTION_";


        #endregion
        #region external properties

        public int DrinkID { get; private set; }
        public int GlassID { get; private set; }
        public int ActivityID { get; private set; }
        public int QuantityID { get; private set; }
        public int IngredientID { get; private set; }
        public int Order { get; private set; }

        #endregion
        #region constructor

        /// <summary>
        /// All seven integers start at -1 so that QuerySelectValues omits every one of them until
        /// they are set or loaded.
        /// </summary>
        public BarBackInstruction() {
            this.ID = -1;
            this.DrinkID = -1;
            this.GlassID = -1;
            this.ActivityID = -1;
            this.QuantityID = -1;
            this.IngredientID = -1;
            this.Order = -1;
        }

        /// <summary>
        /// Sets only DrinkID, so new BarBackInstruction(7) produces a value map of just {
        /// "inc_drink_id_fkey": 7 }; a negative drinkID leaves the map empty.
        /// </summary>
        public BarBackInstruction(int drinkID) : this() {
            this.DrinkID = drinkID;
        }

        #endregion
        #region IModel

        public int ID { get; private set; }
        /// <summary>
        /// Instructions have no name of their own, so Name is always null.
        /// </summary>
        public string Name { get { return null; } }

        #endregion
        #region IDatabaseRecord

        private static string DB_TABLE_NAME = "tbl_InstructionCreate";
        private static string DB_COLUMN_NAME_PREFIX = "inc_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_DRINK_ID_FKEY = DB_COLUMN_NAME_PREFIX + "drink_id_fkey";
        private static string DB_COLUMN_NAME_GLASS_ID_FKEY = DB_COLUMN_NAME_PREFIX + "glass_id_fkey";
        private static string DB_COLUMN_NAME_ACTIVITY_ID_FKEY = DB_COLUMN_NAME_PREFIX + "activity_id_fkey";
        private static string DB_COLUMN_NAME_QUANTITY_ID_FKEY = DB_COLUMN_NAME_PREFIX + "quantity_id_fkey";
        private static string DB_COLUMN_NAME_INGREDIENT_ID_FKEY = DB_COLUMN_NAME_PREFIX + "ingredient_id_fkey";
        /// <summary>
        /// Written as a full literal rather than built from DB_COLUMN_NAME_PREFIX, so it does not
        /// follow a change to that prefix.
        /// </summary>
        private static string DB_COLUMN_NAME_ORDER = "inc_order";

        string IDatabaseRecord.DatabaseTableName { get { return DB_TABLE_NAME; } }
        string IDatabaseRecord.DatabaseTablePKeyColumnName { get { return DB_COLUMN_NAME_PKEY; } }
        /// <summary>
        /// Derived on every read from ID, e.g. ID 42 gives "INSTRUCTION_42"; before loading it
        /// reads "INSTRUCTION_-1".
        /// </summary>
        public string Tag { get { return TAG_PREFIX + this.ID.ToString(); } }
        /// <summary>
        /// Null tells the tag-aware interface that this table has no tag column, which matches Tag
        /// being computed instead of read.
        /// </summary>
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName { get { return null; } }
        string IDatabaseRecord.DatabaseTableColumnPrefix { get { return DB_COLUMN_NAME_PREFIX; } }
        public string AltName { get { return null; } }
        /// <summary>
        /// Returns a new empty array on each call, never null.
        /// </summary>
        public string[] AltNames { get { return new string[0]; } }

        DatabaseSource IDatabaseRecord.DatabaseSource { get { return DatabaseSource.SERVER; } }

        List<string> IDatabaseRecord.QuerySelectColumns {
            get {
                return new List<string>() {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_DRINK_ID_FKEY,
                    DB_COLUMN_NAME_GLASS_ID_FKEY,
                    DB_COLUMN_NAME_ACTIVITY_ID_FKEY,
                    DB_COLUMN_NAME_QUANTITY_ID_FKEY,
                    DB_COLUMN_NAME_INGREDIENT_ID_FKEY,
                    DB_COLUMN_NAME_ORDER
                };
            }
        }

        /// <summary>
        /// Tests each id and Order with "&gt;= 0", so zero counts as set; for example, an instance
        /// holding DrinkID 3 and Order 0 yields both "inc_drink_id_fkey" and "inc_order".
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues {
            get {
                Dictionary<string, object> retVal = new Dictionary<string, object>();
                if (this.ID >= 0) { retVal.Add(DB_COLUMN_NAME_PKEY, this.ID); }
                if (this.DrinkID >= 0) { retVal.Add(DB_COLUMN_NAME_DRINK_ID_FKEY, this.DrinkID); }
                if (this.GlassID >= 0) { retVal.Add(DB_COLUMN_NAME_GLASS_ID_FKEY, this.GlassID); }
                if (this.ActivityID >= 0) { retVal.Add(DB_COLUMN_NAME_ACTIVITY_ID_FKEY, this.ActivityID); }
                if (this.QuantityID >= 0) { retVal.Add(DB_COLUMN_NAME_QUANTITY_ID_FKEY, this.QuantityID); }
                if (this.IngredientID >= 0) { retVal.Add(DB_COLUMN_NAME_INGREDIENT_ID_FKEY, this.IngredientID); }
                if (this.Order >= 0) { retVal.Add(DB_COLUMN_NAME_ORDER, this.Order); }
                return retVal;
            }
        }

        /// <summary>
        /// A null result leaves the -1 markers in place; otherwise the key, the five foreign keys
        /// and Order are overwritten from the row.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r) {
            if (r == null) { return; }

            this.ID = r.ReadInt(DB_COLUMN_NAME_PKEY);

            this.DrinkID = r.ReadInt(DB_COLUMN_NAME_DRINK_ID_FKEY);
            this.GlassID = r.ReadInt(DB_COLUMN_NAME_GLASS_ID_FKEY);
            this.ActivityID = r.ReadInt(DB_COLUMN_NAME_ACTIVITY_ID_FKEY);
            this.QuantityID = r.ReadInt(DB_COLUMN_NAME_QUANTITY_ID_FKEY);
            this.IngredientID = r.ReadInt(DB_COLUMN_NAME_INGREDIENT_ID_FKEY);
            this.Order = r.ReadInt(DB_COLUMN_NAME_ORDER);
        }

        #endregion

    }
}
