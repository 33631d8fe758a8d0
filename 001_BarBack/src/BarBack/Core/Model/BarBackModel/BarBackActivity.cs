/*
 * Holds one activity row from the tbl_Activity table in the main database: a tag, descriptive
 * text, glass wording, and flags for shaking and for moving liquid or ice. The IDatabaseRecord
 * members supply the table, columns and filter values for a select, and LoadFromResult fills the
 * object from a returned row. The property setters are private, so apart from the constructor's ID
 * of -1, LoadFromResult is the only place in this class that assigns them. The tag constants give
 * fixed names for activity rows, and TagsTransfer groups the seven pour and strain tags. Name,
 * AltName and AltNames all reuse Text.
 */
namespace BarBack.Core.Model.BarBackModel
{
    using BarBack.Common.Interface;
    using BarBack.Core.Flyweight;
    using BarBack.Core.Flyweight.Interface;
    using BarBack.Core.Model.Interface;
    using BarBack.Storage.Database;
    using BarBack.Storage.Database.Query;
    using BarBack.Storage.Database.Record;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// The explicit IDatabaseRecordWithTag member below compiles only because that interface comes
    /// in through IBarBackModel, since IBarBackModel is the only interface listed on the class.
    /// </summary>
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackActivity : IBarBackModel
    {

        #region ---------- Properties: BarBackActivity -------------------------

        /// <summary>
        /// Builds a fresh list on each read, so a caller that adds or removes items changes only
        /// its own copy. It holds the plain pour tag and the six swirl, stir and shake tags that
        /// end in strain or pour; the other activity tags are left out.
        /// </summary>
        public static List<string> TagsTransfer
        {
            get
            {
                return new List<string>()
                {
                    TAG_SWIRL_AND_STRAIN,
                    TAG_SWIRL_AND_POUR,
                    TAG_STIR_AND_STRAIN,
                    TAG_STIR_AND_POURH,
                    TAG_SHAKE_AND_STRAIN,
                    TAG_SHAKE_AND_POUR,
                    TAG_POUR,
                };
            }
        }

        public string Description { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// Read from the glass_preposition column; QuerySelectValues leaves it out when it is null
        /// or empty.
        /// </summary>
        public string GlassPreposition { get; private set; }

        /// <summary>
        /// The four flags below default to false. Unlike the strings, they are always put into
        /// QuerySelectValues, so even a fresh instance carries false for each of them.
        /// </summary>
        public bool DoesGlassFollowText { get; private set; }

        public bool IsShaken { get; private set; }

        public bool TransfersLiquid { get; private set; }

        public bool TransfersIce { get; private set; }

        #endregion ------------------------------------------

        /// <summary>
        /// Sets ID to -1 so QuerySelectValues omits the primary key until LoadFromResult reads a
        /// real one; the strings stay null and the flags stay false.
        /// </summary>
        public BarBackActivity()
        {
            ID = -1;
        }

        #region ---------- Interface: IWithID ------------------    

        public int ID { get; private set; }

        #endregion ------------------------------------------    

        #region ---------- Interface: IWithName ------------------    

        /// <summary>
        /// Name, AltName and AltNames all return Text, so an activity has exactly one name, and a
        /// null Text gives null names.
        /// </summary>
        public string Name
        {
            get
            {
                return Text;
            }
        }

        public string Tag { get; private set; }

        public string AltName
        {
            get
            {
                return Text;
            }
        }

        public string[] AltNames
        {
            get
            {
                // Builds a new one-element array on each call; when Text is null, the single
                // element is null rather than the array being empty.
                return new string[] { Text };
            }
        }
        #endregion ------------------------------------------


        #region ---------- Interface: IModel ------------------    

        /// <summary>
        /// Returns the shared flyweight that FlyweightManager keeps for BarBackActivity; this class
        /// only forwards the call.
        /// </summary>
        public IFlyweight GetFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackActivity>();
        }
        #endregion ------------------------------------------

        #region ---------- Interface: IDatabaseRecord ------------------

        DatabaseSource IDatabaseRecord.DatabaseSource
        {
            get
            {
                return DatabaseSource.Main;
            }
        }

        /// <summary>
        /// The column names below are built from DB_COLUMN_NAME_PREFIX during static
        /// initialization, which runs in textual order, so the prefix must stay above them. If it
        /// were moved below, they would be built from a null prefix and lose the act_ part, giving
        /// id_pkey instead of act_id_pkey.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_Activity";

        private static string DB_COLUMN_NAME_PREFIX = "act_";

        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";

        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";

        private static string DB_COLUMN_NAME_DESC = DB_COLUMN_NAME_PREFIX + "desc";

        private static string DB_COLUMN_NAME_TEXT = DB_COLUMN_NAME_PREFIX + "text";

        private static string DB_COLUMN_NAME_GLASS_PREPOSITION = DB_COLUMN_NAME_PREFIX + "glass_preposition";

        private static string DB_COLUMN_NAME_GLASS_FOLLOWS_TEXT = DB_COLUMN_NAME_PREFIX + "glass_follows_text";

        private static string DB_COLUMN_NAME_IS_SHAKEN = DB_COLUMN_NAME_PREFIX + "is_shaken";

        private static string DB_COLUMN_NAME_TRANSFERS_LIQUID = DB_COLUMN_NAME_PREFIX + "transfers_liquid";

        private static string DB_COLUMN_NAME_TRANSFERS_ICE = DB_COLUMN_NAME_PREFIX + "transfers_ice";

        /// <summary>
        /// Each tag is TAG_PREFIX plus a suffix, so TAG_ADD is ACTIVITY_ADD. The same textual-order
        /// rule means TAG_PREFIX must stay above every tag built from it.
        /// </summary>
        public static string TAG_PREFIX = "ACTIVITY_";

        public static string TAG_ADD = TAG_PREFIX + "ADD";

        public static string TAG_BLEND = TAG_PREFIX + "BLEND";

        public static string TAG_FILL = TAG_PREFIX + "FILL";

        public static string TAG_GARNISH = TAG_PREFIX + "GARNISH";

        public static string TAG_MUDDLE = TAG_PREFIX + "MUDDLE"; 

        public static string TAG_RIM = TAG_PREFIX + "RIM";

        public static string TAG_SPOON_FLOAT_LIGHT = TAG_PREFIX + "SPOON_FLOAT_LIGHT";

        public static string TAG_SPOON_FLOAT_HEAVY = TAG_PREFIX + "SPOON_FLOAT_HEAVY";

        public static string TAG_TOP = TAG_PREFIX + "TOP"; 

        public static string TAG_WASH = TAG_PREFIX + "WASH";

        public static string TAG_POUR = TAG_PREFIX + "POUR";

        public static string TAG_SWIRL_AND_STRAIN = TAG_PREFIX + "SWIRL_AND_STRAIN";

        public static string TAG_SWIRL_AND_POUR = TAG_PREFIX + "SWIRL_AND_POUR";

        public static string TAG_STIR_AND_STRAIN = TAG_PREFIX + "STIR_AND_STRAIN";

        public static string TAG_STIR_AND_POURH = TAG_PREFIX + "STIR_AND_POUR";

        public static string TAG_SHAKE_AND_STRAIN = TAG_PREFIX + "SHAKE_AND_STRAIN";

        public static string TAG_SHAKE_AND_POUR = TAG_PREFIX + "SHAKE_AND_POUR";
        
        /// <summary>
        /// Explicit implementations like this one are reachable only through the interface, not
        /// through a BarBackActivity variable.
        /// </summary>
        string IDatabaseRecord.DatabaseTableName
        {
            get
            {
                return DB_TABLE_NAME;
            }
        }

        string IDatabaseRecord.DatabaseTablePKeyColumnName
        {
            get
            {
                return DB_COLUMN_NAME_PKEY;
            }
        }

        string IDatabaseRecordWithTag.DatabaseTableTagColumnName
        {
            get
            {
                return DB_COLUMN_NAME_TAG;
            }
        }

        string IDatabaseRecord.DatabaseTableColumnPrefix
        {
            get
            {
                return DB_COLUMN_NAME_PREFIX;
            }
        }



        /// <summary>
        /// Lists the same nine columns that LoadFromResult reads, as a new list on each call; a
        /// column added to one should be added to the other.
        /// </summary>
        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                return new List<string>()
                {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_TAG,
                    DB_COLUMN_NAME_DESC,
                    DB_COLUMN_NAME_TEXT,
                    DB_COLUMN_NAME_GLASS_PREPOSITION,
                    DB_COLUMN_NAME_GLASS_FOLLOWS_TEXT,
                    DB_COLUMN_NAME_IS_SHAKEN,
                    DB_COLUMN_NAME_TRANSFERS_LIQUID,
                    DB_COLUMN_NAME_TRANSFERS_ICE,
                };
            }
        }

        /// <summary>
        /// Only set values become filters: ID is skipped while negative, and each string is skipped
        /// while null or empty. A fresh instance therefore yields just the four flags, while one
        /// loaded with ID 5, a tag and a text but a null description yields the key, tag, text and
        /// flags.
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                var values = new Dictionary<string, object>();
                // Populate the dictionary with object column values to use in the select query
                if (ID >= 0)
                {
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                }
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
                values.Add(DB_COLUMN_NAME_GLASS_FOLLOWS_TEXT, DoesGlassFollowText);
                values.Add(DB_COLUMN_NAME_IS_SHAKEN, IsShaken);
                values.Add(DB_COLUMN_NAME_TRANSFERS_LIQUID, TransfersLiquid);
                values.Add(DB_COLUMN_NAME_TRANSFERS_ICE, TransfersIce);
                return values;
            }
        }

        /// <summary>
        /// A null result returns at once, leaving the object in its constructor state with ID -1.
        /// Otherwise every property is overwritten from the row by column name; what the Read calls
        /// return for a missing or null column is up to DatabaseQueryResult.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            if (r is null)
            {
                return;
            }

            // Load the object based on what the r contains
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
        #endregion ------------------------------------------

    }

}
