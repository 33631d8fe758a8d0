/*
 * Maps one drink to a row of the tbl_Drink table, using the columns prefixed "dri_". The
 * constructor marks every ID as unset with -1 and the timestamp with DateTime.MinValue.
 * QuerySelectValues leaves those unset fields out, while QueryUpdateValues writes every non-key
 * column as it stands. LoadFromResult fills the object from a DatabaseQueryResult and is the only
 * place that sets ID to a stored key and ExistsInDataBase to true. The database members are
 * explicit interface implementations, so callers reach them through IDatabaseRecord or
 * IWritableDatabaseRecord.
 */
using BarBack.Common.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BarBack.Core.Model.UserDefModel
{
    [DebuggerDisplay("{Name} ({ID})")]
    public class UserDefDrink : IUserDefModel, IWritableDatabaseRecord
    {
        public DateTime Timestamp { get; set; }

        public int DrinkTypeID { get; set; }
        public int DrinkPackID { get; set; }
        public int DrinkTempID { get; set; }
        public int DrinkColorID { get; set; }

        public bool ExistsInDataBase { get; private set; }

        /// <summary>
        /// The -1 IDs and MinValue timestamp are exactly the values QuerySelectValues tests for, so
        /// a freshly constructed drink, whose Name and AltName are also null, contributes an empty
        /// select dictionary.
        /// </summary>
        public UserDefDrink()
        {
            ID = -1;
            DrinkColorID = -1;
            DrinkTempID = -1;
            DrinkTypeID = -1;
            DrinkPackID = -1;
            Timestamp = DateTime.MinValue;

            ExistsInDataBase = false;
        }

        #region IModel

        /// <summary>
        /// The private setter means only the constructor (-1) and LoadFromResult assign this.
        /// </summary>
        public int ID { get; private set; }
        public string Name { get; set; }
        public string AltName { get; set; }
        /// <summary>
        /// For example, ID 42 gives "DRINK_42", and an unloaded drink gives "DRINK_-1".
        /// </summary>
        public string Tag => TAG_PREFIX + ID;

        #endregion

        #region IDatabaseRecord

        /// <summary>
        /// These members can be reached only through an IDatabaseRecord reference, not on a
        /// UserDefDrink variable.
        /// </summary>
        Infrastructure.Enum.DatabaseSource IDatabaseRecord.DatabaseSource => Infrastructure.Enum.DatabaseSource.BarBackBuiltIn;

        string IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;

        string IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;

        string IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        List<string> IDatabaseRecord.QuerySelectColumns => new List<string>()
        {
            DB_COLUMN_NAME_PKEY,
            DB_COLUMN_NAME_TIMESTAMP,
            DB_COLUMN_NAME_COLOR_ID_FKEY,
            DB_COLUMN_NAME_NAME,
            DB_COLUMN_NAME_TEMP_ID_FKEY,
            DB_COLUMN_NAME_TYPE_ID_FKEY,
            DB_COLUMN_NAME_PACK_ID_FKEY,
            DB_COLUMN_NAME_ALT_NAMES
        };

        /// <summary>
        /// Builds a new dictionary on each read, holding only the fields that differ from their
        /// unset value. Name is kept even when empty, but AltName only when non-empty: Name "" with
        /// AltName "" yields just {dri_name: ""}.
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> querySelectValues = new Dictionary<string, object>();
                if (ID >= 0)
                    querySelectValues.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Name != null)
                    querySelectValues.Add(DB_COLUMN_NAME_NAME, Name);
                if (!string.IsNullOrEmpty(AltName))
                    querySelectValues.Add(DB_COLUMN_NAME_ALT_NAMES, AltName);
                if (DrinkColorID >= 0)
                    querySelectValues.Add(DB_COLUMN_NAME_COLOR_ID_FKEY, DrinkColorID);
                if (DrinkTempID >= 0)
                    querySelectValues.Add(DB_COLUMN_NAME_TEMP_ID_FKEY, DrinkTempID);
                if (DrinkTypeID >= 0)
                    querySelectValues.Add(DB_COLUMN_NAME_TYPE_ID_FKEY, DrinkTypeID);
                if (DrinkPackID >= 0)
                    querySelectValues.Add(DB_COLUMN_NAME_PACK_ID_FKEY, DrinkPackID);
                if (Timestamp != DateTime.MinValue)
                    querySelectValues.Add(DB_COLUMN_NAME_TIMESTAMP, Timestamp);
                return querySelectValues;
            }
        }

        /// <summary>
        /// A null result leaves the object untouched and ExistsInDataBase false. Otherwise every
        /// selected column is read back before the record is flagged as stored.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null)
                return;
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

        /// <summary>
        /// Static initializers run top to bottom, so DB_COLUMN_NAME_PREFIX must stay above the
        /// names built from it. If it moved below them, they would be joined with null and lose the
        /// "dri_" prefix.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_Drink";
        private static string DB_COLUMN_NAME_PREFIX = "dri_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_NAME = DB_COLUMN_NAME_PREFIX + "name";
        private static string DB_COLUMN_NAME_ALT_NAMES = DB_COLUMN_NAME_PREFIX + "alt_names";
        private static string DB_COLUMN_NAME_TIMESTAMP = DB_COLUMN_NAME_PREFIX + "timestamp";
        private static string DB_COLUMN_NAME_TYPE_ID_FKEY = DB_COLUMN_NAME_PREFIX + "type_id_fkey";
        private static string DB_COLUMN_NAME_PACK_ID_FKEY = DB_COLUMN_NAME_PREFIX + "pack_id_fkey";
        private static string DB_COLUMN_NAME_TEMP_ID_FKEY = DB_COLUMN_NAME_PREFIX + "temp_id_fkey";
        private static string DB_COLUMN_NAME_COLOR_ID_FKEY = DB_COLUMN_NAME_PREFIX + "color_id_fkey";

        #endregion

        #region IWriteableDatabaseRecord

        bool IWritableDatabaseRecord.ExistsInDataBase => ExistsInDataBase;
        /// <summary>
        /// The primary key is not among the update columns, so an update never rewrites ID.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns => new List<string>()
        {
            DB_COLUMN_NAME_NAME,
            DB_COLUMN_NAME_ALT_NAMES,
            DB_COLUMN_NAME_TIMESTAMP,
            DB_COLUMN_NAME_TEMP_ID_FKEY,
            DB_COLUMN_NAME_TYPE_ID_FKEY,
            DB_COLUMN_NAME_PACK_ID_FKEY,
            DB_COLUMN_NAME_COLOR_ID_FKEY
        };
        /// <summary>
        /// Unlike QuerySelectValues, this writes each column without checks, so fields that were
        /// never set go out as -1, MinValue or null.
        /// </summary>
        Dictionary<string, object> IWritableDatabaseRecord.QueryUpdateValues => new Dictionary<string, object>()
        {
            { DB_COLUMN_NAME_NAME, Name },
            { DB_COLUMN_NAME_ALT_NAMES, AltName },
            { DB_COLUMN_NAME_TIMESTAMP, Timestamp },
            { DB_COLUMN_NAME_TEMP_ID_FKEY, DrinkTempID },
            { DB_COLUMN_NAME_TYPE_ID_FKEY, DrinkTypeID },
            { DB_COLUMN_NAME_PACK_ID_FKEY, DrinkPackID },
            { DB_COLUMN_NAME_COLOR_ID_FKEY, DrinkColorID },
        };
        #endregion

        public static string TAG_PREFIX = "DRINK" + "_";
    }
}
