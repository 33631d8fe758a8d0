/*
 * Represents one row that links an original glass to an alternative glass with a priority, read
 * from the main database. The constructor marks every field unset with -1. LoadFromResult fills
 * all four fields from a query row, and QuerySelectValues turns whichever fields are set into a
 * filter. The glass objects are never stored: SourceBarBackModel and TargetBarBackModel look their
 * IDs up in the shared glass flyweight on every access, and the name-like properties pass through
 * to the source glass.
 */
using System.Collections.Generic;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Storage.Database;
using BarBack.Common.Interface;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Model.BarBackRelation
{
    /// <summary>
    /// Evaluating this display runs the flyweight lookups behind SourceBarBackModel and
    /// TargetBarBackModel, so the names shown depend on the IDs loaded.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("S:{SourceBarBackModel.Name}, T:{TargetBarBackModel.Name}, P:{Priority}")]
    public class BarBackGlassAltRelation : IBarBackRelation<BarBackGlass>, IDatabaseRecordRelation
    {
        // ---------------------------------------------------------------------
        // Constants
        private static string DB_TABLE_NAME = "tbl_GlassAlternative";

        /// <summary>
        /// Static initializers run in textual order, so the prefix must stay above the column names
        /// built from it. If it were moved below them, they would be built while it is still null
        /// and would lose the prefix.
        /// </summary>
        private static string DB_COLUMN_NAME_PREFIX = "gla_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_GLASS = DB_COLUMN_NAME_PREFIX + "glass_id_fkey";
        private static string DB_COLUMN_NAME_GLASS_ALTERNATIVE = DB_COLUMN_NAME_PREFIX + "glass_alt_id_fkey";
        private static string DB_COLUMN_NAME_PRIORITY = DB_COLUMN_NAME_PREFIX + "priority";

        private static string TAG_PREFIX = "GLASS_ALT_";

        #region Accessor
        /// <summary>
        /// Priority is -1 until a row is loaded, and it is also returned as Order, so ordering
        /// relations by Order orders the alternatives by this column.
        /// </summary>
        public int Priority { get; private set; }
        #endregion
        // ---------------------------------------------------------------------
        // Members

        // ---------------------------------------------------------------------
        // Instance Constructors
        public BarBackGlassAltRelation()
        {
            // -1 marks a value as unset. QuerySelectValues drops any field below zero, so a fresh
            // instance contributes no filter values.
            this.ID = -1;
            this.SourceBarBackModelID = -1;
            this.TargetBarBackModelID = -1;
            this.Priority = -1;
        }
        // ---------------------------------------------------------------------
        // BarBackModelIdAndName

        public int ID { get; set; }

        /// <summary>
        /// Name and Tag come from the source glass, so the relation is identified by the original
        /// glass, not by the alternative.
        /// </summary>
        public string Name => this.SourceBarBackModel.Name;
        public string Tag => this.SourceBarBackModel.Tag;

        public string AltName => this.SourceBarBackModel.AltName;
        public string[] AltNames => this.SourceBarBackModel.AltNames;

        // ---------------------------------------------------------------------
        // DatabaseRecord related properties
        #region IDatabaseRecordRelation
        public int SourceBarBackModelID { get; private set; }
        public int TargetBarBackModelID { get; private set; }

        /// <summary>
        /// Each read asks the shared flyweight for the glass with this ID. Nothing is cached on the
        /// relation, so the result follows whatever the flyweight holds at that moment.
        /// </summary>
        public BarBackGlass SourceBarBackModel => FlyweightManager.GetBarBackFlyweight<BarBackGlass>().GetByID(this.SourceBarBackModelID);
        public BarBackGlass TargetBarBackModel => FlyweightManager.GetBarBackFlyweight<BarBackGlass>().GetByID(this.TargetBarBackModelID);
        #endregion

        public int Order => this.Priority;

        #region IDatabaseRecord
        DatabaseSource IDatabaseRecord.DatabaseSource => DatabaseSource.Main;
        /// <summary>
        /// The column name of [tbl_GlassAlternative] which specifies the source (Original) glass.
        /// </summary>
        public string DatabaseTableSourceColumnName => BarBackGlassAltRelation.DB_COLUMN_NAME_GLASS;
        /// <summary>
        /// The column name of [tbl_GlassAlternative] which specifies the target (Alternative) glass.
        /// </summary>
        public string DatabaseTableTargetColumnName => BarBackGlassAltRelation.DB_COLUMN_NAME_GLASS_ALTERNATIVE;
        string IDatabaseRecord.DatabaseTableName => BarBackGlassAltRelation.DB_TABLE_NAME;
        string IDatabaseRecord.DatabaseTablePKeyColumnName => BarBackGlassAltRelation.DB_COLUMN_NAME_PKEY;
        string IDatabaseRecord.DatabaseTableColumnPrefix => BarBackGlassAltRelation.DB_COLUMN_NAME_PREFIX;

        // SELECT [column name] FROM [table name] WHERE [column name] = [value]
        List<string> IDatabaseRecord.QuerySelectColumns => new List<string>
        {
            BarBackGlassAltRelation.DB_COLUMN_NAME_PKEY,
            BarBackGlassAltRelation.DB_COLUMN_NAME_GLASS,
            BarBackGlassAltRelation.DB_COLUMN_NAME_GLASS_ALTERNATIVE,
            BarBackGlassAltRelation.DB_COLUMN_NAME_PRIORITY,
        };
        /// <summary>
        /// Only fields at zero or above become filter entries. For example, after loading a row
        /// with ID 3, source 5, target 8 and priority 0, all four columns are included; priority 0
        /// is included too because the test is &gt;= 0. On a fresh instance the dictionary is
        /// empty.
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> ret = new Dictionary<string, object>();
                if (this.ID >= 0) { ret.Add(BarBackGlassAltRelation.DB_COLUMN_NAME_PKEY, this.ID); }
                if (this.SourceBarBackModelID >= 0) { ret.Add(BarBackGlassAltRelation.DB_COLUMN_NAME_GLASS, this.SourceBarBackModelID); }
                if (this.TargetBarBackModelID >= 0) { ret.Add(BarBackGlassAltRelation.DB_COLUMN_NAME_GLASS_ALTERNATIVE, this.TargetBarBackModelID); }
                if (this.Priority >= 0) { ret.Add(BarBackGlassAltRelation.DB_COLUMN_NAME_PRIORITY, this.Priority); }
                return ret;
            }
        }
        /// <summary>
        /// A null result leaves every field as it was, which for a new instance is the -1 sentinel.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r == null) { return; }
            this.ID = r.ReadInt(BarBackGlassAltRelation.DB_COLUMN_NAME_PKEY);
            this.SourceBarBackModelID = r.ReadInt(BarBackGlassAltRelation.DB_COLUMN_NAME_GLASS);
            this.TargetBarBackModelID = r.ReadInt(BarBackGlassAltRelation.DB_COLUMN_NAME_GLASS_ALTERNATIVE);
            this.Priority = r.ReadInt(BarBackGlassAltRelation.DB_COLUMN_NAME_PRIORITY);
        }
        #endregion
    }
}
