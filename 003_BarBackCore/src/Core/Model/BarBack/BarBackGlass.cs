/*
 * Maps one row of the glass table to an object and back, and supplies a key for drink builder
 * images. The IDatabaseRecord members give the query layer the table, the columns and the values
 * that are set, and LoadFromResult fills all six properties from a result row. The image key joins
 * the column prefix with ID, so it only names a real row after loading. AltName is stored in its
 * own alt_name column rather than derived from Name.
 */
using BarBack.Common.Enum;
using BarBack.Core.Image.DrinkBuilder;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System.Collections.Generic;

namespace BarBack.Core.Model.BarBackModel
{
    [System.Diagnostics.DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackGlass : IBarBackModel, IDatabaseRecordWithTag, IDrinkBuilderImageKeySource
    {
        #region CONSTANTS

        private static string DB_TABLE_NAME = "tbl_Glass";
        private static string DB_COLUMN_NAME_PREFIX = "gls_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_NAME = DB_COLUMN_NAME_PREFIX + "name";
        /// <summary>
        /// The AltName property is read from and written to the alt_name column.
        /// </summary>
        private static string DB_COLUMN_NAME_DISPLAY_NAME = DB_COLUMN_NAME_PREFIX + "alt_name";
        private static string DB_COLUMN_NAME_SIZE_OUNCES = DB_COLUMN_NAME_PREFIX + "size_ounces";
        private static string DB_COLUMN_NAME_IS_EQUIPMENT= DB_COLUMN_NAME_PREFIX + "is_equipment";

        /// <summary>
        /// Static fields are initialized in textual order, so the prefix must precede the tags; for
        /// example, TAG_ROCKS becomes GLASS_ROCKS.
        /// </summary>
        public static string TAG_PREFIX = "GLASS_";
        public static string TAG_BLENDER = TAG_PREFIX + "BLENDER";
        public static string TAG_COLLINS = TAG_PREFIX + "COLLINS";
        public static string TAG_HIGHBALL = TAG_PREFIX + "HIGHBALL";
        public static string TAG_PAN = TAG_PREFIX + "PAN";
        public static string TAG_MARGARITA = TAG_PREFIX + "MARGARITA";
        public static string TAG_MIXING_TIN = TAG_PREFIX + "MIXING_TIN";
        public static string TAG_MIXING_GLASS = TAG_PREFIX + "MIXING_GLASS";
        public static string TAG_ROCKS = TAG_PREFIX + "ROCKS";
        public static string TAG_SHOOTERS = TAG_PREFIX + "SHOOTERS";
        public static string TAG_SHOT = TAG_PREFIX + "SHOT";

        #endregion

        #region PROPERTIES

        /// <summary>
        /// This is the glass size as a float. It is -1 until loaded, and QuerySelectValues omits
        /// negative sizes.
        /// </summary>
        public float SizeOunces { get; private set; }
        public bool IsEquipment { get; private set; }

        #endregion

        #region CONSTRUCTORS

        public BarBackGlass()
        {
            ID = -1;
            // A -1 marks ID and SizeOunces as unset. IsEquipment is set to false, the same as the
            // bool default.
            SizeOunces = -1f;
            IsEquipment = false;
        }

        #endregion

        #region INTERFACE IBarBackModel

        public int ID { get; private set; }
        public string Name { get; private set; }
        public string Tag { get; private set; }

        public string AltName { get; private set; }
        /// <summary>
        /// AltNames holds only AltName, not Name, so a glass with no alt_name gives a one-element
        /// array holding null.
        /// </summary>
        public string[] AltNames => new string[] { AltName };

        #endregion

        #region INTERFACE IDrinkBuilderImageKeySource

        /// <summary>
        /// The key is the column prefix followed by ID, e.g. gls_12 for ID 12, or gls_-1 for an
        /// object that was never loaded.
        /// </summary>
        string  IDrinkBuilderImageKeySource.DrinkBuilderImageKey => string.Format("{0}{1}", DB_COLUMN_NAME_PREFIX, ID);

        #endregion

        #region INTERFACE IDatabaseRecord

        /// <summary>
        /// These are explicit interface implementations, reached only through an IDatabaseRecord or
        /// IDatabaseRecordWithTag reference.
        /// </summary>
        DatabaseSource     IDatabaseRecord.DatabaseSource => DatabaseSource.BarBack;
        string             IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;
        string             IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;
        string            IDatabaseRecordWithTag.DatabaseTableTagColumnName => DB_COLUMN_NAME_TAG;
        string             IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        /// <summary>
        /// The order differs from QuerySelectValues, but these are the same six columns
        /// LoadFromResult reads.
        /// </summary>
        List<string>       IDatabaseRecord.QuerySelectColumns => new List<string>(){
                                                                               DB_COLUMN_NAME_PKEY,
                                                                               DB_COLUMN_NAME_TAG,
                                                                               DB_COLUMN_NAME_NAME,
                                                                               DB_COLUMN_NAME_SIZE_OUNCES,
                                                                               DB_COLUMN_NAME_DISPLAY_NAME,
                                                                               DB_COLUMN_NAME_IS_EQUIPMENT
        };

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> retVal = new Dictionary<string, object>();

                // The key and the size are sent when 0 or more, and the strings when not null.
                // IsEquipment is always sent, so a fresh glass yields only is_equipment false.
                if (ID >= 0) retVal.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Tag != null) retVal.Add(DB_COLUMN_NAME_TAG, Tag);
                if (Name != null) retVal.Add(DB_COLUMN_NAME_NAME, Name);
                if (SizeOunces >= 0) retVal.Add(DB_COLUMN_NAME_SIZE_OUNCES, SizeOunces);
                if (AltName != null) retVal.Add(DB_COLUMN_NAME_DISPLAY_NAME, AltName);
                retVal.Add(DB_COLUMN_NAME_IS_EQUIPMENT, IsEquipment);

                return retVal;
            }
        }


        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves the defaults or the previously loaded values in place.
            if (r == null) return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            // The size is read as a float, matching the type of SizeOunces.
            SizeOunces = r.ReadFloat(DB_COLUMN_NAME_SIZE_OUNCES);
            AltName = r.ReadString(DB_COLUMN_NAME_DISPLAY_NAME);
            IsEquipment = r.ReadBool(DB_COLUMN_NAME_IS_EQUIPMENT);
        }

        #endregion
    }
}
