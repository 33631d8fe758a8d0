/*
 * Represents one drink temperature row from the temperature table, located through the explicit
 * IDatabaseRecord members and filled by LoadFromResult. It has no name column, so Description
 * serves as Name, AltName and the single AltNames entry. The public TAG_ fields name fixed tags
 * built from the "DRINKTEMP_" prefix.
 */
using System.Collections.Generic;
using System.Diagnostics;


using BarBack.Storage.Database;
using BarBack.Storage.Database.Record;
using BarBack.Storage.Database.Query;
using BarBack.Common.Interface;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.Interface;

namespace BarBack.Core.Model.BarBackModel
{
    /// <summary>
    /// this is a list of all drink temperatures supported in the system
    /// </summary>
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackDrinkTemp : IBarBackModel, IDatabaseRecordWithTag
    {
        /// <summary>
        /// Column names share the prefix and must stay in step with QuerySelectColumns,
        /// QuerySelectValues and LoadFromResult.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_DrinkTemp";
        private static string DB_COLUMN_NAME_PREFIX = "tmp_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "desc";

        // begin hardcoded reference tags
        public static string TAG_PREFIX = "DRINKTEMP_";
        /// <summary>
        /// Each tag is computed once at class initialisation, for example "DRINKTEMP_ICED";
        /// changing TAG_PREFIX afterwards does not change them.
        /// </summary>
        public static string TAG_ICED       = TAG_PREFIX + "ICED";
        public static string TAG_WARM       = TAG_PREFIX + "WARM";
        public static string TAG_ROOM       = TAG_PREFIX + "ROOM";
        public static string TAG_FROZEN     = TAG_PREFIX + "FROZEN";
        public static string TAG_CHILLED    = TAG_PREFIX + "CHILLED";
        // end hardcoded reference tags

        public string Description { get; private set; }

        public BarBackDrinkTemp() 
        {
            // -1 marks an unloaded instance, and QuerySelectValues omits the key while it is
            // negative.
            ID = -1;
        }

        public int ID { get; private set; }

        public string Name
        {
            get
            {
                // Returns Description, so Name stays null until LoadFromResult has run.
                return Description;
            }
        }

        public string Tag { get; private set; }

        public string AltName
        {
            get
            {
                return Description;
            }
        }
        public string[] AltNames
        {
            get
            {
                // Builds a new one-element array on every call; before loading, it holds null.
                return new string[] { Description };
            }
        }

        public IFlyweight GetFlyweight()
        {
            // Asks FlyweightManager for the flyweight kept for this type; no instance field is
            // involved.
            return Core.Flyweight.FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>();
        }

        /// <summary>
        /// The record members below are explicit interface implementations, reachable only through
        /// the interface types.
        /// </summary>
        DatabaseSource IDatabaseRecord.DatabaseSource
        {
            get { return DatabaseSource.Main; }
        }

        string IDatabaseRecord.DatabaseTableName
        {
            get { return DB_TABLE_NAME; }
        }

        string IDatabaseRecord.DatabaseTablePKeyColumnName
        {
            get { return DB_COLUMN_NAME_PKEY; }
        }

        string IDatabaseRecordWithTag.DatabaseTableTagColumnName
        {
            get { return DB_COLUMN_NAME_TAG; }
        }

        string IDatabaseRecord.DatabaseTableColumnPrefix
        {
            get { return DB_COLUMN_NAME_PREFIX; }
        }

        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                return new List<string>()
                {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_TAG,
                    DB_COLUMN_NAME_DESC,
                };
            }
        }

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                // Adds ID only when zero or above and strings only when non-null, so a fresh
                // instance yields an empty dictionary.
                Dictionary<string, object> values = new Dictionary<string, object>();

                if (ID >= 0)
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Tag != null)
                    values.Add(DB_COLUMN_NAME_TAG, Tag);
                if (Description != null)
                    values.Add(DB_COLUMN_NAME_DESC, Description);

                return values;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves the instance unchanged.
            if (r == null)
                return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
        }
    }
}
