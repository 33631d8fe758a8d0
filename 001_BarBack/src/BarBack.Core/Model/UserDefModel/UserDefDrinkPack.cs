/*
 * Maps a user-defined drink pack to one row of the pack table in the user database. It supplies
 * the selected columns, a filter built only from set fields, full value sets for updates, and
 * loading from a query row. LoadFromResult is the only code here that assigns the real ID and
 * marks the pack as stored, which the explicit ExistsInDataBase property reports. AltName simply
 * returns Name, so packs have no separate alternate name.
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
    public class UserDefDrinkPack : IUserDefModel
    {
        #region Constants

        private static String DB_TABLE_NAME = "tbl_DrinkPack";

        /// <summary>
        /// Every column name is built from this prefix, which is also reported through
        /// DatabaseTableColumnPrefix.
        /// </summary>
        private static String DB_COLUMN_NAME_PREFIX =       "dpk_";
        private static String DB_COLUMN_NAME_PKEY =         DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static String DB_COLUMN_NAME_NAME =         DB_COLUMN_NAME_PREFIX + "name";
        private static String DB_COLUMN_NAME_TIMESTAMP =    DB_COLUMN_NAME_PREFIX + "timestamp";
        private static String DB_COLUMN_NAME_DESC =         DB_COLUMN_NAME_PREFIX + "description";
        private static String DB_COLUMN_NAME_SUB_DESC =     DB_COLUMN_NAME_PREFIX + "sub_description";

        //SCORE
        public static string TAG_PREFIX = "DRINKPACK_";

        #endregion

        #region Properties

        /// <summary>
        /// Timestamp.
        /// Is also the date the drink is created.
        /// Not an actual record of the last change to the drink.
        /// </summary>
        public DateTime Timestamp { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Null means unset and is left out of the select filter, but an empty string is used as a
        /// filter value.
        /// </summary>
        public string Description { get; set; }

        public string Subdescription { get; set; }

        #endregion

        #region IWritableDatabaseRecord

        /// <summary>
        /// Set to true only in LoadFromResult. A pack built by the constructor counts as not
        /// stored.
        /// </summary>
        internal bool ExistsInDataBase { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Only ID needs an explicit marker. Timestamp stays at default(DateTime) and the strings
        /// stay null, so a new pack yields an empty select filter.
        /// </summary>
        public UserDefDrinkPack()
        {
            ID = -1;

            ExistsInDataBase = false;
        }

        #endregion

        #region IModel

        public int ID { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// Read-only and taken from Name. Nothing here stores a separate alternate name for a pack.
        /// </summary>
        public string AltName
        {
            get { return Name; }
        }

        /// <summary>
        /// For example, ID 7 gives "DRINKPACK_7", and an unsaved pack gives "DRINKPACK_-1".
        /// </summary>
        public string Tag
        {
            get { return TAG_PREFIX + ID.ToString(); }
        }

        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetUserDefFlyweight<UserDefDrinkPack>();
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
                // Includes the primary key. The update list below does not.
                return new List<string> {   DB_COLUMN_NAME_PKEY, DB_COLUMN_NAME_NAME, DB_COLUMN_NAME_TIMESTAMP,
                                    DB_COLUMN_NAME_DESC,
                                    DB_COLUMN_NAME_SUB_DESC};
            }
        }

        /// <summary>
        /// Example: a pack with Name "Summer" and ID still -1 gives {dpk_name: "Summer"}. An ID of
        /// 0 is included because the test is &gt;= 0.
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
                if (Description != null)
                {
                    ret.Add(DB_COLUMN_NAME_DESC, Description);
                }
                if (Subdescription != null)
                {
                    ret.Add(DB_COLUMN_NAME_SUB_DESC, Subdescription);
                }
                // default(DateTime) is the same value as DateTime.MinValue, which is the unset
                // marker the drink class tests against.
                if (Timestamp != default(DateTime))
                {
                    ret.Add(DB_COLUMN_NAME_TIMESTAMP, Timestamp);
                }
                return ret;
            }
        }

        /// <summary>
        /// A null result changes nothing and leaves the pack unstored.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null)
            {
                return;
            }

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            Timestamp = r.ReadDateTime(DB_COLUMN_NAME_TIMESTAMP);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
            Subdescription = r.ReadString(DB_COLUMN_NAME_SUB_DESC);
            ExistsInDataBase = true;
        }
        #endregion

        #region IWritableDatabaseRecord
        bool IWritableDatabaseRecord.ExistsInDataBase { get { return ExistsInDataBase; } }

        /// <summary>
        /// Lists only the editable columns. The primary key is never part of the update values.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns
        {
            get
            {
                return new List<string> {
                                    DB_COLUMN_NAME_NAME,
                                    DB_COLUMN_NAME_TIMESTAMP,
                                    DB_COLUMN_NAME_DESC,
                                    DB_COLUMN_NAME_SUB_DESC
                };
            }
        }

        /// <summary>
        /// Every editable column is written, including null descriptions and the default timestamp.
        /// </summary>
        Dictionary<string, Object> IWritableDatabaseRecord.QueryUpdateValues
        {
            get
            {
                return new Dictionary<string, Object>   {
                    {DB_COLUMN_NAME_NAME, Name},
                    {DB_COLUMN_NAME_TIMESTAMP, Timestamp},
                    {DB_COLUMN_NAME_DESC, Description},
                    {DB_COLUMN_NAME_SUB_DESC, Subdescription}
                };
            }
        }
        #endregion
    }
}
