/*
 * Represents one drink type row from the drink type table, located through the explicit
 * IDatabaseRecord members and filled by LoadFromResult. Name has a public setter, unlike the other
 * fields, so it can change outside LoadFromResult. AltName, AltNames and QuerySelectValues reflect
 * whatever Name holds when they are read. The public TAG_ fields name fixed tags built from the
 * "DRINKTYPE_" prefix.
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
    /// this is a list of all drink types supported in the system
    /// </summary>
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackDrinkType : IBarBackModel, IDatabaseRecordWithTag
    {
        /// <summary>
        /// Column names share the prefix and must stay in step with QuerySelectColumns,
        /// QuerySelectValues and LoadFromResult.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_DrinkType";
        private static string DB_COLUMN_NAME_PREFIX = "dty_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_NAME = DB_COLUMN_NAME_PREFIX + "name";
        private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "desc";

        // begin hardcoded reference tags
        public static string TAG_PREFIX = "DRINKTYPE_";
        /// <summary>
        /// Each tag is computed once at class initialisation, for example "DRINKTYPE_BEER";
        /// changing TAG_PREFIX afterwards does not change them.
        /// </summary>
        public static string TAG_BEER = TAG_PREFIX + "BEER";
        public static string TAG_COCKTAIL = TAG_PREFIX + "COCKTAIL";
        public static string TAG_CREAM = TAG_PREFIX + "CREAM";
        public static string TAG_HIGHBALL = TAG_PREFIX + "HIGHBALL";
        public static string TAG_LOWBALL = TAG_PREFIX + "LOWBALL";
        public static string TAG_MARGARITA = TAG_PREFIX + "MARGARITA";
        public static string TAG_MARTINI = TAG_PREFIX + "MARTINI";
        public static string TAG_SHOOTER = TAG_PREFIX + "SHOOTER";
        public static string TAG_SHOT = TAG_PREFIX + "SHOT";
        public static string TAG_TALL = TAG_PREFIX + "TALL";
        // end hardcoded reference tags

        public string Description { get; private set; }

        public BarBackDrinkType() 
        {
            // -1 marks an unloaded instance, and QuerySelectValues omits the key while it is
            // negative.
            ID = -1;
        }

        public int ID { get; private set; }

        /// <summary>
        /// Publicly settable; a value set here is replaced by the stored name if LoadFromResult
        /// runs afterwards.
        /// </summary>
        public string Name { get; set; }

        public string Tag { get; private set; }

        public string AltName
        {
            get
            {
                return Name;
            }
        }
        public string[] AltNames
        {
            get
            {
                // Builds a new one-element array on every call; it holds null while Name is unset.
                return new string[] { Name };
            }
        }

        public IFlyweight GetFlyweight()
        {
            // Asks FlyweightManager for the flyweight kept for this type; no instance field is
            // involved.
            return Core.Flyweight.FlyweightManager.GetBarBackFlyweight<BarBackDrinkType>();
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
                    DB_COLUMN_NAME_NAME,
                    DB_COLUMN_NAME_DESC,
                };
            }
        }

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                // Adds ID only when zero or above and strings only when non-null. A fresh instance
                // yields an empty dictionary, and a Name set by a caller is included.
                Dictionary<string, object> values = new Dictionary<string, object>();

                if (ID >= 0)
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Tag != null)
                    values.Add(DB_COLUMN_NAME_TAG, Tag);
                if (Name != null)
                    values.Add(DB_COLUMN_NAME_NAME, Name);
                if (Description != null)
                    values.Add(DB_COLUMN_NAME_DESC, Description);

                return values;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves the instance unchanged, including any Name a caller has set.
            if (r == null)
                return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
        }
    }
}
