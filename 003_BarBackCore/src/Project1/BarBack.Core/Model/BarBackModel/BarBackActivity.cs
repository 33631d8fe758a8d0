/*
 * Holds one activity row: the action an instruction performs on an ingredient, with its wording
 * and flags for shaking and for moving liquid or ice. Static fields supply the table, the column
 * names and the known tags. The explicit interface members tell the database layer where the row
 * lives and which columns to read. `LoadFromResult` fills every property from a query result.
 * `QuerySelectValues` turns the current state back into a column-to-value map. Properties have
 * private setters, so outside code can only change the values by loading a row.
 */
using BarBack.Core.Model.Interface;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Interface;
using BarBack.Infrastructure.Query;
using System.Collections.Generic;
using System.Diagnostics;

namespace BarBack.Core.Model.BarBackModel
{
    /// <summary>
    /// Content of a instruction containing what to do with an ingredient.
    /// </summary>
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackActivity : IBarBackModel
    {
        /// <summary>
        /// Static field initializers run in the order they are written, so `DB_COLUMN_NAME_PREFIX`
        /// must stay above the interpolated names that use it. For example, `DB_COLUMN_NAME_PKEY`
        /// becomes "act_" + "id_pkey" = "act_id_pkey". If the prefix moved below them, they would
        /// read it while it was still null and become just "id_pkey".
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_Activity";
        private static string DB_COLUMN_NAME_PREFIX = "act_";
        private static string DB_COLUMN_NAME_PKEY = $"{DB_COLUMN_NAME_PREFIX}id_pkey";
        private static string DB_COLUMN_NAME_TAG = $"{DB_COLUMN_NAME_PREFIX}tag";
        private static string DB_COLUMN_NAME_DESC = $"{DB_COLUMN_NAME_PREFIX}desc";
        private static string DB_COLUMN_NAME_TEXT = $"{DB_COLUMN_NAME_PREFIX}text";
        private static string DB_COLUMN_NAME_GLASS_PREPOSITION = $"{DB_COLUMN_NAME_PREFIX}glass_preposition";
        private static string DB_COLUMN_NAME_GLASS_FOLLOWS_TEXT = $"{DB_COLUMN_NAME_PREFIX}glass_follows_text";
        private static string DB_COLUMN_NAME_IS_SHAKEN = $"{DB_COLUMN_NAME_PREFIX}is_shaken";
        private static string DB_COLUMN_NAME_TRANSFERS_LIQUID = $"{DB_COLUMN_NAME_PREFIX}transfers_liquid";
        private static string DB_COLUMN_NAME_TRANSFERS_ICE = $"{DB_COLUMN_NAME_PREFIX}transfers_ice";

        /// <summary>
        /// Known tag values are built from the prefix, for example `TAG_POUR` is "ACTIVITY_POUR".
        /// They can be compared with the `Tag` loaded from the tag column.
        /// </summary>
        public static string TAG_PREFIX = "ACTIVITY_";
        public static string TAG_ADD = $"{TAG_PREFIX}ADD";
        public static string TAG_BLEND = $"{TAG_PREFIX}BLEND";
        public static string TAG_FILL = $"{TAG_PREFIX}FILL";
        public static string TAG_GARNISH = $"{TAG_PREFIX}GARNISH";
        public static string TAG_MUDDLE = $"{TAG_PREFIX}MUDDLE";
        public static string TAG_RIM = $"{TAG_PREFIX}RIM";
        public static string TAG_SPOON_FLOAT_LIGHT = $"{TAG_PREFIX}SPOON_FLOAT_LIGHT";
        public static string TAG_SPOON_FLOAT_HEAVY = $"{TAG_PREFIX}SPOON_FLOAT_HEAVY";
        public static string TAG_TOP = $"{TAG_PREFIX}TOP";
        public static string TAG_WASH = $"{TAG_PREFIX}WASH";
        public static string TAG_POUR = $"{TAG_PREFIX}POUR";
        public static string TAG_SWIRL_AND_STRAIN = $"{TAG_PREFIX}SWIRL_AND_STRAIN";
        public static string TAG_SWIRL_AND_POUR = $"{TAG_PREFIX}SWIRL_AND_POUR";
        public static string TAG_STIR_AND_STRAIN = $"{TAG_PREFIX}STIR_AND_STRAIN";
        public static string TAG_STIR_AND_POURH = $"{TAG_PREFIX}STIR_AND_POUR";
        public static string TAG_SHAKE_AND_STRAIN = $"{TAG_PREFIX}SHAKE_AND_STRAIN";
        public static string TAG_SHAKE_AND_POUR = $"{TAG_PREFIX}SHAKE_AND_POUR";
        /// <summary>
        /// Lists the seven tags whose activities move the drink out of the mixing vessel: the
        /// swirl, stir and shake variants plus `TAG_POUR`. The getter builds a new list on each
        /// access, so a caller that changes the returned list does not affect later callers.
        /// </summary>
        public static List<string> TagsTransfer => new List<string>()
        {
            TAG_SWIRL_AND_STRAIN,
            TAG_SWIRL_AND_POUR,
            TAG_STIR_AND_STRAIN,
            TAG_STIR_AND_POURH,
            TAG_SHAKE_AND_STRAIN,
            TAG_SHAKE_AND_POUR,
            TAG_POUR
        };

        /// <summary>
        /// Starts `ID` at -1 as a "not loaded" marker. `QuerySelectValues` leaves out the primary
        /// key while `ID` is below zero.
        /// </summary>
        public BarBackActivity()
        {
            ID = -1;
        }

        /// <summary>
        /// Gets description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets text.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets wording preposition surrounding Glass.
        /// </summary>
        public string GlassPreposition { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a wording preposition surounding Glass follows Text.
        /// </summary>
        public bool DoesGlassFollowText { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this Activity implies shaking.
        /// </summary>
        public bool IsShaken { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this Activity impies liquid transferring.
        /// </summary>
        public bool TransfersLiquid { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this Activity impies ice transferring.
        /// </summary>
        public bool TransfersIce { get; private set; }

        /// <summary>
        /// Gets database record ID.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// `Name`, `AltName` and the single-item `AltNames` array all come from `Text`, so an
        /// unloaded activity reports null names.
        /// </summary>
        public string Name => Text;

        /// <summary>
        /// Gets tag.
        /// </summary>
        public string Tag { get; private set; }

        public string AltName => Text;

        public string[] AltNames => new string[] { Text };

        /// <summary>
        /// These members are implemented explicitly, so they are reachable only through an
        /// `IDatabaseRecord` or `IDatabaseRecordWithTag` reference, not through a `BarBackActivity`
        /// variable.
        /// </summary>
        DatabaseSource IDatabaseRecord.DatabaseSource => DatabaseSource.Local;

        string IDatabaseRecord.DatabaseTableName => DB_TABLE_NAME;

        string IDatabaseRecord.DatabaseTablePKeyColumnName => DB_COLUMN_NAME_PKEY;

        string IDatabaseRecordWithTag.DatabaseTableTagColumnName => DB_COLUMN_NAME_TAG;

        string IDatabaseRecord.DatabaseTableColumnPrefix => DB_COLUMN_NAME_PREFIX;

        /// <summary>
        /// The columns requested when reading a row. Each name here must match one read in
        /// `LoadFromResult`.
        /// </summary>
        List<string> IDatabaseRecord.QuerySelectColumns => new List<string>()
        {
            DB_COLUMN_NAME_PKEY,
            DB_COLUMN_NAME_TAG,
            DB_COLUMN_NAME_DESC,
            DB_COLUMN_NAME_TEXT,
            DB_COLUMN_NAME_GLASS_PREPOSITION,
            DB_COLUMN_NAME_GLASS_FOLLOWS_TEXT,
            DB_COLUMN_NAME_IS_SHAKEN,
            DB_COLUMN_NAME_TRANSFERS_LIQUID,
            DB_COLUMN_NAME_TRANSFERS_ICE
        };

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> values = new Dictionary<string, object>();

                // An `ID` below zero means no primary key, so the key is left out of the map
                // rather than sent as -1.
                if (ID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                }

                // String values are added only when they are non-empty. A null or "" `Tag`,
                // description, text or preposition leaves that column out of the map entirely.
                if (!string.IsNullOrEmpty(Tag))
                {
                    values.Add(DB_COLUMN_NAME_TAG, Tag);
                }

                if (!string.IsNullOrEmpty(Description))
                {
                    values.Add(DB_COLUMN_NAME_DESC, Description);
                }

                if (!string.IsNullOrEmpty(Text))
                {
                    values.Add(DB_COLUMN_NAME_TEXT, Text);
                }

                if (!string.IsNullOrEmpty(GlassPreposition))
                {
                    values.Add(DB_COLUMN_NAME_GLASS_PREPOSITION, GlassPreposition);
                }

                // The four flags are added on every call, even on a fresh object. An unloaded
                // activity therefore still yields four entries, all false, alongside whatever
                // strings are set.
                values.Add(DB_COLUMN_NAME_GLASS_FOLLOWS_TEXT, DoesGlassFollowText);
                values.Add(DB_COLUMN_NAME_IS_SHAKEN, IsShaken);
                values.Add(DB_COLUMN_NAME_TRANSFERS_LIQUID, TransfersLiquid);
                values.Add(DB_COLUMN_NAME_TRANSFERS_ICE, TransfersIce);

                return values;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves the object unchanged, so a fresh instance keeps `ID` at -1 and
            // its other defaults.
            if (r == null) return;

            // Every field is overwritten from the result, so reloading an instance replaces all
            // earlier values rather than merging with them.
            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Description = r.ReadString(DB_COLUMN_NAME_DESC);
            Text = r.ReadString(DB_COLUMN_NAME_TEXT);
            GlassPreposition = r.ReadString(DB_COLUMN_NAME_GLASS_PREPOSITION);
            DoesGlassFollowText = r.ReadBool(DB_COLUMN_NAME_GLASS_FOLLOWS_TEXT);
            IsShaken = r.ReadBool(DB_COLUMN_NAME_IS_SHAKEN);
            TransfersLiquid = r.ReadBool(DB_COLUMN_NAME_TRANSFERS_LIQUID);
            TransfersIce = r.ReadBool(DB_COLUMN_NAME_TRANSFERS_ICE);
        }
    }
}
