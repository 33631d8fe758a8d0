/*
 * Makes real model and context objects for the Core tests without a database file. Each record is
 * loaded from a one-row SELECT of literal values, aliased to the column names the model reads, on
 * one shared in-memory SQLite connection. Ingredient and Glass wrap their models in contexts, and
 * Instruction joins the pieces into an IDrinkInstruction.
 */
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Context.Interface;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;
using SQLite;

namespace BarBack.Tests.Core
{
    /// <summary>
    /// Builds the app's records the way the app reads them (DatabaseQueryResult over a SELECT), from an in-memory SQLite
    /// </summary>
    internal static class Records
    {
        /// <summary>
        /// One connection serves the whole run; Load locks it, so only one statement is prepared
        /// and read at a time.
        /// </summary>
        private static readonly SQLiteConnection m_Connection = new SQLiteConnection(":memory:");

        public static T Load<T>(string selectColumns) where T : IDatabaseRecord, new()
        {
            lock (m_Connection)
            {
                // There is no FROM clause, so the statement yields a single row holding exactly
                // the aliased values, such as "SELECT 1 AS act_id_pkey, 'X' AS act_tag, ...".
                var statement = SQLite3.Prepare2(m_Connection.Handle, "SELECT " + selectColumns);
                var result = new DatabaseQueryResult(statement);
                T record = new T();
                record.LoadFromResult(result);
                return record;
            }
        }

        /// <summary>
        /// The scores text is pasted into the column list as it is, so it must start with a comma,
        /// as in ", 6 AS ing_score_sweet"; the default adds nothing. The name is the same text as
        /// the tag.
        /// </summary>
        public static BarBackIngredientContext Ingredient(int id, string tag, int proof, string scores = "")
        {
            var model = Load<BarBackIngredient>($"{id} AS ing_id_pkey, '{tag}' AS ing_tag, '{tag}' AS ing_name, 1 AS ing_type_id_fkey, {proof} AS ing_proof, 1 AS ing_manager_visible, 0 AS ing_is_bubbly{scores}");
            // The context is loaded through the IDatabaseRecordLoadable interface and then cast
            // back to its own class.
            IDatabaseRecordLoadable context = new BarBackIngredientContext();
            context.LoadFromDatabaseRecord(model);
            return (BarBackIngredientContext)context;
        }

        public static BarBackGlassContext Glass(int id, string tag)
        {
            // Every glass built here holds 8 ounces.
            var model = Load<BarBackGlass>($"{id} AS gls_id_pkey, '{tag}' AS gls_tag, '{tag}' AS gls_name, 8.0 AS gls_size_ounces");
            IDatabaseRecordLoadable context = new BarBackGlassContext();
            context.LoadFromDatabaseRecord(model);
            return (BarBackGlassContext)context;
        }

        public static BarBackActivity Activity(int id, string tag) =>
            Load<BarBackActivity>($"{id} AS act_id_pkey, '{tag}' AS act_tag, 'Do' AS act_text");

        public static BarBackQuantity Quantity(int id, string tag, float ounces) =>
            Load<BarBackQuantity>($"{id} AS qnt_id_pkey, '{tag}' AS qnt_tag, {ounces.ToString("0.0###", System.Globalization.CultureInfo.InvariantCulture)} AS qnt_size_ounces");
    }

    /// <summary>
    /// An instruction as the drink contexts hand it to DrinkInstructions, with the recipe's components as the best ones
    /// </summary>
    internal class Instruction : IDrinkInstruction
    {
        public Instruction(BarBackGlassContext glass, BarBackActivity activity, BarBackQuantity quantity, BarBackIngredientContext ingredient)
        {
            Glass = glass;
            Activity = activity;
            Quantity = quantity;
            Ingredient = ingredient;
        }

        /// <summary>
        /// The best glass and ingredient are the recipe's own and nothing is ignored, so
        /// DrinkInstructions sees the recipe exactly as given.
        /// </summary>
        public BarBackGlassContext BestGlass => Glass;
        public BarBackGlassContext Glass { get; }
        public BarBackIngredientContext BestIngredient => Ingredient;
        public BarBackIngredientContext Ingredient { get; }
        public BarBackActivity Activity { get; }
        public BarBackQuantity Quantity { get; }
        public bool GlassUserHasIgnored => false;
        public bool IngredientUserHasIgnored => false;
        public IContext<IModel> Context => null;
        public IModel Model => null;
        public bool UserCanCreate => true;
        public int MissingComponentsToCreate => 0;
    }
}
