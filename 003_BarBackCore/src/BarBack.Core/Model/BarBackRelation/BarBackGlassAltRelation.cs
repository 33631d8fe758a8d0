/*
 * Maps one row of the glass-alternative table, linking a source glass id to an alternative glass
 * id with a priority. The constructor marks the ids as unset with -1. LoadFromResult fills all
 * four values from a query row. QuerySelectValues turns whichever values are set into a
 * column-to-value map. The source and target column names are exposed separately so relation code
 * can tell which foreign key is which end, and rows come from the application database rather than
 * the user one.
 */
using System;
using System.Collections.Generic;

using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;

namespace BarBack.Core.Model.BarBackRelation
{
    /// <summary>
    /// A relation-model that defines an alternative-relation between two glasses
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("S:{SourceBarBackModel.Name}, T:{TargetBarBackModel.Name}, P:{Priority}")]
    public class BarBackGlassAltRelation
        : IBarBackRelation<BarBackModel.BarBackGlass>
    {
        #region DB_STRUCTURE

        private static string DB_TABLE_NAME = "tbl_GlassAlternative";

        // Column name prefix
        private static string DB_COLUMN_NAME_PREFIX = "gla_";

        // Column names
        private static string DB_COLUMN_NAME_PKEY =                 $"{DB_COLUMN_NAME_PREFIX}id_pkey";
        /// <summary>
        /// Foreign key of the glass that has the alternative; DatabaseTableSourceColumnName reports
        /// it as the source column.
        /// </summary>
        private static string DB_COLUMN_NAME_GLASS =                $"{DB_COLUMN_NAME_PREFIX}glass_id_fkey";
        /// <summary>
        /// Foreign key of the alternative glass; DatabaseTableTargetColumnName reports it as the
        /// target column.
        /// </summary>
        private static string DB_COLUMN_NAME_GLASS_ALTERNATIVE =    $"{DB_COLUMN_NAME_PREFIX}glass_alt_id_fkey";
        private static string DB_COLUMN_NAME_PRIORITY =             $"{DB_COLUMN_NAME_PREFIX}priority";

        private static string TAG_PREFIX = "GLASS_ALT_";

        #endregion


        #region constructors

        public BarBackGlassAltRelation() : base()
        {
            // -1 marks each id as unset so QuerySelectValues leaves it out; Priority is not reset
            // here and starts at 0.
            ID = -1;
            SourceBarBackModelID = -1;
            TargetBarBackModelID = -1;
        }

        #endregion constructors

        #region Properties

        public int ID { get; set; }

        /// <summary>
        /// Name, Tag, AltName and AltNames all render only the source glass id, e.g. "12" for
        /// source 12, so relations sharing a source share these strings.
        /// </summary>
        public string Name => $"{SourceBarBackModelID}";
        public string Tag => $"{SourceBarBackModelID}";
        public string AltName => $"{SourceBarBackModelID}";
        public string[] AltNames => new string[]{ $"{SourceBarBackModelID}" };

        /// <summary>
        /// Priority, source and target have private setters, so outside the constructor only
        /// LoadFromResult changes them.
        /// </summary>
        public int Priority { get; private set; }
        public int SourceBarBackModelID { get; private set; }
        public int TargetBarBackModelID { get; private set; }
        /// <summary>
        /// Order reuses Priority, so sorting by Order sorts alternatives by their priority value.
        /// </summary>
        public int Order => this.Priority;

        #endregion Properties

        #region IDatabaseRecordRelation interface members

        Infrastructure.Enum.DatabaseSource IDatabaseRecord.DatabaseSource => Infrastructure.Enum.DatabaseSource.Application;

        public string DatabaseTableSourceColumnName => DB_COLUMN_NAME_GLASS;
        public string DatabaseTableTargetColumnName => DB_COLUMN_NAME_GLASS_ALTERNATIVE;

        // IDatabaseRecord
        string    IDatabaseRecord.DatabaseTableName            => DB_TABLE_NAME;
        string    IDatabaseRecord.DatabaseTablePKeyColumnName  => DB_COLUMN_NAME_PKEY;
        string    IDatabaseRecord.DatabaseTableColumnPrefix    => DB_COLUMN_NAME_PREFIX;


        List<string> IDatabaseRecord.QuerySelectColumns  =>
            new List<string>{
                DB_COLUMN_NAME_PKEY,
                DB_COLUMN_NAME_GLASS,
                DB_COLUMN_NAME_GLASS_ALTERNATIVE,
                DB_COLUMN_NAME_PRIORITY
            };

        Dictionary<string, object>   IDatabaseRecord.QuerySelectValues
        {
            get
            {
                var values = new Dictionary<string, object>();
                // Only non-negative values become entries. On a fresh instance the three ids are
                // -1 and skipped while Priority is 0 and kept, giving a map that holds just the
                // priority column.
                if ( ID >= 0 )
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                if ( SourceBarBackModelID >= 0 )
                    values.Add(DB_COLUMN_NAME_GLASS, SourceBarBackModelID);
                if ( TargetBarBackModelID >= 0 )
                    values.Add(DB_COLUMN_NAME_GLASS_ALTERNATIVE, TargetBarBackModelID);
                if ( Priority >= 0 )
                    values.Add(DB_COLUMN_NAME_PRIORITY, Priority);
                return values;
            }
        }


        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null row returns early and leaves the current values untouched.
            if ( r == null )
                return;

            ID                   = r.ReadInt(DB_COLUMN_NAME_PKEY);
            SourceBarBackModelID = r.ReadInt(DB_COLUMN_NAME_GLASS);
            TargetBarBackModelID = r.ReadInt(DB_COLUMN_NAME_GLASS_ALTERNATIVE);
            Priority             = r.ReadInt(DB_COLUMN_NAME_PRIORITY);
        }

        #endregion IDatabaseRecordRelation interface members
    }
}
