/*
 * Maps a user-created drink to one row of the drink table in the user database and saves it
 * together with its ordered list of instructions. The select path builds a filter only from fields
 * that differ from their unset markers (-1, null or DateTime.MinValue), while the update path
 * always writes every editable column. LoadFromResult fills every field from a query row and marks
 * the object as stored. That flag decides whether CommitWithInstructions stamps a creation time or
 * reconciles the drink's existing instructions position by position before saving. After every
 * commit attempt the drink context is asked to decache this ID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
    [DebuggerDisplay("{Name} ({ID})")]
    public class UserDefDrink : IUserDefModel
    {
        #region Constants

        private static String DB_TABLE_NAME =       "tbl_Drink";

        /// <summary>
        /// Every column name below is built from this prefix, and the same prefix is reported
        /// through DatabaseTableColumnPrefix.
        /// </summary>
        private static String DB_COLUMN_NAME_PREFIX =            "dri_";
        private static String DB_COLUMN_NAME_PKEY =              DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static String DB_COLUMN_NAME_NAME =              DB_COLUMN_NAME_PREFIX + "name";
        private static String DB_COLUMN_NAME_ALT_NAMES =         DB_COLUMN_NAME_PREFIX + "alt_names";
        private static String DB_COLUMN_NAME_TIMESTAMP =         DB_COLUMN_NAME_PREFIX + "timestamp";
        private static String DB_COLUMN_NAME_TYPE_ID_FKEY =      DB_COLUMN_NAME_PREFIX + "type_id_fkey";
        private static String DB_COLUMN_NAME_PACK_ID_FKEY =      DB_COLUMN_NAME_PREFIX + "pack_id_fkey";
        private static String DB_COLUMN_NAME_TEMP_ID_FKEY =      DB_COLUMN_NAME_PREFIX + "temp_id_fkey";
        private static String DB_COLUMN_NAME_COLOR_ID_FKEY =     DB_COLUMN_NAME_PREFIX + "color_id_fkey";

        //SCORE
        public static string TAG_PREFIX = "DRINK_";

        #endregion

        #region Properties

        /// <summary>
        /// Timestamp.
        /// Is also the date the drink is created.
        /// Not an actual record of the last change to the drink.
        /// </summary>
        public DateTime Timestamp { get; set; }

        #endregion

        #region ForeignKeyedEnums

        /// <summary>
        /// These foreign keys use -1 as their unset marker. QuerySelectValues leaves them out of
        /// the filter until they are 0 or more.
        /// </summary>
        public int DrinkTypeID { get; set; }
        public int DrinkPackID { get; set; }
        public int DrinkTempID { get; set; }
        public int DrinkColorID { get; set; }

        #endregion

        #region IWritableDatabaseRecord

        /// <summary>
        /// LoadFromResult is the only code here that sets this to true. The explicit
        /// IWritableDatabaseRecord property below returns this value.
        /// </summary>
        internal bool ExistsInDataBase { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The -1 IDs, null names and MinValue timestamp are exactly the values QuerySelectValues
        /// skips, so a freshly built drink yields an empty filter.
        /// </summary>
        public UserDefDrink()
        {
            ID = -1;

            DrinkColorID = -1;
            DrinkTempID = -1;
            DrinkTypeID = -1;
            DrinkPackID = -1;

            // DateTime.MinValue means no timestamp yet. CommitWithInstructions replaces it with
            // the current time for a drink that is not stored.
            Timestamp = DateTime.MinValue;

            ExistsInDataBase = false;
        }

        #endregion

        #region IUserDefModel

        /// <summary>
        /// Only LoadFromResult assigns a real key. It stays -1 until a row has been loaded.
        /// </summary>
        public int ID { get; private set; }

        public string Name { get; set; }

        public string AltName { get; set; }

        /// <summary>
        /// For example, ID 42 gives "DRINK_42", and an unsaved drink gives "DRINK_-1".
        /// </summary>
        public string Tag
        {
            get { return TAG_PREFIX + ID.ToString(); }
        }

        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetUserDefFlyweight<UserDefDrink>();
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

        /// <summary>
        /// Unlike the update columns, this list includes the primary key column.
        /// </summary>
        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                return new List<string> {   DB_COLUMN_NAME_PKEY,
                                    DB_COLUMN_NAME_TIMESTAMP,
                                    DB_COLUMN_NAME_COLOR_ID_FKEY,
                                    DB_COLUMN_NAME_NAME,
                                    DB_COLUMN_NAME_TEMP_ID_FKEY,
                                    DB_COLUMN_NAME_TYPE_ID_FKEY,
                                    DB_COLUMN_NAME_PACK_ID_FKEY,
                                    DB_COLUMN_NAME_ALT_NAMES
                };
            }
        }

        /// <summary>
        /// Builds a filter from set fields only. For example, Name "Mojito" with DrinkTypeID 3 and
        /// everything else unset gives {dri_name: "Mojito", dri_type_id_fkey: 3}. Name is included
        /// whenever it is not null, even when empty, but AltName must be non-empty. An ID or
        /// foreign key of 0 is included.
        /// </summary>
        Dictionary<string, Object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                var ret = new Dictionary<string, Object>();
                if (ID >= 0)
                {
                    ret.Add(DB_COLUMN_NAME_PKEY, ID);
                }
                if (Name != null)
                {
                    ret.Add(DB_COLUMN_NAME_NAME, Name);
                }
                if (!string.IsNullOrEmpty(AltName))
                {
                    ret.Add(DB_COLUMN_NAME_ALT_NAMES, AltName);
                }
                if (DrinkColorID >= 0)
                {
                    ret.Add(DB_COLUMN_NAME_COLOR_ID_FKEY, DrinkColorID);
                }
                if (DrinkTempID >= 0)
                {
                    ret.Add(DB_COLUMN_NAME_TEMP_ID_FKEY, DrinkTempID);
                }
                if (DrinkTypeID >= 0)
                {
                    ret.Add(DB_COLUMN_NAME_TYPE_ID_FKEY, DrinkTypeID);
                }
                if (DrinkPackID >= 0)
                {
                    ret.Add(DB_COLUMN_NAME_PACK_ID_FKEY, DrinkPackID);
                }
                if (Timestamp != DateTime.MinValue)
                {
                    ret.Add(DB_COLUMN_NAME_TIMESTAMP, Timestamp);
                }
                return ret;
            }
        }

        /// <summary>
        /// A null result leaves every field as it was and the drink still counts as not stored.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null)
            {
                return;
            }

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Timestamp = r.ReadDateTime(DB_COLUMN_NAME_TIMESTAMP);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            AltName = r.ReadString(DB_COLUMN_NAME_ALT_NAMES);
            DrinkTempID = r.ReadInt(DB_COLUMN_NAME_TEMP_ID_FKEY);
            DrinkTypeID = r.ReadInt(DB_COLUMN_NAME_TYPE_ID_FKEY);
            DrinkPackID = r.ReadInt(DB_COLUMN_NAME_PACK_ID_FKEY);
            DrinkColorID = r.ReadInt(DB_COLUMN_NAME_COLOR_ID_FKEY);
            ExistsInDataBase = true;
        }
        #endregion

        #region IWritableDatabaseRecord
        bool IWritableDatabaseRecord.ExistsInDataBase { get { return ExistsInDataBase; } }

        /// <summary>
        /// Excludes the primary key, so these columns hold only the drink's editable data.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns
        {
            get
            {
                return new List<string> {
                                    DB_COLUMN_NAME_NAME,
                                    DB_COLUMN_NAME_ALT_NAMES,
                                    DB_COLUMN_NAME_TIMESTAMP,
                                    DB_COLUMN_NAME_TEMP_ID_FKEY,
                                    DB_COLUMN_NAME_TYPE_ID_FKEY,
                                    DB_COLUMN_NAME_PACK_ID_FKEY,
                                    DB_COLUMN_NAME_COLOR_ID_FKEY
                };
            }
        }

        /// <summary>
        /// Unlike QuerySelectValues, this always supplies every editable column, including null
        /// names and -1 foreign keys.
        /// </summary>
        Dictionary<string, Object> IWritableDatabaseRecord.QueryUpdateValues
        {
            get
            {
                return new Dictionary<string, Object>   {
                    {DB_COLUMN_NAME_NAME, Name},
                    {DB_COLUMN_NAME_ALT_NAMES, AltName},
                    {DB_COLUMN_NAME_TIMESTAMP, Timestamp},
                    {DB_COLUMN_NAME_TEMP_ID_FKEY, DrinkTempID},
                    {DB_COLUMN_NAME_TYPE_ID_FKEY, DrinkTypeID},
                    {DB_COLUMN_NAME_PACK_ID_FKEY, DrinkPackID},
                    {DB_COLUMN_NAME_COLOR_ID_FKEY, DrinkColorID}
                };
            }
        }
        #endregion

        /// <summary>
        /// Saves the drink and then its instructions, returning false if the drink commit or any
        /// instruction commit fails. For a stored drink, the incoming list is matched against the
        /// instructions already saved for it: existing records are reused in place, extra stored
        /// ones are removed and extra incoming ones are added.
        /// </summary>
        public bool CommitWithInstructions(List<UserDefInstruction> instructions)
        {
            // This instruction flyweight is used both to fetch and remove the drink's stored
            // instructions and to commit the final list.
            var context = FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();

            if (!ExistsInDataBase)
            {
                // Only a drink that has not been loaded gets a new timestamp. A stored drink keeps
                // the timestamp read from its row.
                Timestamp = DateTime.Now;
            }
            else
            {
                // The probe has only DrinkID set, since ID stays -1 and the other fields stay 0.
                // Its select filter therefore names only this drink.
                var i = new UserDefInstruction(ID);

                var others = context.GetByObject(i);

                var newInstructions = new List<UserDefInstruction>();

                // Pairs entries by list position, not by their Order value. With 3 stored and 2
                // incoming, indexes 0 and 1 are edited and index 2 is removed. With 1 stored and 3
                // incoming, index 0 is edited and indexes 1 and 2 are added as new.
                for(int j = 0; j < Math.Max(others.Count, instructions.Count); ++j)
                {
                    if(instructions.Count <= j && others.Count > j)
                    {
                        context.Remove(others[j]);
                    }
                    else if (others.Count <= j && instructions.Count > j)
                    {
                        newInstructions.Add(instructions[j]);
                    }
                    else
                    {
                        var insert = instructions[j];
                        var edit = others[j];

                        // The incoming values are copied onto the stored record so that it keeps
                        // its own ID and stored flag.
                        edit.QuantityID = insert.QuantityID;
                        edit.ActivityID = insert.ActivityID;
                        edit.IngredientID = insert.IngredientID;
                        edit.GlassID = insert.GlassID;
                        edit.Order = insert.Order;
                        newInstructions.Add(edit);
                    }
                }
                // This rebinds only the local parameter. The caller's list object is left
                // unchanged.
                instructions = newInstructions;
            }

            bool result = FlyweightManager.GetUserDefFlyweight<UserDefDrink>().Commit(this);

            // Instructions are written only when the drink commit succeeded and the drink is
            // stored with a positive ID. For a drink that was new on entry, this holds only if the
            // commit loaded it back through LoadFromResult.
            if (result && ExistsInDataBase && this.ID > 0)
            {
                foreach (UserDefInstruction t in instructions)
                {
                    // Links each instruction, including newly added ones, to this drink's key
                    // before it is committed.
                    t.DrinkID = this.ID;
                    result = context.Commit(t);
                    if (!result)
                    {
                        // Stops at the first failed instruction. Instructions committed before it
                        // stay saved, and the method returns false.
                        break;
                    }
                }
            }

            // Runs whether or not the commits succeeded, so the next read of this drink through
            // its context is not served from a stale entry.
            FlyweightManager.GetContextFlyweight<UserDefDrinkContext, UserDefDrink>().Decache(ID);

            return result;
        }
    }
}
