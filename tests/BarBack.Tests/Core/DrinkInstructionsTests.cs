/*
 * Builds one highball recipe with a wash, an ice fill, a pour, a juice fill and a garnish. It then
 * checks which of those steps DrinkInstructions counts in each size, in the proof, drink units and
 * sweetness scores, in the heroes and in the ingredient list.
 */
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Score;
using System.Collections.Generic;
using Xunit;

namespace BarBack.Tests.Core
{
    public class DrinkInstructionsTests
    {
        [Fact]
        public void SizesAndProof_CountWhatIsDrunk_NotIceWashOrGarnish()
        {
            var highball = Records.Glass(1, "GLASS_HIGHBALL");
            var ice = Records.Ingredient(1, BarBackIngredient.TAG_ICE, 0);
            var vodka = Records.Ingredient(2, "INGREDIENT_VODKA", 80);
            var juice = Records.Ingredient(3, "INGREDIENT_ORANGE_JUICE", 0, ", 6 AS ing_score_sweet");
            var absinthe = Records.Ingredient(4, "INGREDIENT_ABSINTHE", 140);
            var slice = Records.Ingredient(5, "INGREDIENT_ORANGE_SLICE", 0, ", 2 AS ing_score_sweet");

            var instructions = new DrinkInstructions(new List<IDrinkInstruction>
            {
                new Instruction(highball, Records.Activity(1, BarBackActivity.TAG_WASH), Records.Quantity(1, BarBackQuantity.TAG_WASH, 0.5f), absinthe),
                new Instruction(highball, Records.Activity(2, BarBackActivity.TAG_FILL), Records.Quantity(2, BarBackQuantity.TAG_FILL_ICE, 4f), ice),
                new Instruction(highball, Records.Activity(3, BarBackActivity.TAG_ADD), Records.Quantity(3, BarBackQuantity.TAG_2_OUNCES, 2f), vodka),
                new Instruction(highball, Records.Activity(2, BarBackActivity.TAG_FILL), Records.Quantity(4, BarBackQuantity.TAG_FILL, 4f), juice),
                new Instruction(highball, Records.Activity(4, BarBackActivity.TAG_GARNISH), Records.Quantity(5, BarBackQuantity.TAG_GARNISH, 0f), slice),
            });

            // The total is the 0.5 oz wash + 2 oz vodka + 4 oz juice = 6.5; the 4 oz ice fill and
            // the 0 oz garnish add nothing.
            Assert.Equal(6.5f, instructions.TotalSizeOunces, 3);
            // Consumed size leaves out the wash: 2 + 4 = 6.
            Assert.Equal(6f, instructions.ConsumedSizeOunces, 3);
            // Only the vodka counts as alcohol, because the 140-proof absinthe is used as a wash.
            Assert.Equal(2f, instructions.AlcoholSizeOunces, 3);
            // 2 oz at 80 proof in 6 oz: 0.8 oz of alcohol, 26.7 proof, 1.33 standard drinks
            Assert.Equal(0.8f * 200f / 6f, instructions.ScoreSet[ScoreSet.TAG_PROOF].Value, 3);
            Assert.Equal(0.8f / 0.6f, instructions.DrinkUnits, 3);
            // sweetness weighted by volume; the garnish weighs a quarter ounce, the vodka counts as not sweet
            Assert.Equal((6f * 4f + 2f * 0.25f) / 6.25f, instructions.ScoreSet[ScoreSet.TAG_SWEET].Value, 3);
            // The vodka is the only hero; the juice, the slice and the absinthe wash are not
            // heroes.
            Assert.Equal(new List<BarBackIngredient> { vodka.Model }, instructions.GetHeroes(false));
            Assert.Equal(4, instructions.ExtractIngredients(false, false).Count); // absinthe, vodka, juice, slice; no ice
        }
    }
}
