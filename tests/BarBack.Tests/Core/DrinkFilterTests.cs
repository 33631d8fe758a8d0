/*
 * Checks DrinkFilter against a small DrinkCollection of hand-built drinks, and checks how filters
 * are copied, merged and compared. The drinks carry only a key, names, a type, the instructions
 * made by Pours and a can-create flag. Every other member is null or zero, so only those fields
 * can decide which drinks pass.
 */
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.Interface;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Score;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace BarBack.Tests.Core
{
    public class DrinkFilterTests
    {
        /// <summary>
        /// A minimal IDrink for filtering: only the settable members differ between drinks.
        /// </summary>
        private class Drink : IDrink
        {
            public string ContextKey { get; set; }
            public string Name { get; set; }
            public string AltNames { get; set; }
            public BarBackDrinkType Type { get; set; }
            public BarBackDrinkColor Color => null;
            public BarBackDrinkTemp Temperature => null;
            public BarBackGlassContext ServingGlass => null;
            public BarBackGlassContext OriginalServingGlass => null;
            public DrinkInstructions Instructions { get; set; }
            public IDrinkPack DrinkPack => null;
            /// <summary>
            /// Delegates to the instructions, so Instructions must be set before any score is read.
            /// </summary>
            public ScoreSet ScoreSet => Instructions.ScoreSet;
            public DateTime DateAdded => DateTime.MinValue;
            public UserDataDrink UserData => null;
            public IContext<IModel> Context => null;
            public IModel Model => null;
            public int SubstitutionsCount => 0;
            public string ToExportCode() => null;
            public bool UserCanCreate { get; set; }
            /// <summary>
            /// Derived from UserCanCreate: 0 when it is true, 1 otherwise. The third drink below,
            /// with the flag false, is the one the in-stock filter drops.
            /// </summary>
            public int MissingComponentsToCreate => UserCanCreate ? 0 : 1;
        }

        /// <summary>
        /// Builds a drink type record whose key is the id and whose tag and name come from it; for
        /// example, id 2 gives tag DRINKTYPE_2 and name "Type 2".
        /// </summary>
        private static BarBackDrinkType Type(int id) =>
            Records.Load<BarBackDrinkType>($"{id} AS dty_id_pkey, 'DRINKTYPE_{id}' AS dty_tag, 'Type {id}' AS dty_name");

        /// <summary>
        /// Turns each ingredient into one 1-ounce Add step into a rocks glass, so the drinks differ
        /// only in which ingredients they pour.
        /// </summary>
        private static DrinkInstructions Pours(params BarBackIngredientContext[] ingredients)
        {
            var glass = Records.Glass(1, "GLASS_ROCKS");
            var add = Records.Activity(1, BarBackActivity.TAG_ADD);
            var ounce = Records.Quantity(1, BarBackQuantity.TAG_1_OUNCE, 1f);
            return new DrinkInstructions(ingredients.Select(x => (IDrinkInstruction)new Instruction(glass, add, ounce, x)).ToList());
        }

        [Fact]
        public void Filter_NeedsEveryCategory_AndAnyValueOfOne_ExceptIngredientsThatNeedAll()
        {
            var vodka = Records.Ingredient(1, "INGREDIENT_VODKA", 80);
            var gin = Records.Ingredient(2, "INGREDIENT_GIN", 80);
            var juice = Records.Ingredient(3, "INGREDIENT_ORANGE_JUICE", 0);
            var screwdriver = new Drink { ContextKey = "m1", Name = "Screwdriver", Type = Type(1), UserCanCreate = true, Instructions = Pours(vodka, juice) };
            var martini = new Drink { ContextKey = "m2", Name = "Martini", AltNames = "Gin Martini", Type = Type(2), UserCanCreate = true, Instructions = Pours(gin) };
            // Has the same type as the Screwdriver and pours vodka, but cannot be made, so it
            // matches type 1 and still fails the in-stock requirement below.
            var unmade = new Drink { ContextKey = "m3", Name = "Vodka Martini", Type = Type(1), UserCanCreate = false, Instructions = Pours(vodka) };
            var drinks = new DrinkCollection(new List<IDrink> { screwdriver, martini, unmade });

            var filter = new DrinkFilter();
            filter.AddInclusiveType(new List<int> { 1, 2 });
            filter.AddInclusiveInStock();
            // Type 1 or 2 and in stock: m1 and m2 pass, and m3 matches type 1 but is not makeable.
            // So every category must hold, while any one listed type is enough.
            Assert.Equal(new[] { "m1", "m2" }, filter.Filter(drinks).Keys);

            // The copy constructor lets each variant below add one category to the same base
            // without changing filter.
            var withHero = new DrinkFilter(filter);
            withHero.AddInclusiveHeroOr(new List<int> { vodka.ID, gin.ID });
            // Heroes are an "or": the Screwdriver pours vodka and the Martini pours gin, so both
            // stay.
            Assert.Equal(new[] { "m1", "m2" }, withHero.Filter(drinks).Keys);

            var withIngredients = new DrinkFilter(filter);
            withIngredients.AddInclusiveIngredientAnd(new List<int> { vodka.ID, juice.ID });
            // Ingredients are an "and": only m1 pours both vodka and juice, while m2 pours
            // neither.
            Assert.Equal(new[] { "m1" }, withIngredients.Filter(drinks).Keys);

            var byName = new DrinkFilter();
            // The lower-case fragment "gin mart" appears only in the Martini's alt name "Gin
            // Martini", not in any drink's name.
            byName.AddInclusiveName("gin mart");
            Assert.Equal(new[] { "m2" }, byName.Filter(drinks).Keys);
        }

        [Fact]
        public void AddFilter_MergesIntoACopy_AndIntersectsOnlyOnASharedCategory()
        {
            var request = new DrinkFilter();
            request.AddInclusiveType(new List<int> { 1, 2 });

            var response = new DrinkFilter();
            response.AddInclusiveType(new List<int> { 2, 3 });
            response.AddInclusiveInStock();

            var combined = new DrinkFilter(request);
            // Merging unions the type lists ({1, 2} and {2, 3} give {1, 2, 3}) and takes the
            // in-stock flag from response. The count expected is 4: the three type ids plus the
            // flag.
            combined.AddFilter(response);

            Assert.Equal(new List<int> { 1, 2, 3 }, combined.GetInclusiveType());
            Assert.True(combined.GetInclusiveInStock());
            Assert.Equal(4, combined.FilterCount);
            // the copy shares nothing with what it was made from
            Assert.Equal(new List<int> { 1, 2 }, request.GetInclusiveType());
            // Stays null, not false, because no in-stock filter was ever added to request.
            Assert.Null(request.GetInclusiveInStock());

            var colors = new DrinkFilter();
            colors.AddInclusiveColor(new List<int> { 5 });
            // Both filters have a type category, so they intersect. The colors filter shares no
            // category with request, and null gives false rather than throwing.
            Assert.True(request.Intersects(response));
            Assert.False(request.Intersects(colors));
            Assert.False(request.Intersects(null));
            Assert.False(new DrinkFilter(null).HasFilterAny);
        }
    }
}
