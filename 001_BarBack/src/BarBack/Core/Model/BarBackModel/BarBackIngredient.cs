/*
 * Maps one row of the tbl_Ingredient table in the main database to an object. The storage layer
 * learns the table, key, tag column and column list from the explicit IDatabaseRecord members,
 * then calls LoadFromResult to copy a query result into the private-set fields. Data flows back
 * out through QuerySelectValues, which emits only the fields that hold a value, so a bare instance
 * built with a type ID yields little more than that column. The nullable flavour scores are
 * exposed one by one, bundled into a ScoreSet and tested by IsScoreable. Every column name and the
 * drink-builder image key derive from one shared prefix, and the public tag constants give fixed
 * tag strings for individual ingredients.
 */
using System.Collections.Generic;

using BarBack.Common.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Score;
using BarBack.Utility;
using BarBack.Storage.Database;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;
using BarBack.Laboratory.Image.DrinkBuilder;

namespace BarBack.Core.Model.BarBackModel
{
    /// <summary>
    /// The debugger shows the tag followed by the key, for example "INGREDIENT_GIN (12)", or "(-1)"
    /// for an instance not yet loaded.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackIngredient
        : IBarBackModel
        , IDatabaseRecordWithTag, IDrinkBuilderImageKeySource
    {
        ////////////////////////////////////////////////////////////////////////

        private string m_AltName;
        /// <summary>
        /// Raw proof as read from the database, with null kept for a missing value. Proof hides
        /// that null behind 0, so IsScoreable and QuerySelectValues read this field directly to
        /// tell "no proof" apart from "proof of 0".
        /// </summary>
        private int? m_Proof;

        ////////////////////////////////////////////////////////////////////////

        public int IngredientTypeID { get; private set; }
        /// <summary>
        /// Filled only by LoadFromResult through ReadStringArray, so it stays null on an instance
        /// that was only constructed. QuerySelectValues checks for null before touching it.
        /// </summary>
        public string[] Brands { get; private set; }
        /// <summary>
        /// Single string form of Brands, used as the value of the brands column in
        /// QuerySelectValues. It goes through Brands.Length, so it needs Brands to be non-null.
        /// </summary>
        public string BrandsFlattened
        {
            get
            {
                // An empty array returns an empty string here without calling the join helper.
                if (Brands.Length == 0) { return string.Empty; }
                // Passes the ", " separator and the per-item format "{0}" to
                // ArrayListUtility.JoinArray, so each brand is formatted with "{0}" and the
                // results are separated by ", ".
                return ArrayListUtility.JoinArray(", ", Brands, "{0}");
            }
        }

        /// <summary>
        /// Never returns null despite the int? type: a missing proof reads as 0. Code that must
        /// know whether proof was actually stored has to use IsScoreable or the backing field
        /// instead.
        /// </summary>
        public int? Proof { get { return (m_Proof ?? 0); } }

        /// <summary>
        /// Each score is read with ReadNullableInt, so a column with no value stays null rather
        /// than becoming 0. QuerySelectValues skips null scores, and ScoreSet receives the nulls as
        /// they are.
        /// </summary>
        public int? ScoreSweet { get; private set; }
        public int? ScoreBitter { get; private set; }
        public int? ScoreTart { get; private set; }
        public int? ScoreFruit { get; private set; }
        public int? ScoreCitrus { get; private set; }
        public int? ScoreHerbal { get; private set; }
        public int? ScoreSavor { get; private set; }
        public int? ScoreSmoke { get; private set; }
        public int? ScoreNut { get; private set; }
        public int? ScoreSmooth { get; private set; }
        public int? ScoreComplex { get; private set; }
        public int? ScoreCream { get; private set; }
        public int? ScoreHeat { get; private set; }
        public int? ScoreCool { get; private set; }

        /// <summary>
        /// Builds a new ScoreSet on every get, so later changes to the score properties are not
        /// reflected in a ScoreSet that was fetched earlier.
        /// </summary>
        public ScoreSet ScoreSet
        {
            get
            {
                // Arguments alternate tag, value in a fixed order of fourteen pairs. Some property
                // and tag names differ: ScoreSavor pairs with TAG_SAVORY, ScoreSmoke with
                // TAG_SMOKEY and ScoreNut with TAG_NUTTY.
                return new ScoreSet(
                    ScoreSet.TAG_SWEET, ScoreSweet,
                    ScoreSet.TAG_BITTER, ScoreBitter,
                    ScoreSet.TAG_TART, ScoreTart,
                    ScoreSet.TAG_FRUIT, ScoreFruit,
                    ScoreSet.TAG_CITRUS, ScoreCitrus,
                    ScoreSet.TAG_HERBAL, ScoreHerbal,
                    ScoreSet.TAG_SAVORY, ScoreSavor,
                    ScoreSet.TAG_SMOKEY, ScoreSmoke,
                    ScoreSet.TAG_NUTTY, ScoreNut,
                    ScoreSet.TAG_SMOOTH, ScoreSmooth,
                    ScoreSet.TAG_COMPLEX, ScoreComplex,
                    ScoreSet.TAG_CREAM, ScoreCream,
                    ScoreSet.TAG_HEAT, ScoreHeat,
                    ScoreSet.TAG_COOL, ScoreCool
                );
            }
        }

        /// <summary>
        /// True when the raw proof or at least one of the scores tested below holds a value. A row
        /// whose proof and tested scores are all null gives false, even though Proof still reports
        /// 0 for it.
        /// </summary>
        public bool IsScoreable
        {
            get
            {
                // Tests m_Proof rather than Proof, because Proof turns null into 0 and would make
                // this expression always true.
                return (
                    (m_Proof != null)
                    || (ScoreSweet != null)
                    || (ScoreBitter != null)
                    || (ScoreTart != null)
                    || (ScoreFruit != null)
                    || (ScoreCitrus != null)
                    || (ScoreSavor != null)
                    || (ScoreSmoke != null)
                    || (ScoreNut != null)
                    || (ScoreSmooth != null)
                    || (ScoreComplex != null)
                    || (ScoreCream != null)
                    || (ScoreHeat != null)
                    || (ScoreCool != null)
                );
            }
        }

        /// <summary>
        /// Both flags are plain bools. LoadFromResult reads them with ReadBool, and
        /// QuerySelectValues always emits them, even on an instance that was never loaded.
        /// </summary>
        public bool IsVisibleInManager { get; private set; }
        public bool IsBubbly { get; private set; }

        ////////////////////////////////////////////////////////////////////////

        public BarBackIngredient()
            { ID = -1; IngredientTypeID = -1; }

        /// <summary>
        /// Chains to the parameterless constructor first, which sets ID and IngredientTypeID to -1;
        /// the type ID is then overwritten. ID stays -1, the value QuerySelectValues treats as "no
        /// key", and the scores, names and Brands stay null.
        /// </summary>
        public BarBackIngredient(int typeID, bool isManagerVisible)
            : this() { IngredientTypeID = typeID; IsVisibleInManager = isManagerVisible; }

        ////////////////////////////////////////////////////////////////////////

        public int ID { get; private set; }
        /// <summary>
        /// Name and Tag have private setters, and within this class only LoadFromResult assigns
        /// them, so both are null until a result has been loaded.
        /// </summary>
        public string Name { get; private set; }
        public string Tag { get; private set; }
        /// <summary>
        /// Falls back to Name when the stored alternate name is null or empty. For example, an
        /// empty alt_name column with Name "Gin" gives "Gin". QuerySelectValues still emits the raw
        /// field, so an empty string is sent as-is and is not replaced by Name.
        /// </summary>
        public string AltName { get { return (string.IsNullOrEmpty(m_AltName) ? Name : (m_AltName)); } }
        /// <summary>
        /// Wraps the single resolved AltName in a new one-element array on each call, so it never
        /// holds more than one entry.
        /// </summary>
        public string[] AltNames { get { return new string[] { AltName }; } }

        /// <summary>
        /// The result depends only on the type argument BarBackIngredient, not on any field of this
        /// instance.
        /// </summary>
        public IFlyweight GetFlyweight()
            { return (FlyweightManager.GetBarBackFlyweight<BarBackIngredient>()); }

        ////////////////////////////////////////////////////////////////////////

        #region IDrinkBuilderImageKeySource implementation
        string IDrinkBuilderImageKeySource.DrinkBuilderImageKey
            { get { return (string.Format("{0}{1}", DB_COLUMN_NAME_PREFIX, ID)); } }
        #endregion

        ////////////////////////////////////////////////////////////////////////

        #region IDatabaseRecord implementation
        DatabaseSource IDatabaseRecord.DatabaseSource
            { get { return (DatabaseSource.Main); } }

        /// <summary>
        /// The IDatabaseRecord members below are implemented explicitly, so they are reachable only
        /// through the interface types. Each one returns one of the private static name constants
        /// declared near the end of the class.
        /// </summary>
        string IDatabaseRecord.DatabaseTableName
            { get { return (DB_TABLE_NAME); } }
        string IDatabaseRecord.DatabaseTablePKeyColumnName
            { get { return (DB_COLUMN_NAME_PKEY); } }
        string IDatabaseRecordWithTag.DatabaseTableTagColumnName
            { get { return (DB_COLUMN_NAME_TAG); } }
        string IDatabaseRecord.DatabaseTableColumnPrefix
            { get { return (DB_COLUMN_NAME_PREFIX); } }

        /// <summary>
        /// Returns a new list of 23 column names on each call: key, tag, name, alternate name, type
        /// key, proof, the fourteen scores, the two flags and brands. Every name here is also read
        /// by LoadFromResult, so a column added to one list must be added to the other.
        /// </summary>
        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                // The order here differs from LoadFromResult, which reads brands last and the two
                // flags before it. Reads are by column name, so the order of this list does not
                // affect loading.
                return new List<string>
                {
                    DB_COLUMN_NAME_PKEY
                    , DB_COLUMN_NAME_TAG
                    , DB_COLUMN_NAME_NAME
                    , DB_COLUMN_NAME_ALT_NAME
                    , DB_COLUMN_NAME_TYPE_ID_FKEY
                    , DB_COLUMN_NAME_PROOF
                    , DB_COLUMN_NAME_SCORE_SWEET
                    , DB_COLUMN_NAME_SCORE_BITTER
                    , DB_COLUMN_NAME_SCORE_TART
                    , DB_COLUMN_NAME_SCORE_FRUIT
                    , DB_COLUMN_NAME_SCORE_CITRUS
                    , DB_COLUMN_NAME_SCORE_HERBAL
                    , DB_COLUMN_NAME_SCORE_SAVOR
                    , DB_COLUMN_NAME_SCORE_SMOKE
                    , DB_COLUMN_NAME_SCORE_NUT
                    , DB_COLUMN_NAME_SCORE_SMOOTH
                    , DB_COLUMN_NAME_SCORE_COMPLEX
                    , DB_COLUMN_NAME_SCORE_CREAM
                    , DB_COLUMN_NAME_SCORE_HEAT
                    , DB_COLUMN_NAME_SCORE_COOL
                    , DB_COLUMN_NAME_MANAGER_VISIBLE
                    , DB_COLUMN_NAME_IS_BUBBLY
                    , DB_COLUMN_NAME_BRANDS
                };
            }
        }

        /// <summary>
        /// Builds a new dictionary of column name to value that holds only the fields carrying a
        /// value. For new BarBackIngredient(3, true), ID -1 is skipped, Tag, Name, alt name, proof,
        /// scores and Brands are null and skipped, and the result is {ing_type_id_fkey: 3,
        /// ing_manager_visible: true, ing_is_bubbly: false}.
        /// </summary>
        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                // Each key is added at most once, so Dictionary.Add cannot throw here on a
                // duplicate key.
                Dictionary<string, object> sel = new Dictionary<string, object>();
                // A negative ID is the "not set" marker from the constructor, so only keys of 0 or
                // above are emitted. The same rule applies to IngredientTypeID below.
                if (ID >= 0) { sel.Add(DB_COLUMN_NAME_PKEY, ID); }
                if (Tag != null) { sel.Add(DB_COLUMN_NAME_TAG, Tag); }
                if (Name != null) { sel.Add(DB_COLUMN_NAME_NAME, Name); }
                // Uses the raw field and not AltName, so the Name fallback never leaks into the
                // output. Only null is skipped here, not an empty string.
                if (m_AltName != null) { sel.Add(DB_COLUMN_NAME_ALT_NAME, m_AltName); }
                if (IngredientTypeID >= 0) { sel.Add(DB_COLUMN_NAME_TYPE_ID_FKEY, IngredientTypeID); }
                // Boxing a non-null int? stores a plain boxed int, so proof ends up the same shape
                // as the scores below, which add .Value.
                if (m_Proof != null) { sel.Add(DB_COLUMN_NAME_PROOF, m_Proof); }
                // Each score is added only when it is non-null. A score of 0 is still emitted,
                // because only null is skipped.
                if (ScoreSweet != null) { sel.Add(DB_COLUMN_NAME_SCORE_SWEET, ScoreSweet.Value); }
                if (ScoreBitter != null) { sel.Add(DB_COLUMN_NAME_SCORE_BITTER, ScoreBitter.Value); }
                if (ScoreTart != null) { sel.Add(DB_COLUMN_NAME_SCORE_TART, ScoreTart.Value); }
                if (ScoreFruit != null) { sel.Add(DB_COLUMN_NAME_SCORE_FRUIT, ScoreFruit.Value); }
                if (ScoreCitrus != null) { sel.Add(DB_COLUMN_NAME_SCORE_CITRUS, ScoreCitrus.Value); }
                if (ScoreHerbal != null) { sel.Add(DB_COLUMN_NAME_SCORE_HERBAL, ScoreHerbal.Value); }
                if (ScoreSavor != null) { sel.Add(DB_COLUMN_NAME_SCORE_SAVOR, ScoreSavor.Value); }
                if (ScoreSmoke != null) { sel.Add(DB_COLUMN_NAME_SCORE_SMOKE, ScoreSmoke.Value); }
                if (ScoreNut != null) { sel.Add(DB_COLUMN_NAME_SCORE_NUT, ScoreNut.Value); }
                if (ScoreSmooth != null) { sel.Add(DB_COLUMN_NAME_SCORE_SMOOTH, ScoreSmooth.Value); }
                if (ScoreComplex != null) { sel.Add(DB_COLUMN_NAME_SCORE_COMPLEX, ScoreComplex.Value); }
                if (ScoreCream != null) { sel.Add(DB_COLUMN_NAME_SCORE_CREAM, ScoreCream.Value); }
                if (ScoreHeat != null) { sel.Add(DB_COLUMN_NAME_SCORE_HEAT, ScoreHeat.Value); }
                if (ScoreCool != null) { sel.Add(DB_COLUMN_NAME_SCORE_COOL, ScoreCool.Value); }
                // Skips both a null and an empty Brands array, so BrandsFlattened is only called
                // when Brands holds at least one entry.
                if ((Brands != null) && (Brands.Length != 0)) { sel.Add(DB_COLUMN_NAME_BRANDS, BrandsFlattened); }
                // Unlike the other fields, the two flags have no "unset" state and are always
                // added. Any instance therefore emits at least these two pairs.
                sel.Add(DB_COLUMN_NAME_MANAGER_VISIBLE, IsVisibleInManager);
                sel.Add(DB_COLUMN_NAME_IS_BUBBLY, IsBubbly);
                return (sel);
            }
        }

        /// <summary>
        /// Copies one result row into the private-set properties and backing fields, overwriting
        /// every field this class maps. It is the only place in the class that sets ID, Tag, Name,
        /// the scores and Brands.
        /// </summary>
        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result returns early and leaves every field as it was, for example ID still
            // -1 on a freshly constructed instance.
            if (r == null) { return; }
            // The key and the type key use ReadInt rather than ReadNullableInt, so they are read
            // as plain ints.
            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            Name = r.ReadString(DB_COLUMN_NAME_NAME);
            // Stored raw, so an empty or null value stays empty or null here, and AltName resolves
            // the fallback to Name on each read.
            m_AltName = r.ReadString(DB_COLUMN_NAME_ALT_NAME);
            IngredientTypeID = r.ReadInt(DB_COLUMN_NAME_TYPE_ID_FKEY);
            // Proof and every score use ReadNullableInt, keeping a missing value as null so that
            // IsScoreable, ScoreSet and QuerySelectValues can tell it apart from 0.
            m_Proof = r.ReadNullableInt(DB_COLUMN_NAME_PROOF);
            ScoreSweet = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_SWEET);
            ScoreBitter = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_BITTER);
            ScoreTart = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_TART);
            ScoreFruit = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_FRUIT);
            ScoreCitrus = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_CITRUS);
            ScoreHerbal = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_HERBAL);
            ScoreSavor = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_SAVOR);
            ScoreSmoke = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_SMOKE);
            ScoreNut = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_NUT);
            ScoreSmooth = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_SMOOTH);
            ScoreComplex = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_COMPLEX);
            ScoreCream = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_CREAM);
            ScoreHeat = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_HEAT);
            ScoreCool = r.ReadNullableInt(DB_COLUMN_NAME_SCORE_COOL);
            IsVisibleInManager = r.ReadBool(DB_COLUMN_NAME_MANAGER_VISIBLE);
            IsBubbly = r.ReadBool(DB_COLUMN_NAME_IS_BUBBLY);
            // Brands comes from ReadStringArray. QuerySelectValues writes it back out as the
            // single string built by BrandsFlattened.
            Brands = r.ReadStringArray(DB_COLUMN_NAME_BRANDS);
        }
        #endregion

        ////////////////////////////////////////////////////////////////////////

        private static string DB_TABLE_NAME = "tbl_Ingredient";

        /// <summary>
        /// Shared by every column name below and by the drink-builder image key, which formats this
        /// prefix followed by ID. ID 42 gives "ing_42", and an unloaded instance gives "ing_-1".
        /// </summary>
        private static string DB_COLUMN_NAME_PREFIX = "ing_";
        /// <summary>
        /// Static field initializers run in the order they are written, so DB_COLUMN_NAME_PREFIX
        /// must stay above these lines. If it were moved below them, it would still be null when
        /// they run, and C# string concatenation would treat it as empty, giving "id_pkey" instead
        /// of "ing_id_pkey".
        /// </summary>
        private static string DB_COLUMN_NAME_PKEY = (DB_COLUMN_NAME_PREFIX + "id_pkey");
        private static string DB_COLUMN_NAME_TAG = (DB_COLUMN_NAME_PREFIX + "tag");
        private static string DB_COLUMN_NAME_NAME = (DB_COLUMN_NAME_PREFIX + "name");
        private static string DB_COLUMN_NAME_ALT_NAME = (DB_COLUMN_NAME_PREFIX + "alt_name");
        private static string DB_COLUMN_NAME_BRANDS = (DB_COLUMN_NAME_PREFIX + "brands");
        private static string DB_COLUMN_NAME_TYPE_ID_FKEY = (DB_COLUMN_NAME_PREFIX + "type_id_fkey");
        private static string DB_COLUMN_NAME_PROOF = (DB_COLUMN_NAME_PREFIX + "proof");
        private static string DB_COLUMN_NAME_SCORE_SWEET = (DB_COLUMN_NAME_PREFIX + "score_sweet");
        private static string DB_COLUMN_NAME_SCORE_BITTER = (DB_COLUMN_NAME_PREFIX + "score_bitter");
        private static string DB_COLUMN_NAME_SCORE_TART = (DB_COLUMN_NAME_PREFIX + "score_tart");
        private static string DB_COLUMN_NAME_SCORE_FRUIT = (DB_COLUMN_NAME_PREFIX + "score_fruit");
        private static string DB_COLUMN_NAME_SCORE_CITRUS = (DB_COLUMN_NAME_PREFIX + "score_citrus");
        private static string DB_COLUMN_NAME_SCORE_HERBAL = (DB_COLUMN_NAME_PREFIX + "score_herbal");
        private static string DB_COLUMN_NAME_SCORE_SAVOR = (DB_COLUMN_NAME_PREFIX + "score_savor");
        private static string DB_COLUMN_NAME_SCORE_SMOKE = (DB_COLUMN_NAME_PREFIX + "score_smoke");
        private static string DB_COLUMN_NAME_SCORE_NUT = (DB_COLUMN_NAME_PREFIX + "score_nut");
        private static string DB_COLUMN_NAME_SCORE_SMOOTH = (DB_COLUMN_NAME_PREFIX + "score_smooth");
        private static string DB_COLUMN_NAME_SCORE_COMPLEX = (DB_COLUMN_NAME_PREFIX + "score_complex");
        private static string DB_COLUMN_NAME_SCORE_CREAM = (DB_COLUMN_NAME_PREFIX + "score_cream");
        private static string DB_COLUMN_NAME_SCORE_HEAT = (DB_COLUMN_NAME_PREFIX + "score_heat");
        private static string DB_COLUMN_NAME_SCORE_COOL = (DB_COLUMN_NAME_PREFIX + "score_cool");
        private static string DB_COLUMN_NAME_MANAGER_VISIBLE = (DB_COLUMN_NAME_PREFIX + "manager_visible");
        private static string DB_COLUMN_NAME_IS_BUBBLY = (DB_COLUMN_NAME_PREFIX + "is_bubbly");

        /// <summary>
        /// Every tag constant below is TAG_PREFIX plus a suffix, and it depends on declaration
        /// order in the same way as the column names. These constants are plain strings, compared
        /// character for character wherever they are matched against the tag column.
        /// </summary>
        public static string TAG_PREFIX = "INGREDIENT_";
        public static string TAG_151_PROOF_RUM = (TAG_PREFIX + "151_PROOF_RUM");
        public static string TAG_ABSINTHE = (TAG_PREFIX + "ABSINTHE");
        public static string TAG_AGAVE_NECTAR = (TAG_PREFIX + "AGAVE_NECTAR");
        public static string TAG_ALE = (TAG_PREFIX + "ALE");
        public static string TAG_ALLSPICE_LIQUEUR = (TAG_PREFIX + "ALLSPICE_LIQUEUR");
        public static string TAG_ALMOND_SYRUP = (TAG_PREFIX + "ALMOND_SYRUP");
        public static string TAG_AMARETTO = (TAG_PREFIX + "AMARETTO");
        public static string TAG_APEROL = (TAG_PREFIX + "APEROL");
        public static string TAG_APPLE = (TAG_PREFIX + "APPLE");
        public static string TAG_APPLE_BRANDY = (TAG_PREFIX + "APPLE_BRANDY");
        public static string TAG_APPLE_CIDER = (TAG_PREFIX + "APPLE_CIDER");
        public static string TAG_APPLE_JUICE = (TAG_PREFIX + "APPLE_JUICE");
        public static string TAG_APPLE_SCHNAPPS = (TAG_PREFIX + "APPLE_SCHNAPPS");
        public static string TAG_APRICOT_BRANDY = (TAG_PREFIX + "APRICOT_BRANDY");
        public static string TAG_BANANA = (TAG_PREFIX + "BANANA");
        public static string TAG_BANANA_LIQUEUR = (TAG_PREFIX + "BANANA_LIQUEUR");
        public static string TAG_BASIL = (TAG_PREFIX + "BASIL");
        /// <summary>
        /// The field name ends in an underscore, but the stored value does not: it is
        /// "INGREDIENT_BENEDICTINE".
        /// </summary>
        public static string TAG_BENEDICTINE_ = (TAG_PREFIX + "BENEDICTINE");
        public static string TAG_BITTERS = (TAG_PREFIX + "BITTERS");
        public static string TAG_BLACK_RASPBERRY_LIQUEUR = (TAG_PREFIX + "BLACK_RASPBERRY_LIQUEUR");
        public static string TAG_BLACKBERRY = (TAG_PREFIX + "BLACKBERRY");
        public static string TAG_BLACKBERRY_LIQUEUR = (TAG_PREFIX + "BLACKBERRY_LIQUEUR");
        public static string TAG_BLACKBERRY_SCHNAPPS = (TAG_PREFIX + "BLACKBERRY_SCHNAPPS");
        public static string TAG_BLACKCURRANT_LIQUEUR = (TAG_PREFIX + "BLACKCURRANT_LIQUEUR");
        public static string TAG_BLOODY_MARY_MIX = (TAG_PREFIX + "BLOODY_MARY_MIX");
        public static string TAG_BLUE_CURACAO = (TAG_PREFIX + "BLUE_CURACAO");
        public static string TAG_BOURBON = (TAG_PREFIX + "BOURBON");
        public static string TAG_BRANDIED_CHERRY = (TAG_PREFIX + "BRANDIED_CHERRY");
        public static string TAG_BRANDY = (TAG_PREFIX + "BRANDY");
        public static string TAG_BROWN_SUGAR = (TAG_PREFIX + "BROWN_SUGAR");
        public static string TAG_BUTTERFLY = (TAG_PREFIX + "BUTTERFLY");
        public static string TAG_BUTTERSCOTCH_LIQUEUR = (TAG_PREFIX + "BUTTERSCOTCH_LIQUEUR");
        public static string TAG_BUTTERSCOTCH_SCHNAPPS = (TAG_PREFIX + "BUTTERSCOTCH_SCHNAPPS");
        public static string TAG_CACHACA = (TAG_PREFIX + "CACHACA");
        public static string TAG_CAKE_VODKA = (TAG_PREFIX + "CAKE_VODKA");
        public static string TAG_CAMPARI = (TAG_PREFIX + "CAMPARI");
        public static string TAG_CANADIAN_WHISKEY = (TAG_PREFIX + "CANADIAN_WHISKEY");
        public static string TAG_CARAMEL_LIQUEUR = (TAG_PREFIX + "CARAMEL_LIQUEUR");
        public static string TAG_CELERY = (TAG_PREFIX + "CELERY");
        public static string TAG_CHAMPAGNE = (TAG_PREFIX + "CHAMPAGNE");
        public static string TAG_CHERRY = (TAG_PREFIX + "CHERRY");
        public static string TAG_CHERRY_BRANDY = (TAG_PREFIX + "CHERRY_BRANDY");
        public static string TAG_CHERRY_COLA = (TAG_PREFIX + "CHERRY_COLA");
        public static string TAG_CHERRY_JUICE = (TAG_PREFIX + "CHERRY_JUICE");
        public static string TAG_CHERRY_LIQUEUR = (TAG_PREFIX + "CHERRY_LIQUEUR");
        public static string TAG_CHERRY_VODKA = (TAG_PREFIX + "CHERRY_VODKA");
        public static string TAG_CHILE = (TAG_PREFIX + "CHILE");
        public static string TAG_CHOCOLATE = (TAG_PREFIX + "CHOCOLATE");
        public static string TAG_CHOCOLATE_ICE_CREAM = (TAG_PREFIX + "CHOCOLATE_ICE_CREAM");
        public static string TAG_CHOCOLATE_LIQUEUR = (TAG_PREFIX + "CHOCOLATE_LIQUEUR");
        public static string TAG_CHOCOLATE_MILK = (TAG_PREFIX + "CHOCOLATE_MILK");
        public static string TAG_CHOCOLATE_SYRUP = (TAG_PREFIX + "CHOCOLATE_SYRUP");
        public static string TAG_CINNAMON = (TAG_PREFIX + "CINNAMON");
        public static string TAG_CINNAMON_SCHNAPPS = (TAG_PREFIX + "CINNAMON_SCHNAPPS");
        public static string TAG_CINNAMON_WHISKEY = (TAG_PREFIX + "CINNAMON_WHISKEY");
        public static string TAG_CLUB_SODA = (TAG_PREFIX + "CLUB_SODA");
        public static string TAG_COCKTAIL_ONION = (TAG_PREFIX + "COCKTAIL_ONION");
        public static string TAG_COCONUT_CREAM = (TAG_PREFIX + "COCONUT_CREAM");
        public static string TAG_COCONUT_LIQUEUR = (TAG_PREFIX + "COCONUT_LIQUEUR");
        public static string TAG_COCONUT_RUM = (TAG_PREFIX + "COCONUT_RUM");
        public static string TAG_COFFEE_LIQUEUR = (TAG_PREFIX + "COFFEE_LIQUEUR");
        public static string TAG_COGNAC = (TAG_PREFIX + "COGNAC");
        public static string TAG_COINTREAU = (TAG_PREFIX + "COINTREAU");
        public static string TAG_COLA = (TAG_PREFIX + "COLA");
        public static string TAG_COLD_TEA = (TAG_PREFIX + "COLD_TEA");
        public static string TAG_COLD_WATER = (TAG_PREFIX + "COLD_WATER");
        public static string TAG_COOKIE = (TAG_PREFIX + "COOKIE");
        public static string TAG_CRANBERRY = (TAG_PREFIX + "CRANBERRY");
        public static string TAG_CRANBERRY_JUICE = (TAG_PREFIX + "CRANBERRY_JUICE");
        public static string TAG_CRANBERRY_VODKA = (TAG_PREFIX + "CRANBERRY_VODKA");
        public static string TAG_CREAM = (TAG_PREFIX + "CREAM");
        public static string TAG_CREAM_SODA = (TAG_PREFIX + "CREAM_SODA");
        public static string TAG_CREME_DE_ALMOND = (TAG_PREFIX + "CREME_DE_ALMOND");
        public static string TAG_CREME_DE_CASSIS = (TAG_PREFIX + "CREME_DE_CASSIS");
        public static string TAG_CREME_DE_NOYAUX = (TAG_PREFIX + "CREME_DE_NOYAUX");
        public static string TAG_CREME_DE_VIOLETTE = (TAG_PREFIX + "CREME_DE_VIOLETTE");
        public static string TAG_CUCUMBER_SLICE = (TAG_PREFIX + "CUCUMBER_SLICE");
        public static string TAG_DARK_CREME_DE_CACAO = (TAG_PREFIX + "DARK_CREME_DE_CACAO");
        public static string TAG_DARK_RUM = (TAG_PREFIX + "DARK_RUM");
        public static string TAG_DRAMBUIE = (TAG_PREFIX + "DRAMBUIE");
        public static string TAG_DRY_VERMOUTH = (TAG_PREFIX + "DRY_VERMOUTH");
        public static string TAG_EGG = (TAG_PREFIX + "EGG");
        public static string TAG_EGG_WHITE = (TAG_PREFIX + "EGG_WHITE");
        public static string TAG_EGGNOG = (TAG_PREFIX + "EGGNOG");
        public static string TAG_ELDERFLOWER_LIQUEUR = (TAG_PREFIX + "ELDERFLOWER_LIQUEUR");
        public static string TAG_ENERGY_DRINK = (TAG_PREFIX + "ENERGY_DRINK");
        public static string TAG_ESPRESSO = (TAG_PREFIX + "ESPRESSO");
        public static string TAG_FERNET_BRANCA = (TAG_PREFIX + "FERNET_BRANCA");
        public static string TAG_FLAG = (TAG_PREFIX + "FLAG");
        public static string TAG_GALLIANO = (TAG_PREFIX + "GALLIANO");
        public static string TAG_GIN = (TAG_PREFIX + "GIN");
        public static string TAG_GINGER_ALE = (TAG_PREFIX + "GINGER_ALE");
        public static string TAG_GINGER_BEER = (TAG_PREFIX + "GINGER_BEER");
        public static string TAG_GLASS = (TAG_PREFIX + "GLASS");
        public static string TAG_GOLD_RUM = (TAG_PREFIX + "GOLD_RUM");
        public static string TAG_GOLD_TEQUILA = (TAG_PREFIX + "GOLD_TEQUILA");
        public static string TAG_GRAIN_ALCOHOL = (TAG_PREFIX + "GRAIN_ALCOHOL");
        public static string TAG_GRAND_MARNIER = (TAG_PREFIX + "GRAND_MARNIER");
        public static string TAG_GRAPE_JUICE = (TAG_PREFIX + "GRAPE_JUICE");
        public static string TAG_GRAPE_PUCKER = (TAG_PREFIX + "GRAPE_PUCKER");
        public static string TAG_GRAPEFRUIT_JUICE = (TAG_PREFIX + "GRAPEFRUIT_JUICE");
        public static string TAG_GRAPEFRUIT_SODA = (TAG_PREFIX + "GRAPEFRUIT_SODA");
        public static string TAG_GRAPEFRUIT_VODKA = (TAG_PREFIX + "GRAPEFRUIT_VODKA");
        public static string TAG_GREEN_CHARTREUSE = (TAG_PREFIX + "GREEN_CHARTREUSE");
        /// <summary>
        /// Both the field name and its value contain a "Ç", unlike the "CURACAO" spelling used in
        /// TAG_BLUE_CURACAO and TAG_ORANGE_CURACAO. A tag written with a plain "C" will not equal
        /// this one.
        /// </summary>
        public static string TAG_GREEN_CURAÇAO = (TAG_PREFIX + "GREEN_CURAÇAO");
        public static string TAG_GREEN_MINT_LIQUEUR = (TAG_PREFIX + "GREEN_MINT_LIQUEUR");
        public static string TAG_GRENADINE = (TAG_PREFIX + "GRENADINE");
        public static string TAG_HARD_CIDER = (TAG_PREFIX + "HARD_CIDER");
        public static string TAG_HAWAIIAN_FLAG = (TAG_PREFIX + "HAWAIIAN_FLAG");
        public static string TAG_HAZELNUT_LIQUEUR = (TAG_PREFIX + "HAZELNUT_LIQUEUR");
        public static string TAG_HONEY = (TAG_PREFIX + "HONEY");
        public static string TAG_HOT_CHOCOLATE = (TAG_PREFIX + "HOT_CHOCOLATE");
        public static string TAG_HOT_COFFEE = (TAG_PREFIX + "HOT_COFFEE");
        public static string TAG_HOT_SAUCE = (TAG_PREFIX + "HOT_SAUCE");
        public static string TAG_HOT_TEA = (TAG_PREFIX + "HOT_TEA");
        public static string TAG_HOT_WATER = (TAG_PREFIX + "HOT_WATER");
        public static string TAG_ICE = (TAG_PREFIX + "ICE");
        public static string TAG_IRISH_CREAM = (TAG_PREFIX + "IRISH_CREAM");
        public static string TAG_IRISH_WHISKEY = (TAG_PREFIX + "IRISH_WHISKEY");
        public static string TAG_JAGERMEISTER = (TAG_PREFIX + "JAGERMEISTER");
        public static string TAG_KURANT_VODKA = (TAG_PREFIX + "KURANT_VODKA");
        public static string TAG_LAGER = (TAG_PREFIX + "LAGER");
        public static string TAG_LEMON_JUICE = (TAG_PREFIX + "LEMON_JUICE");
        public static string TAG_LEMON_LIME_SODA = (TAG_PREFIX + "LEMON_LIME_SODA");
        public static string TAG_LEMON_LIQUEUR = (TAG_PREFIX + "LEMON_LIQUEUR");
        public static string TAG_LEMON_TWIST = (TAG_PREFIX + "LEMON_TWIST");
        public static string TAG_LEMON_VODKA = (TAG_PREFIX + "LEMON_VODKA");
        public static string TAG_LEMON_WEDGE = (TAG_PREFIX + "LEMON_WEDGE");
        public static string TAG_LEMON_WHEEL = (TAG_PREFIX + "LEMON_WHEEL");
        public static string TAG_LEMONADE = (TAG_PREFIX + "LEMONADE");
        public static string TAG_LICORICE_LIQUEUR = (TAG_PREFIX + "LICORICE_LIQUEUR");
        public static string TAG_LIGHT_BEER = (TAG_PREFIX + "LIGHT_BEER");
        public static string TAG_LIGHT_RUM = (TAG_PREFIX + "LIGHT_RUM");
        public static string TAG_LIME_JUICE = (TAG_PREFIX + "LIME_JUICE");
        public static string TAG_LIME_VODKA = (TAG_PREFIX + "LIME_VODKA");
        public static string TAG_LIME_WEDGE = (TAG_PREFIX + "LIME_WEDGE");
        public static string TAG_LIME_WHEEL = (TAG_PREFIX + "LIME_WHEEL");
        public static string TAG_LIMEADE = (TAG_PREFIX + "LIMEADE");
        public static string TAG_MANDARIN_VODKA = (TAG_PREFIX + "MANDARIN_VODKA");
        public static string TAG_MANGO_JUICE = (TAG_PREFIX + "MANGO_JUICE");
        public static string TAG_MANGO_NECTAR = (TAG_PREFIX + "MANGO_NECTAR");
        public static string TAG_MANGO_SLICE = (TAG_PREFIX + "MANGO_SLICE");
        public static string TAG_MANGO_VODKA = (TAG_PREFIX + "MANGO_VODKA");
        public static string TAG_MAPLE_SYRUP = (TAG_PREFIX + "MAPLE_SYRUP");
        public static string TAG_MARSHMALLOW = (TAG_PREFIX + "MARSHMALLOW");
        public static string TAG_MELON_LIQUEUR = (TAG_PREFIX + "MELON_LIQUEUR");
        public static string TAG_MELON_VODKA = (TAG_PREFIX + "MELON_VODKA");
        public static string TAG_MEZCAL = (TAG_PREFIX + "MEZCAL");
        public static string TAG_MILK = (TAG_PREFIX + "MILK");
        public static string TAG_MINT_LEAVES = (TAG_PREFIX + "MINT_LEAVES");
        public static string TAG_NULL = (TAG_PREFIX + "NULL");
        public static string TAG_NUTMEG = (TAG_PREFIX + "NUTMEG");
        public static string TAG_NUTS = (TAG_PREFIX + "NUTS");
        public static string TAG_OLIVE = (TAG_PREFIX + "OLIVE");
        public static string TAG_OLD_TOM_GIN = (TAG_PREFIX + "OLD_TOM_GIN");
        public static string TAG_OLIVE_JUICE = (TAG_PREFIX + "OLIVE_JUICE");
        public static string TAG_ORANGE_CURACAO = (TAG_PREFIX + "ORANGE_CURACAO");
        public static string TAG_ORANGE_JUICE = (TAG_PREFIX + "ORANGE_JUICE");
        public static string TAG_ORANGE_PEEL = (TAG_PREFIX + "ORANGE_PEEL");
        public static string TAG_ORANGE_RUM = (TAG_PREFIX + "ORANGE_RUM");
        public static string TAG_ORANGE_SLICE = (TAG_PREFIX + "ORANGE_SLICE");
        public static string TAG_ORANGE_SODA = (TAG_PREFIX + "ORANGE_SODA");
        public static string TAG_ORANGE_VODKA = (TAG_PREFIX + "ORANGE_VODKA");
        public static string TAG_ORANGE_WHEEL = (TAG_PREFIX + "ORANGE_WHEEL");
        public static string TAG_PEACH = (TAG_PREFIX + "PEACH");
        public static string TAG_PEACH_JUICE = (TAG_PREFIX + "PEACH_JUICE");
        public static string TAG_PEACH_LIQUEUR = (TAG_PREFIX + "PEACH_LIQUEUR");
        public static string TAG_PEACH_SCHNAPPS = (TAG_PREFIX + "PEACH_SCHNAPPS");
        public static string TAG_PEACH_VODKA = (TAG_PREFIX + "PEACH_VODKA");
        public static string TAG_PEANUT_LIQUEUR = (TAG_PREFIX + "PEANUT_LIQUEUR");
        public static string TAG_PEAR_VODKA = (TAG_PREFIX + "PEAR_VODKA");
        public static string TAG_PEPPER_VODKA = (TAG_PREFIX + "PEPPER_VODKA");
        public static string TAG_PEPPERMINT_SCHNAPPS = (TAG_PREFIX + "PEPPERMINT_SCHNAPPS");
        /// <summary>
        /// The value's suffix is "PIMMS_NO", not the "PIMMS_CUP" in the field name. Code that
        /// matches this ingredient should go through the constant rather than spell the tag from
        /// the field name.
        /// </summary>
        public static string TAG_PIMMS_CUP = (TAG_PREFIX + "PIMMS_NO");
        public static string TAG_PINEAPPLE_JUICE = (TAG_PREFIX + "PINEAPPLE_JUICE");
        public static string TAG_PINEAPPLE_RUM = (TAG_PREFIX + "PINEAPPLE_RUM");
        public static string TAG_PINEAPPLE_SLICE = (TAG_PREFIX + "PINEAPPLE_SLICE");
        public static string TAG_PINEAPPLE_VODKA = (TAG_PREFIX + "PINEAPPLE_VODKA");
        public static string TAG_PINK_LEMONADE = (TAG_PREFIX + "PINK_LEMONADE");
        public static string TAG_PISCO = (TAG_PREFIX + "PISCO");
        public static string TAG_POMEGRANATE_JUICE = (TAG_PREFIX + "POMEGRANATE_JUICE");
        public static string TAG_POMEGRANATE_LIQUEUR = (TAG_PREFIX + "POMEGRANATE_LIQUEUR");
        public static string TAG_PORT_WINE = (TAG_PREFIX + "PORT_WINE");
        public static string TAG_POWDERED_SUGAR = (TAG_PREFIX + "POWDERED_SUGAR");
        public static string TAG_PROSECCO = (TAG_PREFIX + "PROSECCO");
        public static string TAG_RASPBERRY_LIQUEUR = (TAG_PREFIX + "RASPBERRY_LIQUEUR");
        public static string TAG_RASPBERRY_VODKA = (TAG_PREFIX + "RASPBERRY_VODKA");
        public static string TAG_RED_WINE = (TAG_PREFIX + "RED_WINE");
        public static string TAG_ROOT_BEER = (TAG_PREFIX + "ROOT_BEER");
        public static string TAG_ROSEMARY = (TAG_PREFIX + "ROSEMARY");
        public static string TAG_ROSE_WINE = (TAG_PREFIX + "ROSE_WINE");
        public static string TAG_RYE_WHISKEY = (TAG_PREFIX + "RYE_WHISKEY");
        public static string TAG_SALT = (TAG_PREFIX + "SALT");
        public static string TAG_SCOTCH = (TAG_PREFIX + "SCOTCH");
        public static string TAG_SHERRY = (TAG_PREFIX + "SHERRY");
        public static string TAG_SILVER_TEQUILA = (TAG_PREFIX + "SILVER_TEQUILA");
        public static string TAG_SIMPLE_SYRUP = (TAG_PREFIX + "SIMPLE_SYRUP");
        public static string TAG_SLOE_GIN = (TAG_PREFIX + "SLOE_GIN");
        public static string TAG_SODA_WATER = (TAG_PREFIX + "SODA_WATER");
        public static string TAG_SOUR_APPLE_PUCKER = (TAG_PREFIX + "SOUR_APPLE_PUCKER");
        public static string TAG_SOUTHERN_COMFORT = (TAG_PREFIX + "SOUTHERN_COMFORT");
        public static string TAG_SPICED_RUM = (TAG_PREFIX + "SPICED_RUM");
        public static string TAG_SPORTS_DRINK = (TAG_PREFIX + "SPORTS_DRINK");
        public static string TAG_SPRINKLES = (TAG_PREFIX + "SPRINKLES");
        public static string TAG_STOUT = (TAG_PREFIX + "STOUT");
        public static string TAG_STRAWBERRY = (TAG_PREFIX + "STRAWBERRY");
        public static string TAG_STRAWBERRY_PUCKER = (TAG_PREFIX + "STRAWBERRY_PUCKER");
        public static string TAG_STRAWBERRY_VODKA = (TAG_PREFIX + "STRAWBERRY_VODKA");
        public static string TAG_SUGAR = (TAG_PREFIX + "SUGAR");
        public static string TAG_SUGAR_SUBSTITUTE = (TAG_PREFIX + "SUGAR_SUBSTITUTE");
        public static string TAG_SWEET_AND_SOUR = (TAG_PREFIX + "SWEET_AND_SOUR");
        public static string TAG_SWEET_TEA = (TAG_PREFIX + "SWEET_TEA");
        public static string TAG_SWEET_VERMOUTH = (TAG_PREFIX + "SWEET_VERMOUTH");
        public static string TAG_TENNESSEE_WHISKEY = (TAG_PREFIX + "TENNESSEE_WHISKEY");
        public static string TAG_TOMATO_JUICE = (TAG_PREFIX + "TOMATO_JUICE");
        public static string TAG_TONIC_WATER = (TAG_PREFIX + "TONIC_WATER");
        public static string TAG_TRIPLE_SEC = (TAG_PREFIX + "TRIPLE_SEC");
        public static string TAG_TROPICAL_SCHNAPPS = (TAG_PREFIX + "TROPICAL_SCHNAPPS");
        public static string TAG_THYME = (TAG_PREFIX + "THYME");
        public static string TAG_VANILLA_EXTRACT = (TAG_PREFIX + "VANILLA_EXTRACT");
        public static string TAG_VANILLA_ICE_CREAM = (TAG_PREFIX + "VANILLA_ICE_CREAM");
        public static string TAG_VANILLA_LIQUEUR = (TAG_PREFIX + "VANILLA_LIQUEUR");
        public static string TAG_VANILLA_SCHNAPPS = (TAG_PREFIX + "VANILLA_SCHNAPPS");
        public static string TAG_VANILLA_SYRUP = (TAG_PREFIX + "VANILLA_SYRUP");
        public static string TAG_VANILLA_VODKA = (TAG_PREFIX + "VANILLA_VODKA");
        public static string TAG_VINEGAR = (TAG_PREFIX + "VINEGAR");
        public static string TAG_VODKA = (TAG_PREFIX + "VODKA");
        public static string TAG_WATERMELON_LIQUEUR = (TAG_PREFIX + "WATERMELON_LIQUEUR");
        public static string TAG_WATERMELON_SCHNAPPS = (TAG_PREFIX + "WATERMELON_SCHNAPPS");
        public static string TAG_WHIPPED_CREAM = (TAG_PREFIX + "WHIPPED_CREAM");
        public static string TAG_WHIPPED_CREAM_VODKA = (TAG_PREFIX + "WHIPPED_CREAM_VODKA");
        public static string TAG_WHITE_CHOCOLATE_LIQUEUR = (TAG_PREFIX + "WHITE_CHOCOLATE_LIQUEUR");
        public static string TAG_WHITE_CREME_DE_CACAO = (TAG_PREFIX + "WHITE_CREME_DE_CACAO");
        public static string TAG_WHITE_MINT_LIQUEUR = (TAG_PREFIX + "WHITE_MINT_LIQUEUR");
        public static string TAG_WHITE_WINE = (TAG_PREFIX + "WHITE_WINE");
    }
}
