using BarBack.Common.Enum;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Score;
using BarBack.Storage;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BarBack.Core.Drink
{
    /// <summary>
    /// The ordered instructions of a drink and what they make: its sizes, its scores and its components.
    /// The last instruction holds the serving glass.
    /// </summary>
    public class DrinkInstructions : IEnumerable<IDrinkInstruction>
    {
        #region Constants

        /// <summary>
        /// Ounces of pure alcohol in one standard drink (US)
        /// </summary>
        public static float STANDARD_DRINK_ALCOHOL_OUNCES = 0.6f;

        /// <summary>
        /// Weight given to the flavor of a solid (muddled, rimmed or garnished) that has no liquid size
        /// </summary>
        public static float SOLID_FLAVOR_WEIGHT_OUNCES = 0.25f;

        #endregion

        #region Properties

        private List<IDrinkInstruction> m_Instructions;

        public int Count => m_Instructions.Count;

        public IDrinkInstruction this[int index] => m_Instructions[index];

        /// <summary>
        /// Liquid ounces put in any glass, including what is discarded (a wash)
        /// </summary>
        public float TotalSizeOunces { get; private set; }

        /// <summary>
        /// Liquid ounces that end up in the drink
        /// </summary>
        public float ConsumedSizeOunces { get; private set; }

        /// <summary>
        /// Ounces of the alcoholic liquids (proof above zero) in the drink
        /// </summary>
        public float AlcoholSizeOunces { get; private set; }

        /// <summary>
        /// Ounces of pure alcohol in the drink
        /// </summary>
        public float PureAlcoholOunces { get; private set; }

        /// <summary>
        /// Standard drinks this drink is worth
        /// </summary>
        public float DrinkUnits => PureAlcoholOunces / STANDARD_DRINK_ALCOHOL_OUNCES;

        /// <summary>
        /// The drink's flavors (volume weighted) and its proof (<see cref="ScoreSet.TAG_PROOF"/>)
        /// </summary>
        public ScoreSet ScoreSet { get; private set; }

        /// <summary>
        /// Shaken, stirred, swirled, poured or blended from one glass into another
        /// </summary>
        public bool IsMixed => m_Instructions.Any(x => IsActivity(x, BarBackActivity.TAG_BLEND) || BarBackActivity.TagsTransfer.Contains(x.Activity.Tag));

        public bool IsBlended => m_Instructions.Any(x => IsActivity(x, BarBackActivity.TAG_BLEND));

        public bool IsLayered => m_Instructions.Any(x => IsActivity(x, BarBackActivity.TAG_SPOON_FLOAT_LIGHT) || IsActivity(x, BarBackActivity.TAG_SPOON_FLOAT_HEAVY));

        public bool IsBubbly => m_Instructions.Any(x => IsConsumedLiquid(x) && x.BestIngredient.Model.IsBubbly);

        /// <summary>
        /// One line of text per instruction, in order
        /// </summary>
        public List<string> InstructionsText => m_Instructions.Select(GetInstructionText).ToList();

        #endregion

        #region Constructors

        public DrinkInstructions(List<IDrinkInstruction> instructions)
        {
            m_Instructions = new List<IDrinkInstruction>(instructions ?? new List<IDrinkInstruction>());
            Evaluate();
        }

        #endregion

        #region IEnumerable

        public IEnumerator<IDrinkInstruction> GetEnumerator() => m_Instructions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => m_Instructions.GetEnumerator();

        public IDrinkInstruction Last() => m_Instructions[m_Instructions.Count - 1];

        #endregion

        #region Components

        /// <summary>
        /// The glasses the drink uses, once each
        /// </summary>
        /// <param name="useBest">the glass the user should use (an alternative he owns) instead of the recipe's</param>
        public List<BarBackGlassContext> ExtractGlasses(bool useBest)
        {
            return m_Instructions.Select(x => useBest ? x.BestGlass : x.Glass)
                                 .GroupBy(x => x.ID)
                                 .Select(x => x.First())
                                 .ToList();
        }

        /// <summary>
        /// The ingredients the drink uses, once each; the glass and nothing placeholders are never ingredients
        /// </summary>
        /// <param name="useBest">the ingredient the user should use (an alternative he owns) instead of the recipe's</param>
        /// <param name="includeIce">whether ice counts as an ingredient</param>
        public List<BarBackIngredientContext> ExtractIngredients(bool useBest, bool includeIce)
        {
            return m_Instructions.Select(x => useBest ? x.BestIngredient : x.Ingredient)
                                 .Where(x => !IsPlaceholder(x.Model) && (includeIce || !x.Model.Tag.Equals(BarBackIngredient.TAG_ICE)))
                                 .GroupBy(x => x.ID)
                                 .Select(x => x.First())
                                 .ToList();
        }

        /// <summary>
        /// The alcoholic ingredients of the drink, the largest pour first
        /// </summary>
        /// <param name="useBest">the ingredient the user should use instead of the recipe's</param>
        public List<BarBackIngredient> GetHeroes(bool useBest)
        {
            return m_Instructions.Where(x => IsConsumedLiquid(x))
                                 .Select(x => new { Ingredient = (useBest ? x.BestIngredient : x.Ingredient).Model, Size = x.Quantity.SizeOunces })
                                 .Where(x => x.Ingredient.Proof.GetValueOrDefault() > 0)
                                 .GroupBy(x => x.Ingredient.ID)
                                 .Select(x => new { x.First().Ingredient, Size = x.Sum(y => y.Size) })
                                 .OrderByDescending(x => x.Size)
                                 .Select(x => x.Ingredient)
                                 .ToList();
        }

        /// <summary>
        /// The recipe's glasses that the given (best) glass stands in for
        /// </summary>
        public List<BarBackGlassContext> GetReplacedGlassesForGlass(int glassID)
        {
            return m_Instructions.Where(x => x.BestGlass.ID == glassID && x.Glass.ID != glassID)
                                 .Select(x => x.Glass)
                                 .GroupBy(x => x.ID)
                                 .Select(x => x.First())
                                 .ToList();
        }

        /// <summary>
        /// The recipe's ingredients that the given (best) ingredient stands in for
        /// </summary>
        public List<BarBackIngredientContext> GetReplacedIngredientsForIngredient(int ingredientID)
        {
            return m_Instructions.Where(x => x.BestIngredient.ID == ingredientID && x.Ingredient.ID != ingredientID)
                                 .Select(x => x.Ingredient)
                                 .GroupBy(x => x.ID)
                                 .Select(x => x.First())
                                 .ToList();
        }

        public bool IsGlassUserHasIgnored(BarBackGlass glass)
        {
            return glass != null && m_Instructions.Any(x => x.BestGlass.ID == glass.ID && x.GlassUserHasIgnored);
        }

        public bool IsIngredientUserHasIgnored(BarBackIngredient ingredient)
        {
            return ingredient != null && m_Instructions.Any(x => x.BestIngredient.ID == ingredient.ID && x.IngredientUserHasIgnored);
        }

        /// <summary>
        /// The quantities of the given (best) ingredient, in the user's units
        /// </summary>
        public string GetQuantityTextForIngredient(BarBackIngredient ingredient)
        {
            if (ingredient == null)
            {
                return null;
            }

            List<string> texts = m_Instructions.Where(x => x.BestIngredient.ID == ingredient.ID)
                                               .Select(x => GetQuantityText(x.Quantity))
                                               .Where(x => !string.IsNullOrEmpty(x))
                                               .ToList();

            return texts.Count == 0 ? null : string.Join(" + ", texts);
        }

        #endregion

        #region Helpers

        private void Evaluate()
        {
            float total = 0f;
            float consumed = 0f;
            float alcohol = 0f;
            float pureAlcohol = 0f;

            Dictionary<string, float> flavorSums = new Dictionary<string, float>();
            float flavorWeight = 0f;

            foreach (IDrinkInstruction instruction in m_Instructions)
            {
                BarBackIngredient ingredient = instruction.BestIngredient.Model;
                if (IsPlaceholder(ingredient) || ingredient.Tag.Equals(BarBackIngredient.TAG_ICE))
                {
                    continue;
                }

                float size = IsLiquid(instruction) ? instruction.Quantity.SizeOunces : 0f;
                total += size;

                if (IsActivity(instruction, BarBackActivity.TAG_WASH))
                {
                    // a wash coats the glass and is poured out
                    continue;
                }

                consumed += size;

                float proof = ingredient.Proof.GetValueOrDefault();
                if (proof > 0 && size > 0)
                {
                    alcohol += size;
                    pureAlcohol += size * proof / ScoreSet.PROOF_CEILING;
                }

                float weight = size > 0 ? size : SOLID_FLAVOR_WEIGHT_OUNCES;
                if (ingredient.IsScoreable)
                {
                    ScoreSet flavors = ingredient.ScoreSet;
                    foreach (string tag in ScoreSet.Tags)
                    {
                        float? score = flavors.GetScore(tag);
                        if (tag.Equals(ScoreSet.TAG_PROOF) || !score.HasValue)
                        {
                            continue;
                        }
                        flavorSums.TryGetValue(tag, out float sum);
                        flavorSums[tag] = sum + (score.Value * weight);
                    }
                    flavorWeight += weight;
                }
            }

            TotalSizeOunces = total;
            ConsumedSizeOunces = consumed;
            AlcoholSizeOunces = alcohol;
            PureAlcoholOunces = pureAlcohol;

            ScoreSet = new ScoreSet();
            foreach (var flavor in flavorSums)
            {
                // an ingredient without a flavor counts as none of it
                ScoreSet[flavor.Key] = flavor.Value / flavorWeight;
            }
            ScoreSet[ScoreSet.TAG_PROOF] = consumed > 0 ? pureAlcohol * ScoreSet.PROOF_CEILING / consumed : 0f;
            ScoreSet.Constrain();
        }

        private static bool IsActivity(IDrinkInstruction instruction, string activityTag)
        {
            return activityTag.Equals(instruction.Activity.Tag);
        }

        private static bool IsPlaceholder(BarBackIngredient ingredient)
        {
            return BarBackIngredient.TAG_GLASS.Equals(ingredient.Tag) || BarBackIngredient.TAG_NULL.Equals(ingredient.Tag);
        }

        /// <summary>
        /// A poured amount: not a rim or garnish, and a quantity with a size
        /// </summary>
        private static bool IsLiquid(IDrinkInstruction instruction)
        {
            return instruction.Quantity.SizeOunces > 0
                && !IsActivity(instruction, BarBackActivity.TAG_RIM)
                && !IsActivity(instruction, BarBackActivity.TAG_GARNISH);
        }

        private static bool IsConsumedLiquid(IDrinkInstruction instruction)
        {
            BarBackIngredient ingredient = instruction.BestIngredient.Model;
            return IsLiquid(instruction)
                && !IsActivity(instruction, BarBackActivity.TAG_WASH)
                && !IsPlaceholder(ingredient)
                && !ingredient.Tag.Equals(BarBackIngredient.TAG_ICE);
        }

        private static string GetQuantityText(BarBackQuantity quantity)
        {
            return PreferenceManager.MeasurementUnit == MeasurementUnit.Metric ? quantity.InstructionTextMetric : quantity.InstructionTextImperial;
        }

        private static string GetInstructionText(IDrinkInstruction instruction)
        {
            BarBackActivity activity = instruction.Activity;
            BarBackIngredient ingredient = instruction.BestIngredient.Model;

            string ingredientPart = IsPlaceholder(ingredient)
                ? null
                : JoinWords(GetQuantityText(instruction.Quantity), ingredient.Name);
            string glassPart = JoinWords(activity.GlassPreposition, instruction.BestGlass.Model.Name);

            return activity.DoesGlassFollowText
                ? JoinWords(activity.Text, glassPart, ingredientPart)
                : JoinWords(activity.Text, ingredientPart, glassPart);
        }

        private static string JoinWords(params string[] words)
        {
            return string.Join(" ", words.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));
        }

        #endregion
    }
}
