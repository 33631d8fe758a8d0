/*
 * Maps one ordered step of a drink recipe to a row of tbl_InstructionCreate. The step links a
 * drink, glass, activity, quantity and ingredient by foreign-key IDs and carries an Order value.
 * Unlike the other models, it builds select values only from fields greater than zero, so both the
 * -1 ID and the 0 defaults count as unset. LoadFromResult is the only place that assigns a stored
 * ID and sets ExistsInDataBase. Updates write every non-key column, and Name is never stored or
 * loaded.
 */
using BarBack.Common.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System.Collections.Generic;
using System.Diagnostics;

namespace BarBack.Core.Model.UserDefModel
{
    [DebuggerDisplay("{ID}")]
    public class UserDefInstruction : IUserDefModel, IWritableDatabaseRecord, IObjectWithOrder
    {
        public int DrinkID { get; set; }
        public int GlassID { get; set; }
        public int ActivityID { get; set; }
        public int QuantityID { get; set; }
        public int IngredientID { get; set; }

        /// <summary>
        /// Stored in the inc_order column; this property satisfies IObjectWithOrder.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Set once the record has been loaded from the database
        /// </summary>
        internal bool ExistsInDataBase { get; private set; }

        public UserDefInstruction()
        {
            ID = -1;

            ExistsInDataBase = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so ID is already -1 when DrinkID is set,
        /// and the other foreign keys and Order keep their default of 0.
        /// </summary>
        public UserDefInstruction(int drinkID) : this()
        {
            DrinkID = drinkID;

            ExistsInDataBase = false;
        }

        #region IModel

        public int ID { get; private set; }
        public string Name { get; set; }
        /// <summary>
        /// AltName mirrors Name, and neither appears in the select or update columns, so both exist
        /// only in memory.
        /// </summary>
        public string AltName => Name;
        public string Tag => TAG_PREFIX + ID;

        #endregion

        #region IDatabaseRecord

        DatabaseSource IDatabaseRecord.DatabaseSource => DatabaseSource.BarBackBuiltIn;

        string IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;

        string IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;

        string IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        List<string> IDatabaseRecord.QuerySelectColumns => new List<string>()
        {
            DB_COLUMN_NAME_PKEY,
            DB_COLUMN_NAME_DRINK_ID_FKEY,
            DB_COLUMN_NAME_GLASS_ID_FKEY,
            DB_COLUMN_NAME_ACTIVITY_ID_FKEY,
            DB_COLUMN_NAME_QUANTITY_ID_FKEY,
            DB_COLUMN_NAME_INGREDIENT_ID_FKEY,
            DB_COLUMN_NAME_ORDER,
        };

        /// <summary>
        /// The tests use &gt; 0 rather than &gt;= 0, so the -1 ID sentinel and the 0 default of
        /// every other field are both skipped. For example, new UserDefInstruction(5) yields only
        /// {inc_drink_id_fkey: 5}, and an Order of 0 is never included.
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> querySelectValues = new Dictionary<string, object>();
                if (ID > 0)
                    querySelectValues.Add(DB_COLUMN_NAME_PKEY, ID);
                if (DrinkID > 0)
                    querySelectValues.Add(DB_COLUMN_NAME_DRINK_ID_FKEY, DrinkID);
                if (GlassID > 0)
                    querySelectValues.Add(DB_COLUMN_NAME_GLASS_ID_FKEY, GlassID);
                if (ActivityID > 0)
                    querySelectValues.Add(DB_COLUMN_NAME_ACTIVITY_ID_FKEY, ActivityID);
                if (QuantityID > 0)
                    querySelectValues.Add(DB_COLUMN_NAME_QUANTITY_ID_FKEY, QuantityID);
                if (IngredientID > 0)
                    querySelectValues.Add(DB_COLUMN_NAME_INGREDIENT_ID_FKEY, IngredientID);
                if (Order > 0)
                    querySelectValues.Add(DB_COLUMN_NAME_ORDER, Order);
                return querySelectValues;
            }
        }

        /// <summary>
        /// A null result returns early with ExistsInDataBase still false. Otherwise all seven
        /// columns are read back and the record is flagged as stored.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null)
                return;
            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            DrinkID = r.ReadInt(DB_COLUMN_NAME_DRINK_ID_FKEY);
            GlassID = r.ReadInt(DB_COLUMN_NAME_GLASS_ID_FKEY);
            ActivityID = r.ReadInt(DB_COLUMN_NAME_ACTIVITY_ID_FKEY);
            QuantityID = r.ReadInt(DB_COLUMN_NAME_QUANTITY_ID_FKEY);
            IngredientID = r.ReadInt(DB_COLUMN_NAME_INGREDIENT_ID_FKEY);
            Order = r.ReadInt(DB_COLUMN_NAME_ORDER);

            ExistsInDataBase = true;
        }

        /// <summary>
        /// Static initializers run in textual order, so DB_COLUMN_NAME_PREFIX must precede the
        /// names built from it.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_InstructionCreate";
        private static string DB_COLUMN_NAME_PREFIX = "inc_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_DRINK_ID_FKEY = DB_COLUMN_NAME_PREFIX + "drink_id_fkey";
        private static string DB_COLUMN_NAME_GLASS_ID_FKEY = DB_COLUMN_NAME_PREFIX + "glass_id_fkey";
        private static string DB_COLUMN_NAME_ACTIVITY_ID_FKEY = DB_COLUMN_NAME_PREFIX + "activity_id_fkey";
        private static string DB_COLUMN_NAME_QUANTITY_ID_FKEY = DB_COLUMN_NAME_PREFIX + "quantity_id_fkey";
        private static string DB_COLUMN_NAME_INGREDIENT_ID_FKEY = DB_COLUMN_NAME_PREFIX + "ingredient_id_fkey";
        /// <summary>
        /// This name is written as a literal rather than built from the prefix. It equals "inc_" +
        /// "order", but a change to the prefix would not carry over to it.
        /// </summary>
        private static string DB_COLUMN_NAME_ORDER = "inc_order";

        #endregion

        #region IWriteableDatabaseRecord

        bool IWritableDatabaseRecord.ExistsInDataBase => ExistsInDataBase;
        /// <summary>
        /// The key column is excluded, so an update never changes ID.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns => new List<string>()
        {
            DB_COLUMN_NAME_DRINK_ID_FKEY,
            DB_COLUMN_NAME_GLASS_ID_FKEY,
            DB_COLUMN_NAME_ACTIVITY_ID_FKEY,
            DB_COLUMN_NAME_QUANTITY_ID_FKEY,
            DB_COLUMN_NAME_INGREDIENT_ID_FKEY,
            DB_COLUMN_NAME_ORDER,
        };
        /// <summary>
        /// Every value is written as it stands, so foreign keys that were never set are sent as 0.
        /// </summary>
        Dictionary<string, object> IWritableDatabaseRecord.QueryUpdateValues => new Dictionary<string, object>()
        {
            { DB_COLUMN_NAME_DRINK_ID_FKEY, DrinkID },
            { DB_COLUMN_NAME_GLASS_ID_FKEY, GlassID },
            { DB_COLUMN_NAME_ACTIVITY_ID_FKEY, ActivityID },
            { DB_COLUMN_NAME_QUANTITY_ID_FKEY, QuantityID },
            { DB_COLUMN_NAME_INGREDIENT_ID_FKEY, IngredientID },
            { DB_COLUMN_NAME_ORDER, Order },
        };
        #endregion

        /// <summary>
        /// For example, ID 3 gives "INSTRUCTION_3".
        /// </summary>
        public static string TAG_PREFIX = "INSTRUCTION" + "_";
    }
}
