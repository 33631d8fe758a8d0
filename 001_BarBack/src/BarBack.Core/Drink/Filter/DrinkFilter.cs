/*
 * Decides which drinks meet a set of conditions and filters drink collections by them. Four
 * conditions are nullable FilterDirection flags, and eleven are category filter objects that the
 * constructor creates and the clearers replace, so none of the objects is ever null. Adders set
 * flags or add values, AddFilter merges another filter in, and the getters return copies of
 * inclusive values. Filter, FilterAsync and the public IsPassing all reach the private IsPassing,
 * which checks the flags, then each category that has a value, and stops at the first failure. A
 * FilterExecutionContext only affects the flavor category, which is pruned once per Filter call.
 */
using BarBack.Common.Class;
using BarBack.Common.Enum;
using BarBack.Core.Drink.Filter.Directional;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Score;
using BarBack.Laboratory.Description;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BarBack.Core.Drink.Filter
{
    /// <summary>
    /// A set of conditions on drinks, one per category (in stock, bookmarked, pack, type, temperature, color,
    /// strength, size, heroes, ingredients, flavors, name, date added, owned, custom).
    /// A drink passes the filter when it meets every category that is set.
    /// </summary>
    public class DrinkFilter
    {
        #region Privates

        // Flags: Inclusive = the drink must have it, Exclusive = the drink must not have it, null = not filtered
        private FilterDirection? m_InStock;
        /// <summary>
        /// m_InStock is tested against drink.UserCanCreate and this one against
        /// drink.UserData.IsBookmarked; each is read only when its flag is set.
        /// </summary>
        private FilterDirection? m_Bookmark;
        /// <summary>
        /// Tested against drink.DrinkPack.IsOwnedByUser. The clearers cover InStock and Bookmark
        /// but not this flag or m_CustomRecipe, so once set it stays set.
        /// </summary>
        private FilterDirection? m_Owned;
        /// <summary>
        /// Tested as drink.DrinkPack.Type == DrinkPackType.Custom; its only adder sets Exclusive,
        /// so when set, drinks of custom packs fail.
        /// </summary>
        private FilterDirection? m_CustomRecipe;

        /// <summary>
        /// A single-direction filter holds one value list with one Direction and one Operator. Pack
        /// keys are compared with string.Equals, so the match is ordinal and case-sensitive.
        /// </summary>
        private SingleDirectionStringFilter m_Pack;                 // IDrinkPack.ContextKey
        /// <summary>
        /// A multi-direction filter keeps an inclusive list and an exclusive list, each with its
        /// own operator. A drink must match the inclusive side and must not match the exclusive
        /// side.
        /// </summary>
        private MultiDirectionBarBackFilter m_Type;                 // BarBackDrinkType.ID
        private MultiDirectionBarBackFilter m_Temp;                 // BarBackDrinkTemp.ID
        private MultiDirectionBarBackFilter m_Color;                // BarBackDrinkColor.ID (a parent color takes in its children)
        /// <summary>
        /// A drink without a proof score is tested as 0 proof, since IsPassing reads it with
        /// GetValueOrDefault.
        /// </summary>
        private SingleDirectionScoreRangeFilter m_Strength;         // proof
        private SingleDirectionScoreRangeFilter m_Size;             // ounces consumed
        /// <summary>
        /// Matched against the IDs from drink.Instructions.GetHeroes(false), not against the full
        /// ingredient list that m_Ingredient uses.
        /// </summary>
        private MultiDirectionBarBackFilter m_Hero;                 // BarBackIngredient.ID of an alcoholic ingredient
        private MultiDirectionBarBackFilter m_Ingredient;           // BarBackIngredient.ID
        /// <summary>
        /// Matched with DescriptionLaboratory.IsDescribing against drink.ScoreSet; a
        /// FilterExecutionContext can drop some of these values for one Filter call.
        /// </summary>
        private MultiDirectionDescriptionFilter m_Description;      // flavors
        /// <summary>
        /// Case-insensitive substring match; AddInclusiveName only stores trimmed, non-blank text.
        /// </summary>
        private SingleDirectionStringFilter m_Name;                 // part of the name or alternative names
        /// <summary>
        /// Matched with DateRange.Contains, which includes both ends of the range.
        /// </summary>
        private SingleDirectionDateRangeFilter m_DateAdded;

        #endregion

        #region Properties

        /// <summary>
        /// Number of conditions set: one per flag and one per selected value
        /// </summary>
        public int FilterCount
        {
            get
            {
                // Counts values, not categories: InStock set plus three type IDs and one pack key
                // gives 1 + 3 + 1 = 5.
                int count = 0;
                count += m_InStock.HasValue ? 1 : 0;
                count += m_Bookmark.HasValue ? 1 : 0;
                count += m_Owned.HasValue ? 1 : 0;
                count += m_CustomRecipe.HasValue ? 1 : 0;
                // A single-direction filter counts its values whatever its Direction; null Values
                // counts 0.
                count += CountValues(m_Pack);
                count += CountValues(m_Type);
                count += CountValues(m_Temp);
                count += CountValues(m_Color);
                count += CountValues(m_Strength);
                count += CountValues(m_Size);
                count += CountValues(m_Hero);
                count += CountValues(m_Ingredient);
                // Flavors count both sides, and a missing list counts 0; the context pruning done
                // by Filter plays no part here.
                count += (m_Description.InclusiveValues?.Count ?? 0) + (m_Description.ExclusiveValues?.Count ?? 0);
                count += CountValues(m_Name);
                count += CountValues(m_DateAdded);
                return count;
            }
        }

        /// <summary>
        /// True as soon as any flag or any value is set; categories whose lists are null or empty
        /// add nothing.
        /// </summary>
        public bool HasFilterAny => FilterCount > 0;

        #endregion

        #region Constructors

        /// <summary>
        /// Every category filter starts empty here, and the flags start null. Code below
        /// dereferences these fields without null checks, so a new category needs its instance
        /// created here and in any clearer for it.
        /// </summary>
        public DrinkFilter()
        {
            m_Pack = new SingleDirectionStringFilter();
            m_Type = new MultiDirectionBarBackFilter();
            m_Temp = new MultiDirectionBarBackFilter();
            m_Color = new MultiDirectionBarBackFilter();
            m_Strength = new SingleDirectionScoreRangeFilter();
            m_Size = new SingleDirectionScoreRangeFilter();
            m_Hero = new MultiDirectionBarBackFilter();
            m_Ingredient = new MultiDirectionBarBackFilter();
            m_Description = new MultiDirectionDescriptionFilter();
            m_Name = new SingleDirectionStringFilter();
            m_DateAdded = new SingleDirectionDateRangeFilter();
        }

        /// <summary>
        /// A copy of the filter (an empty filter when it is null)
        /// </summary>
        public DrinkFilter(DrinkFilter filter) : this()
        {
            // Runs after this(), so the category filters already exist for AddFilter to merge
            // into.
            AddFilter(filter);
        }

        #endregion

        #region Combining

        /// <summary>
        /// Adds the conditions of the other filter to this one: flags set there replace these,
        /// values are merged category by category
        /// </summary>
        public void AddFilter(DrinkFilter filter)
        {
            // A null filter leaves this one unchanged.
            if (filter == null)
            {
                return;
            }

            // A flag set in the other filter wins, and an unset one keeps this value. If this flag
            // is Inclusive and the other is null, it stays Inclusive; if the other is Exclusive,
            // it becomes Exclusive.
            m_InStock = filter.m_InStock ?? m_InStock;
            m_Bookmark = filter.m_Bookmark ?? m_Bookmark;
            m_Owned = filter.m_Owned ?? m_Owned;
            m_CustomRecipe = filter.m_CustomRecipe ?? m_CustomRecipe;

            // Each Add touches only its own category, so the order of these calls doesn't matter.
            m_Pack.Add(filter.m_Pack);
            m_Type.Add(filter.m_Type);
            m_Temp.Add(filter.m_Temp);
            m_Color.Add(filter.m_Color);
            m_Strength.Add(filter.m_Strength);
            m_Size.Add(filter.m_Size);
            m_Hero.Add(filter.m_Hero);
            m_Ingredient.Add(filter.m_Ingredient);
            m_Description.Add(filter.m_Description);
            m_Name.Add(filter.m_Name);
            m_DateAdded.Add(filter.m_DateAdded);
        }

        /// <summary>
        /// Whether both filters set a condition on the same category
        /// </summary>
        public bool Intersects(DrinkFilter filter)
        {
            if (filter == null)
            {
                return false;
            }

            // Only asks whether both sides set a category, not whether their values overlap. Pack
            // filters on two different keys still intersect, and two filters that set disjoint
            // categories do not.
            return (m_InStock.HasValue && filter.m_InStock.HasValue)
                || (m_Bookmark.HasValue && filter.m_Bookmark.HasValue)
                || (m_Owned.HasValue && filter.m_Owned.HasValue)
                || (m_CustomRecipe.HasValue && filter.m_CustomRecipe.HasValue)
                || (m_Pack.HasValue && filter.m_Pack.HasValue)
                || (m_Type.HasValue && filter.m_Type.HasValue)
                || (m_Temp.HasValue && filter.m_Temp.HasValue)
                || (m_Color.HasValue && filter.m_Color.HasValue)
                || (m_Strength.HasValue && filter.m_Strength.HasValue)
                || (m_Size.HasValue && filter.m_Size.HasValue)
                || (m_Hero.HasValue && filter.m_Hero.HasValue)
                || (m_Ingredient.HasValue && filter.m_Ingredient.HasValue)
                || (m_Description.HasValue && filter.m_Description.HasValue)
                || (m_Name.HasValue && filter.m_Name.HasValue)
                || (m_DateAdded.HasValue && filter.m_DateAdded.HasValue);
        }

        #endregion

        #region Adders

        public void AddInclusiveInStock() => m_InStock = FilterDirection.Inclusive;

        public void AddInclusiveBookmark() => m_Bookmark = FilterDirection.Inclusive;

        /// <summary>
        /// Only drinks of packs the user owns
        /// </summary>
        public void AddInclusiveOwned() => m_Owned = FilterDirection.Inclusive;

        /// <summary>
        /// No drinks the user wrote himself
        /// </summary>
        public void AddExclusiveCustomRecipe() => m_CustomRecipe = FilterDirection.Exclusive;

        /// <summary>
        /// Blank or whitespace-only text is ignored. Other text is trimmed, so "  sour " searches
        /// for "sour".
        /// </summary>
        public void AddInclusiveName(string name)
        {
            if (!string.IsNullOrWhiteSpace(name))
            {
                m_Name.Add(name.Trim(), FilterDirection.Inclusive);
            }
        }

        /// <summary>
        /// A null pack is ignored. The pack is stored by its ContextKey, the same key the list
        /// overload takes.
        /// </summary>
        public void AddInclusivePack(IDrinkPack pack)
        {
            if (pack != null)
            {
                m_Pack.Add(pack.ContextKey, FilterDirection.Inclusive);
            }
        }

        /// <param name="packKeys">context keys of the packs (<see cref="IDrinkPack.ContextKey"/>)</param>
        public void AddInclusivePack(IEnumerable<string> packKeys) => m_Pack.Add(packKeys, FilterDirection.Inclusive);

        public void AddInclusiveType(BarBackDrinkType type) => m_Type.Add(type, FilterDirection.Inclusive);

        public void AddInclusiveType(IEnumerable<int> typeIDs) => m_Type.Add(typeIDs, FilterDirection.Inclusive);

        public void AddInclusiveTemp(IEnumerable<int> tempIDs) => m_Temp.Add(tempIDs, FilterDirection.Inclusive);

        public void AddInclusiveColor(BarBackDrinkColor color) => m_Color.Add(color, FilterDirection.Inclusive);

        public void AddInclusiveColor(IEnumerable<int> colorIDs) => m_Color.Add(colorIDs, FilterDirection.Inclusive);

        /// <param name="proofRanges">ranges of proof (0 to 200)</param>
        public void AddInclusiveStrength(IEnumerable<ScoreRange> proofRanges) => m_Strength.Add(proofRanges, FilterDirection.Inclusive);

        /// <param name="ounceRanges">ranges of ounces consumed</param>
        public void AddInclusiveSize(IEnumerable<ScoreRange> ounceRanges) => m_Size.Add(ounceRanges, FilterDirection.Inclusive);

        /// <summary>
        /// Drinks made with any of these alcoholic ingredients
        /// </summary>
        public void AddInclusiveHeroOr(IEnumerable<int> ingredientIDs) => m_Hero.Add(ingredientIDs, FilterDirection.Inclusive, FilterOperator.Or);

        /// <summary>
        /// Drinks made with all of these ingredients
        /// </summary>
        public void AddInclusiveIngredientAnd(IEnumerable<int> ingredientIDs) => m_Ingredient.Add(ingredientIDs, FilterDirection.Inclusive, FilterOperator.And);

        /// <summary>
        /// Adds to the And side, so every added ingredient must be in the drink: IDs {4, 7} against
        /// a drink with only 4 fails.
        /// </summary>
        public void AddInclusiveIngredientAnd(BarBackIngredient ingredient) => m_Ingredient.Add(ingredient, FilterDirection.Inclusive, FilterOperator.And);

        /// <summary>
        /// Drinks any of these flavors describe
        /// </summary>
        public void AddInclusiveDescription(IEnumerable<ScoredDescription> descriptions) => m_Description.Add(descriptions, FilterDirection.Inclusive);

        /// <summary>
        /// A null description is ignored; the list overload above passes its argument straight on
        /// without this check.
        /// </summary>
        public void AddInclusiveDescription(ScoredDescription description)
        {
            if (description != null)
            {
                m_Description.Add(description, FilterDirection.Inclusive);
            }
        }

        /// <summary>
        /// A null range is ignored.
        /// </summary>
        public void AddInclusiveDateAdded(DateRange range)
        {
            if (range != null)
            {
                m_DateAdded.Add(range, FilterDirection.Inclusive);
            }
        }

        #endregion

        #region Getters (inclusive values; null when not set)

        /// <summary>
        /// true for an Inclusive flag, false for an Exclusive one, null when the flag is unset.
        /// </summary>
        public bool? GetInclusiveInStock() => GetInclusiveFlag(m_InStock);

        public bool? GetInclusiveBookmark() => GetInclusiveFlag(m_Bookmark);

        /// <summary>
        /// null unless the pack category is set and Inclusive; otherwise a new list the caller may
        /// change.
        /// </summary>
        public List<string> GetInclusivePack() => GetInclusiveValues(m_Pack);

        /// <summary>
        /// Exclusive type IDs are not returned. A null inclusive list stays null, and any other
        /// list is copied.
        /// </summary>
        public List<int> GetInclusiveType() => CopyOf(m_Type.InclusiveValues);

        public List<int> GetInclusiveTemp() => CopyOf(m_Temp.InclusiveValues);

        public List<int> GetInclusiveColor() => CopyOf(m_Color.InclusiveValues);

        public List<ScoreRange> GetInclusiveStrength() => GetInclusiveValues(m_Strength);

        public List<ScoreRange> GetInclusiveSize() => GetInclusiveValues(m_Size);

        public List<int> GetInclusiveHero() => CopyOf(m_Hero.InclusiveValues);

        public List<int> GetInclusiveIngredient() => CopyOf(m_Ingredient.InclusiveValues);

        /// <summary>
        /// The list is new but holds the same ScoredDescription objects.
        /// </summary>
        public List<ScoredDescription> GetInclusiveDescription() => CopyOf(m_Description.InclusiveValues);

        #endregion

        #region Clearers

        public void ClearInStockFilter() => m_InStock = null;

        public void ClearBookmarkFilter() => m_Bookmark = null;

        /// <summary>
        /// Each clearer puts a fresh, empty category filter in place, the same state the
        /// constructor gives.
        /// </summary>
        public void ClearPackFilter() => m_Pack = new SingleDirectionStringFilter();

        public void ClearTypeFilter() => m_Type = new MultiDirectionBarBackFilter();

        public void ClearTempFilter() => m_Temp = new MultiDirectionBarBackFilter();

        public void ClearColorFilter() => m_Color = new MultiDirectionBarBackFilter();

        public void ClearStrengthFilter() => m_Strength = new SingleDirectionScoreRangeFilter();

        public void ClearSizeFilter() => m_Size = new SingleDirectionScoreRangeFilter();

        public void ClearHeroFilter() => m_Hero = new MultiDirectionBarBackFilter();

        public void ClearIngredientFilter() => m_Ingredient = new MultiDirectionBarBackFilter();

        public void ClearDescriptionFilter() => m_Description = new MultiDirectionDescriptionFilter();

        #endregion

        #region Filtering

        /// <summary>
        /// The drinks of the collection that pass, in the collection's order
        /// </summary>
        public DrinkCollection Filter(DrinkCollection drinks)
        {
            // With no context, every flavor condition applies.
            return Filter(drinks, null);
        }

        /// <summary>
        /// The drinks of the collection that pass, worked out on a worker thread
        /// </summary>
        /// <param name="context">flavors that intersect its DescriptionInclusiveSet are not filtered on (null: all are)</param>
        public Task<DrinkCollection> FilterAsync(DrinkCollection drinks, FilterExecutionContext context)
        {
            // The filter isn't copied before the task runs, so adding or clearing conditions
            // before the task finishes can change what it reads.
            return Task.Run(() => Filter(drinks, context));
        }

        public DrinkCollection Filter(DrinkCollection drinks, FilterExecutionContext context)
        {
            // A null collection yields an empty collection, never null.
            DrinkCollection result = new DrinkCollection();
            if (drinks == null)
            {
                return result;
            }

            // Worked out once per call and shared by every drink below.
            MultiDirectionDescriptionFilter descriptions = GetExecutedDescriptionFilter(context);
            foreach (IDrink drink in (IEnumerable<IDrink>)drinks)
            {
                if (IsPassing(drink, descriptions))
                {
                    result.Add(drink);
                }
            }
            return result;
        }

        /// <summary>
        /// Whether the drink meets every condition of the filter
        /// </summary>
        public bool IsPassing(IDrink drink)
        {
            // A null drink fails. This overload applies every flavor condition, with no context to
            // prune them.
            return drink != null && IsPassing(drink, m_Description);
        }

        private bool IsPassing(IDrink drink, MultiDirectionDescriptionFilter descriptions)
        {
            // Flags are checked first. Each lambda runs only when its flag is set, so
            // drink.DrinkPack and drink.UserData are read only then.
            if (!IsFlagPassing(m_InStock, () => drink.UserCanCreate)
                || !IsFlagPassing(m_Bookmark, () => drink.UserData.IsBookmarked)
                || !IsFlagPassing(m_Owned, () => drink.DrinkPack.IsOwnedByUser)
                || !IsFlagPassing(m_CustomRecipe, () => drink.DrinkPack.Type == DrinkPackType.Custom))
            {
                return false;
            }

            // Each category runs only when set, in this order, and the first failure returns
            // false. Hero and ingredient lists and flavor scoring are therefore worked out only
            // for drinks that pass the checks before them.
            if (m_Pack.HasValue && !IsPassing(m_Pack, x => x.Equals(drink.DrinkPack.ContextKey)))
                return false;

            if (m_Type.HasValue && !IsPassing(m_Type, x => x == drink.Type.ID))
                return false;

            if (m_Temp.HasValue && !IsPassing(m_Temp, x => x == drink.Temperature.ID))
                return false;

            // A drink passes on its own color or on its parent's: color 12 with parent 3 matches
            // an inclusive 3, and an exclusive 3 rejects it.
            if (m_Color.HasValue && !IsPassing(m_Color, x => x == drink.Color.ID || (drink.Color.HasParent && x == drink.Color.ParentColorID.Value)))
                return false;

            if (m_Strength.HasValue)
            {
                // The proof comes from the instructions' score set, not from drink.ScoreSet, which
                // the flavor check uses.
                float proof = drink.Instructions.ScoreSet[ScoreSet.TAG_PROOF].GetValueOrDefault();
                if (!IsPassing(m_Strength, x => x.IsWithinRange(proof)))
                    return false;
            }

            if (m_Size.HasValue)
            {
                float ounces = drink.Instructions.ConsumedSizeOunces;
                if (!IsPassing(m_Size, x => x.IsWithinRange(ounces)))
                    return false;
            }

            if (m_Hero.HasValue)
            {
                List<int> heroes = drink.Instructions.GetHeroes(false).Select(x => x.ID).ToList();
                // Hero values use Or, as set by AddInclusiveHeroOr: a filter of {5, 9} passes a
                // drink whose heroes are {9}.
                if (!IsPassing(m_Hero, x => heroes.Contains(x)))
                    return false;
            }

            if (m_Ingredient.HasValue)
            {
                // Built per drink, and only for drinks that reached this check.
                List<int> ingredients = drink.Instructions.ExtractIngredients(false, true).Select(x => x.ID).ToList();
                if (!IsPassing(m_Ingredient, x => ingredients.Contains(x)))
                    return false;
            }

            // Uses the descriptions argument, not m_Description, so flavors pruned by the context
            // are not checked.
            if (descriptions.HasValue)
            {
                ScoreSet scores = drink.ScoreSet;
                if (!IsPassing(descriptions, x => DescriptionLaboratory.IsDescribing(x, scores)))
                    return false;
            }

            if (m_Name.HasValue && !IsPassing(m_Name, x => IsNameMatching(drink, x)))
                return false;

            if (m_DateAdded.HasValue && !IsPassing(m_DateAdded, x => x.Contains(drink.DateAdded)))
                return false;

            return true;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// An unset flag passes without calling hasIt. Inclusive needs hasIt() to be true, and
        /// Exclusive needs it to be false.
        /// </summary>
        private static bool IsFlagPassing(FilterDirection? flag, Func<bool> hasIt)
        {
            if (!flag.HasValue)
            {
                return true;
            }
            return flag.Value == FilterDirection.Inclusive ? hasIt() : !hasIt();
        }

        /// <summary>
        /// Or: one value must match; And: all must. Exclusive values turn it round.
        /// </summary>
        private static bool IsMatching<T>(List<T> values, FilterOperator o, Func<T, bool> matches)
        {
            // On an empty list All gives true and Any gives false, so an empty And list passes
            // every drink and an empty Or list passes none.
            return o == FilterOperator.And ? values.All(matches) : values.Any(matches);
        }

        private static bool IsPassing<T>(SingleDirectionFilter<List<T>> filter, Func<T, bool> matches)
        {
            bool matching = IsMatching(filter.Values, filter.Operator, matches);
            // Exclusive inverts the whole match. Exclusive Or over {a, b} rejects a drink matching
            // either value, while Exclusive And rejects only a drink matching both.
            return filter.Direction == FilterDirection.Inclusive ? matching : !matching;
        }

        private static bool IsPassing<T>(MultiDirectionFilter<List<T>> filter, Func<T, bool> matches)
        {
            // The inclusive side must match and the exclusive side must not, so a drink that
            // matches values on both sides fails.
            if (filter.IsInclusive && !IsMatching(filter.InclusiveValues, filter.InclusiveOperator, matches))
            {
                return false;
            }
            if (filter.IsExclusive && IsMatching(filter.ExclusiveValues, filter.ExclusiveOperator, matches))
            {
                return false;
            }
            return true;
        }

        private static bool IsNameMatching(IDrink drink, string text)
        {
            // A null Name or AltNames is skipped, and AltNames is searched as one string,
            // case-insensitively.
            return (drink.Name != null && drink.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                || (drink.AltNames != null && drink.AltNames.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// The description filter without the flavors the execution context leaves out
        /// </summary>
        private MultiDirectionDescriptionFilter GetExecutedDescriptionFilter(FilterExecutionContext context)
        {
            // Without a context set or a flavor condition, the field itself is returned, not a
            // copy.
            if (context?.DescriptionInclusiveSet == null || !m_Description.HasValue)
            {
                return m_Description;
            }

            MultiDirectionDescriptionFilter filter = new MultiDirectionDescriptionFilter();
            // Operators are copied so the surviving flavors combine as before.
            filter.InclusiveOperator = m_Description.InclusiveOperator;
            filter.ExclusiveOperator = m_Description.ExclusiveOperator;
            // A flavor whose ScoreSetWithRange intersects the context's DescriptionInclusiveSet is
            // dropped; a null side stays null.
            filter.InclusiveValues = m_Description.InclusiveValues?.Where(x => !x.ScoreSetWithRange.Intersects(context.DescriptionInclusiveSet)).ToList();
            filter.ExclusiveValues = m_Description.ExclusiveValues?.Where(x => !x.ScoreSetWithRange.Intersects(context.DescriptionInclusiveSet)).ToList();
            // A side pruned to nothing becomes null, so it counts as unset rather than as an empty
            // list.
            if (filter.InclusiveValues?.Count == 0)
                filter.InclusiveValues = null;
            if (filter.ExclusiveValues?.Count == 0)
                filter.ExclusiveValues = null;
            return filter;
        }

        private static bool? GetInclusiveFlag(FilterDirection? flag)
        {
            if (!flag.HasValue)
            {
                return null;
            }
            return flag.Value == FilterDirection.Inclusive;
        }

        private static List<T> GetInclusiveValues<T>(SingleDirectionFilter<List<T>> filter)
        {
            // Exclusive values are not returned, and the returned list is a copy.
            return filter.HasValue && filter.Direction == FilterDirection.Inclusive ? new List<T>(filter.Values) : null;
        }

        private static List<T> CopyOf<T>(List<T> values)
        {
            return values == null ? null : new List<T>(values);
        }

        private static int CountValues<T>(SingleDirectionFilter<List<T>> filter)
        {
            return filter.Values?.Count ?? 0;
        }

        private static int CountValues<T>(MultiDirectionFilter<List<T>> filter)
        {
            return (filter.InclusiveValues?.Count ?? 0) + (filter.ExclusiveValues?.Count ?? 0);
        }

        #endregion
    }
}
