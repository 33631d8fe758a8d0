/*
 * Represents one glass row, with a size in ounces and a separate display name read from the
 * alt_name column. The query layer uses its explicit database record members and fills it through
 * LoadFromResult. It also implements IDrinkBuilderImageKeySource, whose key combines the column
 * prefix with the row ID, so the key is meaningful only after loading.
 */
using System.Collections.Generic;
using System.Diagnostics;

using BarBack.Common.Interface;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Laboratory.Image.DrinkBuilder;
using BarBack.Storage.Database;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Model.BarBackModel
{
    /// <summary>
    /// this is a list of all glasses supported in the system
    /// </summary>
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackGlass : IBarBackModel, IDatabaseRecordWithTag, IDrinkBuilderImageKeySource
    {
        /// <summary>
        /// Column names share the prefix and must stay in step with QuerySelectColumns,
        /// QuerySelectValues and LoadFromResult; the prefix is also reused in DrinkBuilderImageKey.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_Glass";

        private static string DB_COLUMN_NAME_PREFIX = "gls_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_NAME = DB_COLUMN_NAME_PREFIX + "name";
        /// <summary>
        /// The display-name constant points at the alt_name column, which fills AltName.
        /// </summary>
        private static string DB_COLUMN_NAME_DISPLAY_NAME = DB_COLUMN_NAME_PREFIX + "alt_name";
        private static string DB_COLUMN_NAME_SIZE_OUNCES = DB_COLUMN_NAME_PREFIX + "size_ounces";

        // begin hardcoded reference tags
        public static string TAG_PREFIX = "GLASS_";
        /// <summary>
        /// Each tag is computed once at class initialisation, for example "GLASS_ROCKS"; changing
        /// TAG_PREFIX afterwards does not change them.
        /// </summary>
        public static string TAG_BLENDER        = TAG_PREFIX + "BLENDER";
        public static string TAG_COLLINS        = TAG_PREFIX + "COLLINS";
        public static string TAG_HIGHBALL       = TAG_PREFIX + "HIGHBALL";
        public static string TAG_MARGARITA      = TAG_PREFIX + "MARGARITA";
        public static string TAG_MIXING_TIN     = TAG_PREFIX + "MIXING_TIN";
        public static string TAG_MIXING_GLASS   = TAG_PREFIX + "MIXING_GLASS";
        public static string TAG_ROCKS          = TAG_PREFIX + "ROCKS";
        public static string TAG_SHOOTERS       = TAG_PREFIX + "SHOOTERS";
        public static string TAG_SHOT           = TAG_PREFIX + "SHOT";
        // end hardcoded reference tags

        public float SizeOunces { get; private set; }

        public BarBackGlass() 
        {
            // -1 marks ID and SizeOunces as unset; a size of 0 is still treated as a set value by
            // QuerySelectValues.
            ID = -1;
            SizeOunces = -1;
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public string Tag { get;  private set; }

        /// <summary>
        /// Filled from its own column rather than mirroring Name; AltNames wraps it in a new
        /// one-element array on each call.
        /// </summary>
        public string AltName { get; private set; }
        public string[] AltNames
        {
            get
            {
                return new string[] { AltName };
            }
        }

        public IFlyweight GetFlyweight()
        {
            return Core.Flyweight.FlyweightManager.GetBarBackFlyweight<BarBackGlass>();
        }

        string IDrinkBuilderImageKeySource.DrinkBuilderImageKey
        {
            get
            {
                // Prefix plus ID, so ID 7 gives "gls_7" and an unloaded glass gives "gls_-1".
                return string.Format("{0}{1}", DB_COLUMN_NAME_PREFIX, ID);
            }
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
                    DB_COLUMN_NAME_SIZE_OUNCES,
                    DB_COLUMN_NAME_DISPLAY_NAME,
                };
            }
        }

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                // ID and SizeOunces are added when zero or above, and strings when non-null, so a
                // fresh instance yields an empty dictionary.
                Dictionary<string, object> values = new Dictionary<string, object>();

                if (ID >= 0)
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Tag != null)
                    values.Add(DB_COLUMN_NAME_TAG, Tag);
                if (Name != null)
                    values.Add(DB_COLUMN_NAME_NAME, Name);
                if (SizeOunces >= 0)
                    values.Add(DB_COLUMN_NAME_SIZE_OUNCES, SizeOunces);
                if (AltName != null)
                    values.Add(DB_COLUMN_NAME_DISPLAY_NAME, AltName);

                return values;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves the instance unchanged, with ID and SizeOunces still -1 if it
            // was never loaded.
            if (r == null)
                return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            // The size column is read as a float, so fractional ounces are kept.
            SizeOunces = r.ReadFloat(DB_COLUMN_NAME_SIZE_OUNCES);
            AltName = r.ReadString(DB_COLUMN_NAME_DISPLAY_NAME);
        }
    }
}
