/*
 * Maps a drink pack to a row of tbl_DrinkPack, using the "dpk_" columns: name, timestamp,
 * description and sub-description, keyed by an integer ID. Unset fields are left out when select
 * values are built, and all non-key columns are written on update. LoadFromResult is the only
 * method that assigns a stored ID and sets ExistsInDataBase to true. AltName simply mirrors Name.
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
    public class UserDefDrinkPack : IUserDefModel, IWritableDatabaseRecord
    {
        public DateTime Timestamp { get; set; }

        public string Description { get; set; }
        public string Subdescription { get; set; }

        public bool ExistsInDataBase { get; private set; }

        /// <summary>
        /// Only ID gets an explicit sentinel. Timestamp stays default(DateTime), which
        /// QuerySelectValues treats as unset, and the string fields stay null.
        /// </summary>
        public UserDefDrinkPack()
        {
            ID = -1;
            ExistsInDataBase = false;
        }

        #region IModel

        public int ID { get; private set; }
        public string Name { get; set; }
        /// <summary>
        /// This has no setter of its own, so it always equals the current Name.
        /// </summary>
        public string AltName => Name;
        public string Tag => TAG_PREFIX + ID;

        #endregion

        #region IWriteableDatabaseRecord

        bool IWritableDatabaseRecord.ExistsInDataBase => ExistsInDataBase;
        /// <summary>
        /// The key column is left out, so updates never change ID.
        /// </summary>
        List<string> IWritableDatabaseRecord.QueryUpdateColumns => new List<string>()
        {
            DB_COLUMN_NAME_NAME,
            DB_COLUMN_NAME_TIMESTAMP,
            DB_COLUMN_NAME_DESC,
            DB_COLUMN_NAME_SUB_DESC,
        };
        /// <summary>
        /// Every column is written regardless of value, so a null Description or Subdescription is
        /// sent as null.
        /// </summary>
        Dictionary<string, object> IWritableDatabaseRecord.QueryUpdateValues => new Dictionary<string, object>
        {
            { DB_COLUMN_NAME_NAME, Name },
            { DB_COLUMN_NAME_TIMESTAMP, Timestamp },
            { DB_COLUMN_NAME_DESC, Description },
            { DB_COLUMN_NAME_SUB_DESC, Subdescription },
        };
        #endregion

        #region IDatabaseRecord

        Infrastructure.Enum.DatabaseSource IDatabaseRecord.DatabaseSource => Infrastructure.Enum.DatabaseSource.BarBackBuiltIn;

        string IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;

        string IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;

        string IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        List<string> IDatabaseRecord.QuerySelectColumns => new List<string>()
        {
            DB_COLUMN_NAME_PKEY,
            DB_COLUMN_NAME_NAME,
            DB_COLUMN_NAME_TIMESTAMP,
            DB_COLUMN_NAME_DESC,
            DB_COLUMN_NAME_SUB_DESC,
        };

        /// <summary>
        /// Each read builds a new dictionary of set fields: a non-negative ID, non-null strings
        /// (empty strings count) and a non-default Timestamp. A new pack with only Name = "Can"
        /// yields {dpk_name: "Can"}.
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
                if (Description != null)
                    querySelectValues.Add(DB_COLUMN_NAME_DESC, Description);
                if (Subdescription != null)
                    querySelectValues.Add(DB_COLUMN_NAME_SUB_DESC, Subdescription);
                if (Timestamp != default(DateTime))
                    querySelectValues.Add(DB_COLUMN_NAME_TIMESTAMP, Timestamp);
                return querySelectValues;
            }
        }

        /// <summary>
        /// A null result returns early and leaves ExistsInDataBase false. Otherwise every selected
        /// column is loaded and the pack is flagged as stored.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null)
                return;
            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            Timestamp = r.ReadDateTime(DB_COLUMN_NAME_TIMESTAMP);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
            Subdescription = r.ReadString(DB_COLUMN_NAME_SUB_DESC);

            ExistsInDataBase = true;
        }

        /// <summary>
        /// Keep DB_COLUMN_NAME_PREFIX above the derived names, because static initializers run in
        /// textual order.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_DrinkPack";
        private static string DB_COLUMN_NAME_PREFIX = "dpk_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_NAME = DB_COLUMN_NAME_PREFIX + "name";
        private static string DB_COLUMN_NAME_TIMESTAMP = DB_COLUMN_NAME_PREFIX + "timestamp";
        private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "description";
        private static string DB_COLUMN_NAME_SUB_DESC = DB_COLUMN_NAME_PREFIX + "sub_description";

        #endregion

        /// <summary>
        /// For example, ID 7 gives "DRINKPACK_7".
        /// </summary>
        public static string TAG_PREFIX = "DRINKPACK" + "_";
    }
}
