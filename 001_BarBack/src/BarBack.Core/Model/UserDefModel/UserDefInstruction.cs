/*
 * Maps one step of a user-created drink recipe to a row of the instruction table in the user
 * database. Each step links a drink to glass, activity, quantity and ingredient IDs and carries an
 * Order. Like the drink classes, it supplies a select filter from set fields, full update values
 * and row loading. Here any value of 0 or below is treated as unset, so both the -1 ID and 0
 * defaults are left out of filters. UserDefDrink.CommitWithInstructions uses the drink-ID
 * constructor as a lookup probe and then edits, removes or commits the returned steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BarBack.Common.Interface;
using BarBack.Core.Context.UserDefContext;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Score;
using BarBack.Storage.Database;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Model.UserDefModel
{
    [DebuggerDisplay("{ID}")]
    public class UserDefInstruction : IUserDefModel, IObjectWithOrder
    {
        #region Constants

        private static String DB_TABLE_NAME =               "tbl_InstructionCreate";

        private static String DB_COLUMN_NAME_PREFIX =               "inc_";
        private static String DB_COLUMN_NAME_PKEY =                 DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static String DB_COLUMN_NAME_DRINK_ID_FKEY =        DB_COLUMN_NAME_PREFIX + "drink_id_fkey";
        private static String DB_COLUMN_NAME_GLASS_ID_FKEY =        DB_COLUMN_NAME_PREFIX + "glass_id_fkey";
        private static String DB_COLUMN_NAME_ACTIVITY_ID_FKEY =     DB_COLUMN_NAME_PREFIX + "activity_id_fkey";
        private static String DB_COLUMN_NAME_QUANTITY_ID_FKEY =     DB_COLUMN_NAME_PREFIX + "quantity_id_fkey";
        private static String DB_COLUMN_NAME_INGREDIENT_ID_FKEY =   DB_COLUMN_NAME_PREFIX + "ingredient_id_fkey";
        /// <summary>
        /// This column name is written out in full rather than built from the prefix, though the
        /// text matches the prefix followed by "order".
        /// </summary>
        private static String DB_COLUMN_NAME_ORDER =                    "inc_order";

        public static string TAG_PREFIX = "INSTRUCTION_";

        #endregion
        #region Properties

        /// <summary>
        /// Defaults to 0 and only counts as set when positive. UserDefDrink.CommitWithInstructions
        /// overwrites it with the drink's key before committing.
        /// </summary>
        public int DrinkID { get; set; }
        public int GlassID { get; set; }
        public int ActivityID { get; set; }
        public int QuantityID { get; set; }
        public int IngredientID { get; set; }

        #endregion

        #region IObjectWithOrder

        /// <summary>
        /// 0 is the default and is left out of select filters. It is also the value read into
        /// paired stored records when an incoming step leaves Order at 0.
        /// </summary>
        public int Order { get; set; }

        #endregion

        #region IWritableDatabaseRecord

        /// <summary>
        /// Only LoadFromResult sets this to true. Steps built here start unstored.
        /// </summary>
        internal bool ExistsInDataBase { get; private set; }

        #endregion

        #region Constructor

        public UserDefInstruction()
        {
            ID = -1;

            ExistsInDataBase = false;
        }

        /// <summary>
        /// The chained constructor already sets ID to -1 and the stored flag to false, so this one
        /// only adds the drink link. A probe built this way filters on the drink alone.
        /// </summary>
        public UserDefInstruction(int drinkID) : this()
        {
            DrinkID = drinkID;

            ExistsInDataBase = false;
        }

        #endregion

        #region IModel

        public int ID { get; private set; }

        /// <summary>
        /// Name is not in any column list, so it is held in memory only and never loaded or saved.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Read-only copy of Name, which is itself never persisted.
        /// </summary>
        public string AltName
        {
            get { return Name; }
        }

        /// <summary>
        /// For example, ID 15 gives "INSTRUCTION_15", and an unsaved step gives "INSTRUCTION_-1".
        /// </summary>
        public string Tag
        {
            get { return TAG_PREFIX + ID.ToString(); }
        }

        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();
        }

        #endregion

        #region IDatabaseRecord

        DatabaseSource IDatabaseRecord.DatabaseSource
        {
            get { return DatabaseSource.User; }
        }

        string IDatabaseRecord.DatabaseTableName { get { return DB_TABLE_NAME; } }

        string IDatabaseRecord.DatabaseTablePKeyColumnName { get { return DB_COLUMN_NAME_PKEY; } }

        string IDatabaseRecord.DatabaseTableColumnPrefix { get { return DB_COLUMN_NAME_PREFIX; } }

        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                return new List<string> {   DB_COLUMN_NAME_PKEY, DB_COLUMN_NAME_DRINK_ID_FKEY,
                                    DB_COLUMN_NAME_GLASS_ID_FKEY,
                                    DB_COLUMN_NAME_ACTIVITY_ID_FKEY,
                                    DB_COLUMN_NAME_QUANTITY_ID_FKEY,
                                    DB_COLUMN_NAME_INGREDIENT_ID_FKEY,
                                    DB_COLUMN_NAME_ORDER};
            }
        }

        /// <summary>
        /// Uses &gt; 0 rather than the drink's &gt;= 0, so zero IDs are also treated as unset. For
        /// example, new UserDefInstruction(12) gives only {inc_drink_id_fkey: 12}.
        /// </summary>
        Dictionary<string, Object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                var ret = new Dictionary<string, Object>();
                if (ID > 0)
                {
                    ret.Add(DB_COLUMN_NAME_PKEY, ID);
                }
                if (DrinkID > 0)
                {
                    ret.Add(DB_COLUMN_NAME_DRINK_ID_FKEY, DrinkID);
                }
                if (GlassID > 0)
                {
                    ret.Add(DB_COLUMN_NAME_GLASS_ID_FKEY, GlassID);
                }
                if (ActivityID > 0)
                {
                    ret.Add(DB_COLUMN_NAME_ACTIVITY_ID_FKEY, ActivityID);
                }
                if (QuantityID > 0)
                {
                    ret.Add(DB_COLUMN_NAME_QUANTITY_ID_FKEY, QuantityID);
                }
                if (IngredientID > 0)
                {
                    ret.Add(DB_COLUMN_NAME_INGREDIENT_ID_FKEY, IngredientID);
                }
                if (Order > 0)
                {
                    ret.Add(DB_COLUMN_NAME_ORDER, Order);
                }
                return ret;
            }
        }

        /// <summary>
        /// A null result changes nothing. Otherwise every column, including the drink link and
        /// order, is read, and the step is marked stored.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null)
            {
                return;
            }

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            DrinkID = r.ReadInt(DB_COLUMN_NAME_DRINK_ID_FKEY);
            GlassID = r.ReadInt(DB_COLUMN_NAME_GLASS_ID_FKEY);
            ActivityID = r.ReadInt(DB_COLUMN_NAME_ACTIVITY_ID_FKEY);
            QuantityID = r.ReadInt(DB_COLUMN_NAME_QUANTITY_ID_FKEY);
            IngredientID = r.ReadInt(DB_COLUMN_NAME_INGREDIENT_ID_FKEY);
            Order = r.ReadInt(DB_COLUMN_NAME_ORDER);
            ExistsInDataBase = true;
        }
        #endregion

        #region IWritableDatabaseRecord
        bool IWritableDatabaseRecord.ExistsInDataBase { get { return ExistsInDataBase; } }

        /// <summary>
        /// Includes the drink foreign key, so updating a step whose DrinkID was changed rewrites
        /// which drink it belongs to.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns
        {
            get
            {
                return new List<string> {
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
        /// Always writes all six columns, including 0 values that the select filter would skip.
        /// </summary>
        Dictionary<string, Object> IWritableDatabaseRecord.QueryUpdateValues
        {
            get
            {
                return new Dictionary<string, Object>   {
                    {DB_COLUMN_NAME_DRINK_ID_FKEY, DrinkID},
                    {DB_COLUMN_NAME_GLASS_ID_FKEY, GlassID},
                    {DB_COLUMN_NAME_ACTIVITY_ID_FKEY, ActivityID},
                    {DB_COLUMN_NAME_QUANTITY_ID_FKEY, QuantityID},
                    {DB_COLUMN_NAME_INGREDIENT_ID_FKEY, IngredientID},
                    {DB_COLUMN_NAME_ORDER, Order}
                };
            }
        }
        #endregion
    }
}
