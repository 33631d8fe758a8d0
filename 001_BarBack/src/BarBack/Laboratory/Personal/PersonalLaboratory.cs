/*
 * Produces the app's randomized personal touches: welcome headings and subtexts picked by holiday,
 * weekday and time of day, themed recipe collections, random drink image properties, a short prose
 * summary of a drink, and rotating button captions. Every collection is built the same way: a
 * DrinkFilter gets one inclusive criterion for its theme, plus an in-stock criterion when the
 * user's preference asks for it, and is wrapped in a RecipeSet. Callers then run ExecuteFilter and
 * compare the filtered count with COLLECTION_SIZE_MIN. Drink summaries take two passes:
 * CreateDrinkSummary fills a PersonalDrinkSummary with one sentence per part type, and
 * GenerateDrinkSummary picks, orders and trims those parts. All state is static, and picks depend
 * on DateTime.Now and MathUtility's random helpers, so repeated calls give different results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BarBack.Common.Adapter;
using BarBack.Common.Class;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Score;
using BarBack.Laboratory.Description;
using BarBack.Laboratory.Image.DrinkBuilder;
using BarBack.Page.Recipe;
using BarBack.Storage;
using BarBack.Utility;

namespace BarBack.Laboratory.Personal
{
    /// <summary>
    /// Holds no instance state; the four static fields at the end are the only shared values, and
    /// the collection and summary code reads them as fixed limits.
    /// </summary>
    public static class PersonalLaboratory
    {
        /// <summary>
        /// Builds the welcome in tiers, and each tier is tried only when the one before it produced
        /// null. The order is a holiday greeting, then (behind a 0.33 probability check) a
        /// weekday-and-time message or a plain time-of-day message, then a general quip, then a
        /// fixed pair. A holiday always wins because it is checked first.
        /// </summary>
        public static PersonalText GenerateWelcomeMessage()
        {
            PersonalText welcomeMessage = GetPersonalTextIfHoliday();

            // The probability check guards the whole date-and-time tier. On roughly two thirds of
            // non-holiday calls those messages are skipped, even when the clock falls inside one
            // of their slots.
            if (welcomeMessage == null && MathUtility.Probability(0.33f))
            {
                welcomeMessage = GetPersonalTextForDateAndTime();
                // The date-and-time helper only covers Friday-through-Sunday slots, so on other
                // days it comes back empty and the broader time-of-day set is tried next.
                if (welcomeMessage == null)
                    welcomeMessage = GetPersonalTextForTime();
            }

            // The general quip list is not tied to date or time, so it catches every case the
            // earlier tiers left empty.
            if (welcomeMessage == null)
                welcomeMessage = GetPersonalTextGeneral();

            // Last-resort pair, used only when every helper above yields null.
            if (welcomeMessage == null)
                welcomeMessage = new PersonalText("Hello World", "Time for a drink");

            return welcomeMessage;
        }

        /// <summary>
        /// Builds the all-in-stock collection, runs its filter, and reports success when at least
        /// COLLECTION_SIZE_MIN (3) recipes remain. The out value is assigned even when the method
        /// returns false, so callers can still inspect the collection.
        /// </summary>
        public static bool TryGenerateInStockCollection(DrinkCollection drinkCollection, out PersonalDrinkCollection personalDrinkCollection)
        {
            personalDrinkCollection = BuildCollectionFromInStock(drinkCollection);
            // ExecuteFilter has to run before FilteredCollection is read, because the builders
            // only configure the filter and never run it.
            personalDrinkCollection.Recipes.ExecuteFilter();
            return personalDrinkCollection.Recipes.FilteredCollection.Count >= COLLECTION_SIZE_MIN;
        }

        /// <summary>
        /// Same pattern as the in-stock variant, but over the recently-added window. For example, 2
        /// matching recipes return false and 3 return true.
        /// </summary>
        public static bool TryGenerateRecentlyAddedCollection(DrinkCollection drinkCollection, out PersonalDrinkCollection personalDrinkCollection)
        {
            personalDrinkCollection = BuildCollectionFromRecentlyAdded(drinkCollection);
            personalDrinkCollection.Recipes.ExecuteFilter();
            return personalDrinkCollection.Recipes.FilteredCollection.Count >= COLLECTION_SIZE_MIN;
        }

        /// <summary>
        /// Fills a list of up to count themed collections. Featured packs are added first without
        /// conditions. The remaining slots are drawn from six shuffled theme pools chosen by a die
        /// roll, and each pool is consumed from the front so no theme repeats. The result can hold
        /// fewer than count entries when the pools run dry. It can also hold more than count when
        /// there are more featured packs than count, because the loop never runs then.
        /// </summary>
        public static List<PersonalDrinkCollection> GenerateCollections(DrinkCollection drinkCollection, int count)
        {
            List<PersonalDrinkCollection> results = new List<PersonalDrinkCollection>();
            // The description pool is the flavor descriptions marked for collection use.
            List<ScoredDescription> descriptions = DescriptionLaboratory.GetDescriptions<ScoredDescription>(DescriptionType.Flavor, DescriptionPurpose.Collections);
            List<BarBackDrinkType> drinkTypes = FlyweightManager.GetBarBackFlyweight<BarBackDrinkType>().GetAll();
            // Only top-level colors, those without a parent, become themes, so a color that sits
            // under another one gets no collection of its own.
            List<BarBackDrinkColor> drinkColors = FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>().GetAll().Where(x => !x.HasParent).ToList();
            // A pack qualifies only when the user owns it and its model is marked released.
            List<BarBackDrinkPackContext> drinkPackContexts = FlyweightManager.GetContextFlyweight<BarBackDrinkPackContext, BarBackDrinkPack>().GetAll().Where(x => x.IsOwnedByUser && x.Model.IsReleased).ToList();
            // The spirit pool is the ingredients found under the eight listed base-spirit tags.
            List<BarBackIngredient> spirits = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>
            {
                BarBackIngredient.TAG_BOURBON,
                BarBackIngredient.TAG_GIN,
                BarBackIngredient.TAG_LIGHT_RUM,
                BarBackIngredient.TAG_GOLD_RUM,
                BarBackIngredient.TAG_SILVER_TEQUILA,
                BarBackIngredient.TAG_GOLD_TEQUILA,
                BarBackIngredient.TAG_VODKA,
                BarBackIngredient.TAG_SCOTCH
            });
            // The mixer pool is built the same way from four tags.
            List<BarBackIngredient> mixers = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>
            {
                BarBackIngredient.TAG_CRANBERRY_JUICE,
                BarBackIngredient.TAG_ORANGE_JUICE,
                BarBackIngredient.TAG_COLA,
                BarBackIngredient.TAG_CHAMPAGNE
            });

            // Each pool is shuffled once here, so the loop below can take element 0 and remove it.
            // That gives a random order in which no theme is drawn twice.
            descriptions.Shuffle();
            drinkTypes.Shuffle();
            drinkColors.Shuffle();
            spirits.Shuffle();
            mixers.Shuffle();
            drinkPackContexts.Shuffle();

            // Relevant or new packs are featured. Reassigning drinkPackContexts leaves only the
            // other packs in the pool, so the random loop can't pick a featured pack a second
            // time.
            List<BarBackDrinkPackContext> featuredPacks = drinkPackContexts.Where(x => x.IsRelevant || x.IsNew).ToList();
            drinkPackContexts = drinkPackContexts.Where(x => !x.IsRelevant && !x.IsNew).ToList();
            // Featured packs go in whatever their filtered size is. Random themes further down
            // must pass a size check first.
            foreach (BarBackDrinkPackContext pack in featuredPacks)
            {
                PersonalDrinkCollection collection = BuildCollection(drinkCollection, pack);
                collection.Recipes.ExecuteFilter();
                results.Add(collection);
            }

            // The loop re-reads results.Count on each pass instead of counting iterations, because
            // a pass can add nothing: the rolled pool may be empty, the pack check may fail, or
            // the theme may have too few recipes. Example: with count 6 and 2 featured packs, i
            // starts at 2 and rolling continues until 4 more collections have been added or the
            // pools are exhausted.
            for (int i = results.Count; i < count; i = results.Count)
            {
                // This exit is the only way out when count can't be reached. Once every pool is
                // empty, no roll can ever produce a collection again.
                if (descriptions.Count == 0 && drinkTypes.Count == 0 && drinkPackContexts.Count == 0
                    && spirits.Count == 0 && mixers.Count == 0 && drinkColors.Count == 0)
                    break;

                PersonalDrinkCollection collection = null;
                // The roll selects one pool: 1 description, 2 drink type, 3 pack, 4 spirit, 5
                // mixer, 6 color. If the selected pool is empty, the pass adds nothing and the
                // loop rolls again.
                int roll = MathUtility.RollDice(1);

                // Taking index 0 after the shuffle and removing it right away means this
                // description is gone from the pool whether or not its collection passes the size
                // check.
                if (descriptions.Count > 0 && roll == 1)
                {
                    ScoredDescription description = descriptions[0];
                    descriptions.RemoveAt(0);
                    collection = BuildCollection(drinkCollection, description);
                }
                // Each later branch also requires collection == null, so at most one theme is
                // consumed per pass.
                if (collection == null && drinkTypes.Count > 0 && roll == 2)
                {
                    BarBackDrinkType drinkType = drinkTypes[0];
                    drinkTypes.RemoveAt(0);
                    collection = BuildCollection(drinkCollection, drinkType);
                }
                if (collection == null && drinkPackContexts.Count > 0 && roll == 3)
                {
                    BarBackDrinkPackContext pack = drinkPackContexts[0];
                    drinkPackContexts.RemoveAt(0);
                    // The pack has already been removed, so a failed check discards it for good.
                    // The probability argument is 1 with no featured packs, 0.5 with one, and 0 or
                    // less with two or more, which cuts down extra pack collections when packs are
                    // already featured.
                    if (MathUtility.Probability(1 - featuredPacks.Count * 0.5f))
                        collection = BuildCollection(drinkCollection, pack);
                }
                // Spirit and mixer themes both go through the ingredient overload, which filters
                // on recipes containing that one ingredient.
                if (collection == null && spirits.Count > 0 && roll == 4)
                {
                    BarBackIngredient spirit = spirits[0];
                    spirits.RemoveAt(0);
                    collection = BuildCollection(drinkCollection, spirit);
                }
                if (collection == null && mixers.Count > 0 && roll == 5)
                {
                    BarBackIngredient mixer = mixers[0];
                    mixers.RemoveAt(0);
                    collection = BuildCollection(drinkCollection, mixer);
                }
                if (collection == null && drinkColors.Count > 0 && roll == 6)
                {
                    BarBackDrinkColor drinkColor = drinkColors[0];
                    drinkColors.RemoveAt(0);
                    collection = BuildCollection(drinkCollection, drinkColor);
                }

                // A null collection here means the roll hit an empty pool or the pack check
                // failed, so nothing is filtered or added.
                if (collection != null)
                {
                    collection.Recipes.ExecuteFilter();
                    // Random themes need more than COLLECTION_SIZE_MIN recipes, which is at least
                    // 4 with the value 3. The Try methods accept exactly 3. A theme that falls
                    // short has still been removed from its pool.
                    if (collection.Recipes.FilteredCollection.Count > COLLECTION_SIZE_MIN)
                        results.Add(collection);
                }
            }

            return results;
        }

        /// <summary>
        /// Assembles random properties for a drink picture: a serving glass, a color with optional
        /// layering and opacity, optional garnishes, ice and bubbles. None of it is derived from an
        /// actual recipe.
        /// </summary>
        public static DrinkBuilderImageProperties CreateRandomDrinkImage()
        {
            BarBackFlyweight<BarBackDrinkColor> drinkColorFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>();
            BarBackFlyweight<BarBackGlass> glassFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackGlass>();
            BarBackFlyweight<BarBackIngredient> ingredientFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>();
            BarBackFlyweight<BarBackIngredientType> ingredientTypeFlyweight = FlyweightManager.GetBarBackFlyweight<BarBackIngredientType>();
            DrinkBuilderImageProperties properties = new DrinkBuilderImageProperties();
            BarBackGlass glass;

            // Rerolls until the glass tag is not one of the mixing tin, mixing glass or blender
            // tags. The flyweight must contain at least one other glass, or the loop never ends.
            do
            {
                glass = glassFlyweight.GetRandom();
            }
            while (glass.Tag.Equals(BarBackGlass.TAG_MIXING_TIN)
                || glass.Tag.Equals(BarBackGlass.TAG_MIXING_GLASS)
                || glass.Tag.Equals(BarBackGlass.TAG_BLENDER));

            // The color is drawn from every color in the flyweight, parent and child alike, unlike
            // the collection themes, which keep only top-level colors.
            BarBackDrinkColor color = drinkColorFlyweight.GetRandom();
            properties.Color = color;
            // Layering needs a second hex value, a glass under 4 ounces, and then a coin flip. For
            // example, a 2 oz glass with a two-hex color layers about half the time, while an 8 oz
            // glass never layers.
            if (color.Hex2 != null && glass.SizeOunces < 4 && MathUtility.FlipCoin())
                properties.IsColorLayered = true;
            // Opacity is drawn with probability 0.2 here, and it has to be set before IsBubbly is
            // computed below.
            if (MathUtility.Probability(0.2f))
                properties.IsColorOpaque = true;

            // Both lists start empty so readers never see null. Rims stays empty in this method,
            // and Garnishes is replaced only when the garnish branch runs.
            properties.Garnishes = new List<IDrinkBuilderImageKeySource>();
            properties.Rims = new List<IDrinkBuilderImageKeySource>();
            // Garnishes appear on about 0.66 of images.
            if (MathUtility.Probability(0.66f))
            {
                // A probe ingredient carrying the garnish ingredient type's ID is the query object
                // passed to GetByObject, which supplies the candidate garnishes.
                BarBackIngredient searchForGarnish = new(ingredientTypeFlyweight.GetByTag(BarBackIngredientType.TAG_GARNISH).ID, true);
                List<BarBackIngredient> garnishes = ingredientFlyweight.GetByObject(searchForGarnish);
                List<BarBackIngredient> results = new List<BarBackIngredient>();
                // Each pass draws a random garnish and keeps it only if no kept garnish shares its
                // tag; a duplicate draw still uses up the pass. The first pass always keeps one,
                // because the list is empty then. Looping continues while four or fewer are kept
                // and a 0.33 check passes, so the result holds between one and five garnishes.
                do
                {
                    BarBackIngredient garnish = garnishes.SelectRandomFromList();
                    if (!results.Any(x => x.Tag.Equals(garnish.Tag)))
                        results.Add(garnish);
                } while (results.Count <= 3 && MathUtility.Probability(0.33f));

                properties.Garnishes = new List<IDrinkBuilderImageKeySource>(results);
            }

            // The glass is set only now; until here it was held in the local variable that the
            // size check above used.
            properties.Glass = glass;
            // Ice appears with probability 0.8. Bubbles need a non-opaque color and then a 0.2
            // check, so about 0.8 × 0.2 = 0.16 of images are bubbly.
            properties.HasIce = MathUtility.Probability(0.8f);
            properties.IsBubbly = !properties.IsColorOpaque && MathUtility.Probability(0.2f);

            return properties;
        }

        // attempts to come up with a personalized text that summarizes a drink
        public static string GenerateDrinkSummary(IDrink drink)
        {
            // A null drink, or a null summary, gives an empty string instead of an exception.
            if (drink == null)
                return string.Empty;

            PersonalDrinkSummary summary = CreateDrinkSummary(drink);
            if (summary == null)
                return string.Empty;

            // parts is the working list of part types still eligible for the middle of the text.
            // Entries are removed as they are used or skipped, so each type is considered at most
            // once.
            List<PersonalDrinkSummaryPartType> parts = summary.GetPartTypes();
            string summaryText = string.Empty;

            // start off with the name, if it has one
            if (summary.TryGetPart(PersonalDrinkSummaryPartType.Name, out string nameText))
            {
                summaryText += nameText;
                // Name is removed so the random loop can't append it a second time.
                parts.Remove(PersonalDrinkSummaryPartType.Name);
            }

            // remove flavor if it exists in the list of parts - it's used at the end of the string
            if (parts.Contains(PersonalDrinkSummaryPartType.Flavor))
                parts.Remove(PersonalDrinkSummaryPartType.Flavor);

            // while there are still parts to be written and the character count is less than the cap, add more parts
            int gatherAttempts = 0;
            // The attempt budget comes from GetRandomInt with bounds 3 and min(parts.Count, 5).
            // With few parts left, the upper bound can fall below 3.
            int maxGatherAttempts = MathUtility.GetRandomInt(3, Math.Min(parts.Count, 5));
            // Parts keep being added while any remain and the text is under 128 characters, as
            // long as either the budget isn't spent or the text is still under 64. Length is
            // checked before appending, so one part can push the text past 128. Example: with a
            // 40-character name and the budget used up, parts are still drawn until the text
            // reaches 64 or the parts run out.
            while (parts.Count > 0 && summaryText.Length < SUMMARY_MAX_TEXT_LENGTH && (gatherAttempts < maxGatherAttempts || summaryText.Length < SUMMARY_MIN_TEXT_LENGTH))
            {
                // A random pick from the remaining types makes the sentence order differ between
                // calls.
                PersonalDrinkSummaryPartType type = parts.SelectRandomFromList();
                parts.Remove(type);

                gatherAttempts++;
                // Placeholder parts stored with empty text by the combined sentences count as an
                // attempt but add nothing, because of the IsNullOrEmpty test.
                if (summary.TryGetPart(type, out string partText) && !string.IsNullOrEmpty(partText))
                {
                    // Pack, type, temperature and drink-unit sentences each go through their own
                    // coin flip, and a failed flip drops the sentence even though it exists. The
                    // draw still counts against the attempt budget.
                    if ((type == PersonalDrinkSummaryPartType.Pack && MathUtility.FlipCoin())
                        || (type == PersonalDrinkSummaryPartType.Type && MathUtility.FlipCoin())
                        || (type == PersonalDrinkSummaryPartType.Temp && MathUtility.FlipCoin())
                        || (type == PersonalDrinkSummaryPartType.DrinkUnit && MathUtility.FlipCoin()))
                    {
                        continue;
                    }
                    // Each part is joined with one space. The name sentence ends with a period, so
                    // the parts read as consecutive sentences.
                    summaryText += " " + partText;
                }
            }

            // make sure to include flavor if it exists
            if (summary.TryGetPart(PersonalDrinkSummaryPartType.Flavor, out string flavorText))
            {
                // Flavor is appended after the loop regardless of the length bounds, so it always
                // closes the text and can carry it past 128 characters.
                summaryText += " " + flavorText;
            }

            return summaryText;
        }

        // builds a DrinkCollection with one theme (description)
        public static PersonalDrinkCollection BuildCollection(DrinkCollection drinkCollection, ScoredDescription description)
        {
            // With no drink collection, the result has null recipes and a null title, and no
            // filter is built.
            if (drinkCollection == null)
                return new PersonalDrinkCollection(PersonalDrinkCollectionType.Description, null, (string)null);

            // Every overload has this shape: one inclusive criterion for the theme, an in-stock
            // criterion when PreferenceManager has it on by default, and a RecipeSet wrapping
            // both. The filter is not run here; callers call ExecuteFilter.
            DrinkFilter filter = new DrinkFilter();
            filter.AddInclusiveDescription(description);
            if (PreferenceManager.IsInStockFilterOnByDefault)
                filter.AddInclusiveInStock();
            RecipeSet recipes = new RecipeSet(drinkCollection, filter);
            // The description's text becomes the collection title.
            return new PersonalDrinkCollection(PersonalDrinkCollectionType.Description, recipes, description.Text);
        }

        // builds a DrinkCollection with one theme (drink type)
        public static PersonalDrinkCollection BuildCollection(DrinkCollection drinkCollection, BarBackDrinkType type)
        {
            // A null type or null drink collection gives a result with no recipes and no title.
            if (type == null || drinkCollection == null)
                return new PersonalDrinkCollection(PersonalDrinkCollectionType.DrinkType, null, null);

            DrinkFilter filter = new DrinkFilter();
            filter.AddInclusiveType(type);
            if (PreferenceManager.IsInStockFilterOnByDefault)
                filter.AddInclusiveInStock();
            RecipeSet recipes = new RecipeSet(drinkCollection, filter);
            // The drink type's name is used unchanged as the title.
            return new PersonalDrinkCollection(PersonalDrinkCollectionType.DrinkType, recipes, type.Name);
        }

        // builds a DrinkCollection with one theme (drink color)
        public static PersonalDrinkCollection BuildCollection(DrinkCollection drinkCollection, BarBackDrinkColor color)
        {
            // A null color or null drink collection gives a result with no recipes and no title.
            if (color == null || drinkCollection == null)
                return new PersonalDrinkCollection(PersonalDrinkCollectionType.DrinkType, null, null);

            DrinkFilter filter = new DrinkFilter();
            filter.AddInclusiveColor(color);
            if (PreferenceManager.IsInStockFilterOnByDefault)
                filter.AddInclusiveInStock();
            RecipeSet recipes = new RecipeSet(drinkCollection, filter);
            // The title appends " colored" to the color name, so a color named Red is titled "Red
            // colored".
            return new PersonalDrinkCollection(PersonalDrinkCollectionType.Color, recipes, color.Name + " colored");
        }

        // builds a DrinkCollection with one theme (ingredient)
        public static PersonalDrinkCollection BuildCollection(DrinkCollection drinkCollection, BarBackIngredient ing)
        {
            // A null ingredient or null drink collection gives a result with no recipes and no
            // title.
            if (ing == null || drinkCollection == null)
                return new PersonalDrinkCollection(PersonalDrinkCollectionType.DrinkType, null, null);

            DrinkFilter filter = new DrinkFilter();
            // The single theme ingredient goes through the AND form of the ingredient criterion.
            // The title becomes "Made with " plus its name, for example "Made with Gin".
            filter.AddInclusiveIngredientAnd(ing);
            if (PreferenceManager.IsInStockFilterOnByDefault)
                filter.AddInclusiveInStock();
            RecipeSet recipes = new RecipeSet(drinkCollection, filter);
            return new PersonalDrinkCollection(PersonalDrinkCollectionType.Ingredient, recipes, "Made with " + ing.Name);
        }

        // builds a DrinkCollection with one theme (drink pack)
        public static PersonalDrinkCollection BuildCollection(DrinkCollection drinkCollection, BarBackDrinkPackContext pack)
        {
            // A null pack or null drink collection gives a result with no recipes and no title.
            if (pack == null || drinkCollection == null)
                return new PersonalDrinkCollection(PersonalDrinkCollectionType.DrinkPack, null, null);

            DrinkFilter filter = new DrinkFilter();
            filter.AddInclusivePack(pack);
            if (PreferenceManager.IsInStockFilterOnByDefault)
                filter.AddInclusiveInStock();
            RecipeSet recipes = new RecipeSet(drinkCollection, filter);
            // A null pack model name becomes an empty title instead of null.
            return new PersonalDrinkCollection(PersonalDrinkCollectionType.DrinkPack, recipes, pack.Model.Name ?? "");
        }

        // builds a DrinkCollection that contains all in-stock recipes
        public static PersonalDrinkCollection BuildCollectionFromInStock(DrinkCollection drinkCollection)
        {
            if (drinkCollection == null)
                return new PersonalDrinkCollection(PersonalDrinkCollectionType.DrinkType, null, null);

            DrinkFilter filter = new DrinkFilter();
            // In stock is the theme itself here, so this criterion is added without consulting the
            // preference.
            filter.AddInclusiveInStock();
            if (PreferenceManager.IsInStockFilterOnByDefault)
                filter.AddInclusiveInStock();
            RecipeSet recipes = new RecipeSet(drinkCollection, filter);
            return new PersonalDrinkCollection(PersonalDrinkCollectionType.InStock, recipes, "In stock");
        }

        // builds a DrinkCollection that contains recently added recipes
        public static PersonalDrinkCollection BuildCollectionFromRecentlyAdded(DrinkCollection drinkCollection)
        {
            if (drinkCollection == null)
                return new PersonalDrinkCollection(PersonalDrinkCollectionType.RecentlyAdded, null, null);

            DrinkFilter filter = new DrinkFilter();
            // The date range ends now and starts at the date ManipulateDate returns with
            // -RECENTLY_ADDED_MAX_DAYS (14) as its last argument. Recipes are matched through the
            // date-added criterion.
            filter.AddInclusiveDateAdded(new DateRange(DateUtility.ManipulateDate(DateTime.Now, 0, 0, -RECENTLY_ADDED_MAX_DAYS), DateTime.Now));
            if (PreferenceManager.IsInStockFilterOnByDefault)
                filter.AddInclusiveInStock();
            RecipeSet recipes = new RecipeSet(drinkCollection, filter);
            return new PersonalDrinkCollection(PersonalDrinkCollectionType.RecentlyAdded, recipes, "Recently viewed");
        }

        /// <summary>
        /// Fills one sentence per part type. A combined sentence may be chosen first, and it
        /// registers the part it absorbs with empty text. The HasPart checks below then skip
        /// writing that part again, and GenerateDrinkSummary skips the empty text.
        /// </summary>
        private static PersonalDrinkSummary CreateDrinkSummary(IDrink drink)
        {
            PersonalDrinkSummary summary = new();
            // The view model supplies formatted labels. This method reads only its drink-unit
            // label, to decide whether the size-and-strength sentence is allowed.
            RecipeViewModel viewModel = RecipeViewModelAdapter.ToViewModel(drink);

            // With probability 0.33 a size-and-type sentence is used. Otherwise a coin flip may
            // choose a size-and-strength sentence, but only when the drink-unit label is not
            // exactly "1". When the label allows it, that is about 0.67 × 0.5 ≈ 0.34 of calls.
            if (MathUtility.Probability(0.33f))
                AddDrinkSummaryPartTypeSize(summary, drink);
            else if (MathUtility.FlipCoin() && !viewModel.DrinkUnitAmountLabel.Equals("1"))
                AddDrinkSummaryPartSizeStrength(summary, drink);

            // Neither combined sentence sets Name, so this branch runs on every call.
            if (!summary.HasPart(PersonalDrinkSummaryPartType.Name))
                AddDrinkSummaryPartName(summary, drink);

            // Size is skipped whenever a combined sentence ran, because both of them write under
            // Size.
            if (!summary.HasPart(PersonalDrinkSummaryPartType.Size))
                AddDrinkSummaryPartSize(summary, drink);

            if (!summary.HasPart(PersonalDrinkSummaryPartType.Type))
                AddDrinkSummaryPartType(summary, drink);

            if (!summary.HasPart(PersonalDrinkSummaryPartType.Flavor))
                AddDrinkSummaryPartFlavor(summary, drink);

            if (!summary.HasPart(PersonalDrinkSummaryPartType.Strength))
                AddDrinkSummaryPartStrength(summary, drink);

            if (!summary.HasPart(PersonalDrinkSummaryPartType.Temp))
                AddDrinkSummaryPartTemp(summary, drink);

            // Pack sentences are written only for drinks whose pack is a store item, so Pack can
            // be missing from the summary altogether.
            if (!summary.HasPart(PersonalDrinkSummaryPartType.Pack) && drink.DrinkPack.IsStoreItem)
                AddDrinkSummaryPartPack(summary, drink);

            // Hero comes last here, but that order doesn't matter, because GenerateDrinkSummary
            // reorders the parts at random.
            if (!summary.HasPart(PersonalDrinkSummaryPartType.Hero))
                AddDrinkSummaryPartHero(summary, drink);

            return summary;
        }

        /// <summary>
        /// Writes one sentence mixing size and alcohol strength under the Size part, and stores an
        /// empty Strength placeholder. That placeholder stops CreateDrinkSummary from writing a
        /// separate strength sentence.
        /// </summary>
        private static void AddDrinkSummaryPartSizeStrength(PersonalDrinkSummary summary, IDrink drink)
        {
            RangedDescription sizeDescription = DescriptionLaboratory.GetDisplaySizeDescription(drink.Instructions.ConsumedSizeOunces);
            // The proof score from the drink's score set is mapped to a strength description;
            // GetValueOrDefault supplies the value used when none is stored.
            ScoredDescription strengthDescription = DescriptionLaboratory.GetDisplayStrengthDescription(drink.Instructions.ScoreSet[ScoreSet.TAG_PROOF].GetValueOrDefault());
            RecipeViewModel viewModel = RecipeViewModelAdapter.ToViewModel(drink);
            // Description words are lower-cased because they sit mid-sentence, as in "A
            // medium-sized, strong cocktail." when the descriptions read Medium and Strong.
            string size = sizeDescription.Text.ToLower();
            string strength = strengthDescription.Text.ToLower();
            List<string> texts;

            texts = new List<string>
            {
                $"This is a {size}-sized drink with about {viewModel.StrengthPercentLabel} alcohol.",
                $"A {size}-sized, {strength} cocktail.",
                $"{viewModel.StrengthPercentLabel} of this {size}-sized cocktail is pure alcohol. That's {strength}.",
                $"{viewModel.StrengthPercentLabel} of the {viewModel.SizeAmountLabel} in this cocktail is pure alcohol.",
                $"At {viewModel.StrengthProofLabel}, most would consider this {size}-sized drink {strength}."
            };

            // The combined sentence is stored as Size; the empty Strength text is drawn in
            // GenerateDrinkSummary but never appended.
            summary.AddPart(PersonalDrinkSummaryPartType.Size, texts.SelectRandomFromList());
            summary.AddPart(PersonalDrinkSummaryPartType.Strength, string.Empty);
        }

        /// <summary>
        /// Same placeholder scheme: the size-and-type sentence is stored as Size, and Type gets an
        /// empty placeholder so no separate type sentence is written.
        /// </summary>
        private static void AddDrinkSummaryPartTypeSize(PersonalDrinkSummary summary, IDrink drink)
        {
            string type = drink.Type.Name.ToLower();
            RangedDescription sizeDescription = DescriptionLaboratory.GetDisplaySizeDescription(drink.Instructions.ConsumedSizeOunces);
            RecipeViewModel viewModel = RecipeViewModelAdapter.ToViewModel(drink);
            string size = sizeDescription.Text.ToLower();
            List<string> texts;

            texts = new List<string>
            {
                $"A {size}-sized, {type}-type recipe.",
                $"A {size}-sized cocktail under the {type} category.",
                $"A {viewModel.SizeAmountLabel} {type}.",
                $"A {viewModel.SizeAmountLabel} {type}-type.",
            };

            // Because Type holds empty text, its coin flip in GenerateDrinkSummary never matters;
            // the IsNullOrEmpty test already skips it.
            summary.AddPart(PersonalDrinkSummaryPartType.Size, texts.SelectRandomFromList());
            summary.AddPart(PersonalDrinkSummaryPartType.Type, string.Empty);
        }

        /// <summary>
        /// Writes a size, strength and drink-unit sentence under Size, with empty placeholders for
        /// Strength and DrinkUnit.
        /// </summary>
        private static void AddDrinkSummaryPartSizeStrengthUnit(PersonalDrinkSummary summary, IDrink drink)
        {
            RangedDescription sizeDescription = DescriptionLaboratory.GetDisplaySizeDescription(drink.Instructions.ConsumedSizeOunces);
            ScoredDescription strengthDescription = DescriptionLaboratory.GetDisplayStrengthDescription(drink.Instructions.ScoreSet[ScoreSet.TAG_PROOF].GetValueOrDefault());
            RecipeViewModel viewModel = RecipeViewModelAdapter.ToViewModel(drink);
            string units = viewModel.DrinkUnitAmountLabel;
            // The plural "s" is added for any unit count other than exactly 1, so 1.5 gives
            // "drinks" and 1 gives "drink".
            string unitsPlural = drink.Instructions.DrinkUnits != 1 ? "s" : "";
            List<string> texts;

            texts = new List<string>
            {
                $"At {viewModel.SizeAmountLabel} and {viewModel.StrengthPercentLabel} alcohol, this drink is worth {units} drink{unitsPlural}.",
                $"At {viewModel.SizeAmountLabel} and {viewModel.StrengthProofLabel}, this drink is worth {units} drink{unitsPlural}.",
                $"This {sizeDescription.Text.ToLower()}-sized drink contains around {viewModel.StrengthPercentLabel} alcohol. That makes this drink worth about {units} drink{unitsPlural}.",
                $"{viewModel.SizeAmountLabel} and {viewModel.StrengthPercentLabel} alcohol means that this drink is the equivalent to about {units} drink{unitsPlural}."
            };

            summary.AddPart(PersonalDrinkSummaryPartType.Size, texts.SelectRandomFromList());
            summary.AddPart(PersonalDrinkSummaryPartType.Strength, string.Empty);
            summary.AddPart(PersonalDrinkSummaryPartType.DrinkUnit, string.Empty);
        }

        /// <summary>
        /// Picks an opener and inserts " the" unless the lower-cased name already starts with
        /// "the". For example, "Mojito" gives "Try the Mojito" and "The Last Word" gives "Try The
        /// Last Word".
        /// </summary>
        private static void AddDrinkSummaryPartName(PersonalDrinkSummary summary, IDrink drink)
        {
            string name = drink.Model.Name;
            string the = name.ToLower().StartsWith("the") ? "" : " the";
            string altName = drink.AltNames;
            List<string> texts = new List<string>
            {
                $"This is{the} {name}",
                $"Enjoy{the} {name}",
                $"Try{the} {name}",
                $"Take a sip of{the} {name}",
                $"Throw back{the} {name}",
                $"Here's{the} {name}",
                $"Here is{the} {name}",
                $"Presenting{the} {name}",
                $"Behold:{the} {name}",
                $"Take a look at{the} {name}",
                $"Feast your eyes on{the} {name}",
                $"Check out{the} {name}",
                $"Kick back with{the} {name}",
                $"Check{the} {name}",
                $"Relax with{the} {name}",
                $"Sit back with{the} {name}",
                $"End your day with{the} {name}",
                $"Sit back and relax with{the} {name}",
                $"Start a party with{the} {name}",
                $"Take 5 with{the} {name}",
                $"Chill with{the} {name}",
                $"Chill out with{the} {name}",
                $"Take a break with{the} {name}",
                $"Consider{the} {name}",
                $"Propose a toast with{the} {name}",
                $"Celebrate with{the} {name}",
                $"Celebrate today with{the} {name}",
                $"Raise a glass with{the} {name}",
                $"Enter{the} {name}"
            };

            string result = texts.SelectRandomFromList();

            // An alternate name, when present, follows the opener in one of two forms, before the
            // closing period is added.
            if (!string.IsNullOrEmpty(altName))
            {
                texts = new List<string>
                {
                    " (aka {0})",
                    ", also known as {0}"
                };

                // The chosen pattern's {0} takes the alternate name, giving for example "Enjoy the
                // Mojito (aka X)." once the period below is appended.
                result += string.Format(texts.SelectRandomFromList(), altName);
            }

            // The period comes last so it follows the alternate name when there is one, and this
            // closing punctuation lets the next part start a new sentence.
            result += ".";

            summary.AddPart(PersonalDrinkSummaryPartType.Name, result);
        }

        /// <summary>
        /// The type name is lower-cased and placed into one of ten phrasings, stored as the Type
        /// part.
        /// </summary>
        private static void AddDrinkSummaryPartType(PersonalDrinkSummary summary, IDrink drink)
        {
            string type = drink.Type.Name.ToLower();
            List<string> texts = new List<string>
            {
                $"It's a {type}-type.",
                $"It's a {type}-type drink.",
                $"It's a {type}.",
                $"A {type} type.",
                $"A {type}-type drink.",
                $"This drink falls under the {type} category.",
                $"This drink falls within the {type} category.",
                $"It can be found under the {type} category.",
                $"This recipe falls within the {type} category of drinks.",
                $"This recipe is best considered as a {type}-type of drink."

            };
            string result = texts.SelectRandomFromList();

            summary.AddPart(PersonalDrinkSummaryPartType.Type, result);
        }

        /// <summary>
        /// Three tiers of wording. With probability 0.66 both the size word and the measured amount
        /// appear. Otherwise a coin flip picks size word only or amount only, each about 0.17 of
        /// calls.
        /// </summary>
        private static void AddDrinkSummaryPartSize(PersonalDrinkSummary summary, IDrink drink)
        {
            RangedDescription sizeDescription = DescriptionLaboratory.GetDisplaySizeDescription(drink.Instructions.ConsumedSizeOunces);
            RecipeViewModel viewModel = RecipeViewModelAdapter.ToViewModel(drink);
            string result;

            if (MathUtility.Probability(0.66f))
            {
                List<string> texts = new()
                {
                    $"This is a {sizeDescription.Text.ToLower()}-sized drink; about {viewModel.SizeAmountLabel}.",
                    $"At {viewModel.SizeAmountLabel}, this is considered a {sizeDescription.Text.ToLower()}-sized drink.",
                    $"It's about {viewModel.SizeAmountLabel} ({sizeDescription.Text.ToLower()}-sized).",
                    $"Comes in at about {viewModel.SizeAmountLabel} ({sizeDescription.Text.ToLower()}-sized).",
                    $"The size of this drink is about {viewModel.SizeAmountLabel} ({sizeDescription.Text.ToLower()}).",
                    $"The size is about {viewModel.SizeAmountLabel} ({sizeDescription.Text.ToLower()}).",
                    $"It measures at about {viewModel.SizeAmountLabel} ({sizeDescription.Text.ToLower()})."
                };

                result = texts.SelectRandomFromList();
            }
            else if (MathUtility.FlipCoin())
            {
                List<string> texts = new()
                {
                    $"This is a {sizeDescription.Text.ToLower()}-sized drink.",
                    $"This is considered a {sizeDescription.Text.ToLower()}-sized drink.",
                    $"The size of this drink is {sizeDescription.Text.ToLower()}."
                };

                result = texts.SelectRandomFromList();
            }
            else
            {
                List<string> texts = new()
                {
                    $"It's about {viewModel.SizeAmountLabel}.",
                    $"The drink size is about {viewModel.SizeAmountLabel}.",
                    $"Size is about {viewModel.SizeAmountLabel}.",
                    $"Measuring at about {viewModel.SizeAmountLabel}."
                };

                result = texts.SelectRandomFromList();
            }

            summary.AddPart(PersonalDrinkSummaryPartType.Size, result);
        }

        /// <summary>
        /// A single flavor description gets an adjective phrasing. Any other count is turned into a
        /// joined list and used in a plural-style phrasing.
        /// </summary>
        private static void AddDrinkSummaryPartFlavor(PersonalDrinkSummary summary, IDrink drink)
        {
            List<ScoredDescription> descriptions = DescriptionLaboratory.GetDisplayFlavorDescriptionsForDrink(drink);
            string result;

            if (descriptions.Count == 1)
            {
                List<string> texts = new()
                {
                    $"A {descriptions[0].Text.ToLower()} drink.",
                    $"Good & {descriptions[0].Text.ToLower()}!",
                    $"Definitely a {descriptions[0].Text.ToLower()} drink.",
                    $"One word to describe this drink: {descriptions[0].Text.ToLower()}.",
                    $"This drink is very {descriptions[0].Text.ToLower()}."
                };

                result = texts.SelectRandomFromList();
            }
            else
            {
                // The separator passed to JoinArray is a space for exactly two descriptions and a
                // comma-space for more, with "and " passed as the final connector.
                string flavors = ArrayListUtility.JoinArray(descriptions.Count == 2 ? " " : ", ", "and ", descriptions.Select(x => x.Text.ToLower()).ToArray());
                List<string> texts = new()
                {
                    $"It's {flavors}.",
                    $"It's {flavors}!",
                    $"Flavor can be described as {flavors}.",
                    $"Tastes {flavors}.",
                    $"Best described as {flavors}.",
                    $"This drink's flavor profile is {flavors}."
                };

                result = texts.SelectRandomFromList();
            }

            summary.AddPart(PersonalDrinkSummaryPartType.Flavor, result);
        }

        /// <summary>
        /// Proof label with probability 0.33. Otherwise a coin flip picks between the descriptive
        /// strength word and the alcohol percentage, each about 0.34 of calls.
        /// </summary>
        private static void AddDrinkSummaryPartStrength(PersonalDrinkSummary summary, IDrink drink)
        {
            ScoredDescription strengthDescription = DescriptionLaboratory.GetDisplayStrengthDescription(drink.Instructions.ScoreSet[ScoreSet.TAG_PROOF].GetValueOrDefault());
            RecipeViewModel viewModel = RecipeViewModelAdapter.ToViewModel(drink);
            string result;

            if (MathUtility.Probability(0.33f))
            {
                List<string> texts = new()
                {
                    $"Roughly {viewModel.StrengthProofLabel}.",
                    $"About {viewModel.StrengthProofLabel}.",
                    $"{viewModel.StrengthProofLabel}.",
                    $"Proof: {viewModel.StrengthProofLabel}."
                };

                result = texts.SelectRandomFromList();
            }
            else if (MathUtility.FlipCoin())
            {
                List<string> texts = new()
                {
                    $"This drink is {strengthDescription.Text.ToLower()}.",
                    $"A {strengthDescription.Text.ToLower()} drink.",
                    $"Strength of the drink is {strengthDescription.Text.ToLower()}.",
                    $"Recipe strength is {strengthDescription.Text.ToLower()}.",
                    $"Strength: {strengthDescription.Text.ToLower()}."
                };

                result = texts.SelectRandomFromList();
            }
            else
            {
                List<string> texts = new()
                {
                    $"Roughly {viewModel.StrengthPercentLabel} alcohol.",
                    $"About {viewModel.StrengthPercentLabel} alcohol.",
                    $"Alcohol content is {viewModel.StrengthPercentLabel}.",
                    $"Alcohol content is about {viewModel.StrengthPercentLabel}."
                };

                result = texts.SelectRandomFromList();
            }

            summary.AddPart(PersonalDrinkSummaryPartType.Strength, result);
        }

        private static void AddDrinkSummaryPartTemp(PersonalDrinkSummary summary, IDrink drink)
        {
            BarBackDrinkTemp temp = drink.Temperature;
            // "n" is appended to the article when the temperature name starts with "i", so a name
            // like "Iced" gives "An iced drink."
            string vowel = temp.Name.ToLower()[0].ToString() == "i" ? "n" : "";
            List<string> texts;

            // The room-temperature tag gets phrasings ending in "temperature", instead of the ones
            // that use the name as a bare adjective.
            if (temp.Tag.Equals(BarBackDrinkTemp.TAG_ROOM))
            {
                texts = new()
                {
                    $"Serve at {temp.Name.ToLower()} temperature.",
                    $"Served at {temp.Name.ToLower()} temperature."
                };
            }
            else
            {
                texts = new()
                {
                    $"Temperature: {temp.Name.ToLower()}.",
                    $"Serve {temp.Name.ToLower()}.",
                    $"Served {temp.Name.ToLower()}.",
                    $"A{vowel} {temp.Name.ToLower()} drink."
                };
            }

            string result = texts.SelectRandomFromList();
            summary.AddPart(PersonalDrinkSummaryPartType.Temp, result);
        }

        /// <summary>
        /// Uses the pack model's name in one of five phrasings. CreateDrinkSummary calls this only
        /// for store-item packs.
        /// </summary>
        private static void AddDrinkSummaryPartPack(PersonalDrinkSummary summary, IDrink drink)
        {
            IDrinkPack pack = drink.DrinkPack;
            List<string> texts = new()
            {
                $"This recipes comes from the {pack.Model.Name} pack.",
                $"This recipe can be found within the {pack.Model.Name} pack.",
                $"The recipe is within the {pack.Model.Name} pack.",
                $"Comes from the {pack.Model.Name} pack.",
                $"From the {pack.Model.Name} pack."
            };
            string result = texts.SelectRandomFromList();

            summary.AddPart(PersonalDrinkSummaryPartType.Pack, result);
        }

        /// <summary>
        /// Exactly one hero gets a singular phrasing. Any other count uses plural phrasings over
        /// the names, joined the same way as the flavors.
        /// </summary>
        private static void AddDrinkSummaryPartHero(PersonalDrinkSummary summary, IDrink drink)
        {
            // GetHeroes(false) supplies the ingredients named here, and its count alone decides
            // singular or plural wording.
            List<BarBackIngredient> heroes = drink.Instructions.GetHeroes(false);
            string result;

            if (heroes.Count == 1)
            {
                List<string> texts = new()
                {
                    $"The hero of this drink? {heroes[0].Name}.",
                    $"{heroes[0].Name} is the primary alcohol for this recipe.",
                    $"{heroes[0].Name} is the principle alcohol for this recipe.",
                    $"{heroes[0].Name} is the alcohol with the biggest taste.",
                    $"{heroes[0].Name} is the hero of this recipe.",
                    $"The recipe hero: {heroes[0].Name}."
                };

                result = texts.SelectRandomFromList();
            }
            else
            {
                // A space separates exactly two names and a comma-space separates more, with "and
                // " as the final connector passed to JoinArray.
                string names = ArrayListUtility.JoinArray(heroes.Count == 2 ? " " : ", ", "and ", heroes.Select(x => x.Name).ToArray());
                List<string> texts = new()
                {
                    $"The heroes of this drink? {names}.",
                    $"{names} are the primary alcohols for this recipe.",
                    $"The recipes heroes: {names}.",
                    $"{names} are the primary alcohols for this recipe.",
                    $"{names} are the principle alcohols for this recipe."
                };

                result = texts.SelectRandomFromList();
            }

            summary.AddPart(PersonalDrinkSummaryPartType.Hero, result);
        }

        /// <summary>
        /// Writes a standalone drink-unit sentence, stored as DrinkUnit. The plural "s" applies
        /// unless the unit count equals 1 exactly.
        /// </summary>
        private static void AddDrinkSummaryPartDrinkUnit(PersonalDrinkSummary summary, IDrink drink)
        {
            float units = drink.Instructions.DrinkUnits;
            string unitsDescription = RecipeViewModelAdapter.ToViewModel(drink).DrinkUnitAmountLabel;
            string unitsPlural = units != 1 ? "s" : "";
            List<string> texts = new()
            {
                $"Having one of these is like having {unitsDescription} drink{unitsPlural}.",
                $"One of these is worth the same as {unitsDescription} drink{unitsPlural}.",
                $"This recipe is worth {unitsDescription} drink{unitsPlural}.",
                $"Drinking this is like having {unitsDescription} drink{unitsPlural}.",
                $"This drink is equivalent to {unitsDescription} drink{unitsPlural}."
            };
            string result = texts.SelectRandomFromList();

            summary.AddPart(PersonalDrinkSummaryPartType.DrinkUnit, result);
        }

        /// <summary>
        /// Returns a heading-only text, chosen from six lead-ins that suit a list of recommended
        /// results.
        /// </summary>
        private static PersonalText GetPersonalTextRecommendResults()
        {
            List<PersonalText> texts = new()
            {
                new PersonalText("BarBack Says:"),
                new PersonalText("BarBack Recommends:"),
                new PersonalText("I Know What You Need:"),
                new PersonalText("Give These A Try:"),
                new PersonalText("Try These:"),
                new PersonalText("I Got Just The Thing:")
            };

            return texts.SelectRandomFromList();
        }

        /// <summary>
        /// Checks today's date against each holiday in a fixed order and picks from the first
        /// match's list. When no holiday matches, texts stays null and is passed to
        /// SelectRandomFromList unchanged.
        /// </summary>
        private static PersonalText GetPersonalTextIfHoliday()
        {
            DateTime time = DateTime.Now;
            List<PersonalText> texts = null;

            if (DateUtility.IsNewYearsDay(time))
            {
                texts = new()
                {
                    new PersonalText("Happy New Year!", "Eat, drink, and be merry, for tomorrow ye diet."),
                    new PersonalText("Happy New Year!", "\"He who breaks a resolution is a weakling; he who makes one is a fool\" - F.M. Knowles"),
                    new PersonalText("Happy New Year!", "May all your troubles last as long as your new year’s resolutions.")
                };
            }
            else if (DateUtility.IsGroundHogsDay(time))
            {
                texts = new()
                {
                    new PersonalText("Happy GroundHog's Day!", "Please don't look at your shadow."),
                    new PersonalText("Happy GroundHog's Day!", "If you see this message again, you may be in a time loop.")
                };
            }
            else if (DateUtility.IsValentinesDay(time))
            {
                texts = new()
                {
                    new PersonalText("Happy Valentine's Day!", "May we have those in our arms, whom we love in our hearts."),
                    new PersonalText("Happy Valentine's Day!", "Roses are red, violets are blue. Alcohol is cheaper than dinner for two."),
                    new PersonalText("Happy Valentine's Day!", "Because you can't drink flowers.")
                };
            }
            else if (DateUtility.IsStPatricksDay(time))
            {
                texts = new()
                {
                    new PersonalText("Happy Saint Patrick's Day!", "Sláinte chuig na fir, agus go mairfidh na mná go deo!"),
                    new PersonalText("Happy Saint Patrick's Day!", "Wherever you go and whatever you do, may the luck of the Irish be there with you."),
                    new PersonalText("Happy Saint Patrick's Day!", "Never iron a four-leaf clover, because you don’t want to press your luck.")
                };
            }
            else if (DateUtility.IsAprilFoolsDay(time))
            {
                texts = new()
                {
                    new PersonalText("$99.99 payment received", "Happy April Fool's Day!"),
                    new PersonalText("Today is March 32nd", "Happy April Fool's Day!"),
                    new PersonalText("Happy April Fool's Day!", "Fool me once, fool me twice, fool me chicken soup with rice.")
                };
            }
            else if (DateUtility.IsCincoDeMayo(time))
            {
                texts = new()
                {
                    new PersonalText("¡Feliz Cinco De Mayo!", "Pa arriba, pa abajo, pa centro, pa dentro."),
                    new PersonalText("¡Feliz Cinco De Mayo!", "Salud, amor, y dinero. ¡Y tiempo para gastarlo!"),
                    new PersonalText("¡Feliz Cinco De Mayo!", "Una margarita, por favor.")
                };
            }
            else if (DateUtility.IsAmericanIndependenceDay(time))
            {
                texts = new()
                {
                    new PersonalText("Happy 4th Of July!", "Time for fireworks!"),
                    new PersonalText("Happy 4th Of July!", "\"Cawwww!\" - Bald Eagle"),
                    new PersonalText("Happy 4th Of July", "'Murica.")
                };
            }
            else if (DateUtility.IsLaborDay(time))
            {
                texts = new()
                {
                    new PersonalText("Happy Labor Day!", "Celebrate work by not working!"),
                    new PersonalText("Happy Labor Day!", "The only Monday we ever look forward to.")
                };
            }
            else if (DateUtility.IsHalloween(time))
            {
                texts = new()
                {
                    new PersonalText("Boo!", "Sorry if I scared you."),
                    new PersonalText("Happy Halloween!", "Shouldn't you be handing out candy?")
                };
            }
            else if (DateUtility.IsThanksgiving(time))
            {
                texts = new()
                {
                    new PersonalText("Happy Thanksgiving!", "Save some turkey for me."),
                    new PersonalText("Happy Thanksgiving!", "I'm thankful that you downloaded me."),
                    new PersonalText("Happy Thanksgiving!", "Pass the stuffing?")
                };
            }
            else if (DateUtility.IsBirthday(time))
            {
                texts = new()
                {
                    new PersonalText("It's my birthday!", "Did you pick up my cake?"),
                    new PersonalText("It's my birthday!", "Raise a glass... to me!"),
                    new PersonalText("It's my birthday!", "I don't think I'm old enough to drink. Ironic.")
                };
            }
            else if (DateUtility.IsChristmas(time))
            {
                texts = new()
                {
                    new PersonalText("Merry Christmas!", "I hope I get more RAM this year."),
                    new PersonalText("Merry Christmas!", "I put vodka in the eggnog."),
                    new PersonalText("Merry Christmas!", "Is it too late to go shopping?")
                };
            }
            // Each holiday list keeps its own heading, unlike the date-and-time messages, which
            // may swap theirs.
            return texts.SelectRandomFromList();
        }

        /// <summary>
        /// Offers messages for Friday afternoon and evening, Saturday right after midnight, early
        /// evening, near midnight and evening, and Sunday after midnight, morning to early
        /// afternoon, and evening. Other days and hours leave texts null. Within each day the
        /// checks run top to bottom, so the first matching slot wins.
        /// </summary>
        private static PersonalText GetPersonalTextForDateAndTime()
        {
            DateTime time = DateTime.Now;
            List<PersonalText> texts = null;

            if (DateUtility.IsFriday(time))
            {
                if (DateUtility.IsLateAfternoon(time))
                {
                    texts = new()
                    {
                        new PersonalText(null, "I know, I can't wait to start the weekend either."),
                        new PersonalText(null, "Time to clock out for the week?")
                    };
                }
                else if (DateUtility.IsReallyLateAfternoon(time) || DateUtility.IsEarlyEvening(time))
                {
                    texts = new()
                    {
                        new PersonalText(null, "Time to celebrate a hard-worked week."),
                        new PersonalText(null, "A toast to those who have to work tonight.")
                    };
                }
                else if (DateUtility.IsEvening(time))
                {
                    texts = new()
                    {
                        new PersonalText("It's Friday Night!", "Don't worry, you have all weekend to recover from tonight."),
                        new PersonalText("It's Friday Night!", "Nothing closes out the week better than a stiff drink."),
                        new PersonalText("It's Friday Night!", "Try not to think about all those errands you have to run this weekend.")
                    };
                }
            }
            else if (DateUtility.IsSaturday(time))
            {
                // Right after midnight on Saturday is still worded as Friday night; Sunday gets
                // the same treatment for Saturday night.
                if (DateUtility.IsRightAfterMidnight(time))
                {
                    texts = new()
                    {
                        new PersonalText("It's Still Friday Night!", "When's the last time you closed out a bar?"),
                        new PersonalText("It's Still Friday Night!", "Saturday is just getting started.")
                    };
                }
                else if (DateUtility.IsEarlyEvening(time))
                {
                    texts = new()
                    {
                        new PersonalText(null, "Let's get this party started."),
                        new PersonalText(null, "If you get to the bar now, you'll get a seat.")
                    };
                }
                else if (DateUtility.IsCloseToMidnight(time))
                {
                    texts = new()
                    {
                        new PersonalText("It's Saturday Night!", "All the cool kids have drinks in their hands at midnight."),
                        new PersonalText("It's Saturday Night!", "I hope you don't have a hangover tomorrow.")
                    };
                }
                else if (DateUtility.IsEvening(time))
                {
                    texts = new()
                    {
                        new PersonalText("It's Saturday Night!", "If you don't have a drink in your hand by now, you're doing something wrong."),
                        new PersonalText("It's Saturday Night!", "You should buy the next round."),
                        new PersonalText("It's Saturday Night!", "Can someone turn the music down?"),
                        new PersonalText("It's Saturday Night!", "Impress your friends with something colorful."),
                        new PersonalText("It's Saturday Night!", "I can't help you dance, but I can help you think you can.")
                    };
                }
            }
            else if (DateUtility.IsSunday(time))
            {
                if (DateUtility.IsRightAfterMidnight(time))
                {
                    texts = new()
                    {
                        new PersonalText("It's Saturday Night (or Sunday Morning?)!", "The party is never over!"),
                        new PersonalText("It's Saturday Night (or Sunday Morning?)!", "Luckily for you, I don't have anything to do tomorrow.")
                    };
                }
                else if (DateUtility.IsMorning(time) || DateUtility.IsEarlyAfternoon(time))
                {
                    texts = new()
                    {
                        new PersonalText(null, "Time for a boozy brunch?"),
                        new PersonalText(null, "Brunch without booze is just a sad, late breakfast."),
                        new PersonalText(null, "A Bloody Mary is just tomato soup, if you think about it...")
                    };
                }
                else if (DateUtility.IsEvening(time))
                {
                    texts = new()
                    {
                        new PersonalText("Sunday Night", "Still time for a couple drinks before the week starts."),
                        new PersonalText("Sunday Night", "Is the weekend over already?")
                    };
                }
            }

            PersonalText result = texts.SelectRandomFromList();
            // The rewrite runs only when an entry was picked, so an unmatched day or hour passes
            // through as is.
            if (result != null)
            {
                // Entries without a heading always get one, and entries with a heading are
                // replaced with probability 0.25. The new heading comes from the general list with
                // probability 0.6, else from the time-of-day list (0.24 overall), else from the
                // weekday list (0.16 overall). The subtext is kept in every case.
                if (result.Text == null || MathUtility.Probability(0.25f))
                    result = new PersonalText(MathUtility.Probability(0.6f) ? GetTextGeneral() : MathUtility.Probability(0.6f) ? GetTextForTime() : GetTextForDayOfTheWeek(), result.Subtext);
            }

            return result;
        }

        /// <summary>
        /// Time-of-day messages. The narrow slots (late afternoon, early, late and really late
        /// evening, right after midnight) are tested before the broad afternoon, evening and
        /// morning ones, so the narrow ones win where they match.
        /// </summary>
        private static PersonalText GetPersonalTextForTime()
        {
            DateTime time = DateTime.Now;
            List<PersonalText> texts = null;

            if (DateUtility.IsLateAfternoon(time))
            {
                texts = new()
                {
                    new PersonalText(null, "Happy Hour is starting soon."),
                    new PersonalText(null, "It's never too early to head to the bar.")
                };
            }
            else if (DateUtility.IsEarlyEvening(time))
            {
                texts = new()
                {
                    new PersonalText(null, "How about a drink with dinner?"),
                    new PersonalText(null, "This could be the start to a wonderful night.")
                };
            }
            else if (DateUtility.IsLateEvening(time))
            {
                texts = new()
                {
                    new PersonalText(null, "Another round?"),
                    new PersonalText(null, "Time to wash down the stress of the day.")
                };
            }
            else if (DateUtility.IsReallyLateEvening(time))
            {
                texts = new()
                {
                    new PersonalText(null, "I hope you don't have a hangover tomorrow."),
                    new PersonalText("The Sun Has Set", "Cap the night with a quick shot.")
                };
            }
            else if (DateUtility.IsRightAfterMidnight(time))
            {
                texts = new()
                {
                    new PersonalText(null, "It's now tomorrow. Or is today yesterday?"),
                    new PersonalText(null, "Burning the midnight oil, I see")
                };
            }
            else if (DateUtility.IsAfternoon(time))
            {
                texts = new()
                {
                    new PersonalText(null, "If you start drinking now, you'll be in the lead."),
                    new PersonalText(null, "Did you remember to make that reservation?")
                };
            }
            else if (DateUtility.IsEvening(time))
            {
                texts = new()
                {
                    new PersonalText(null, "The night is still young!"),
                    new PersonalText(null, "If the sun is still out, it's too early to leave the bar.")
                };
            }
            else if (DateUtility.IsMorning(time))
            {
                texts = new()
                {
                    new PersonalText(null, "Let's drink and eat waffles."),
                    new PersonalText(null, "It's early, but I'm not gonna judge you. Drink away!"),
                    new PersonalText(null, "Move over coffee, this is a job for alcohol."),
                    new PersonalText("Time For Breakfast", "I checked, no recipes with vodka and cereal.")
                };
            }

            PersonalText result = texts.SelectRandomFromList();
            if (result != null)
            {
                // Headings are replaced when missing, or with probability 0.8, so "The Sun Has
                // Set" and "Time For Breakfast" survive only about 0.2 of the time. A replacement
                // heading is general with probability 0.8 and time-of-day with 0.2.
                if (result.Text == null || MathUtility.Probability(0.8f))
                    result = new PersonalText(MathUtility.Probability(0.8f) ? GetTextGeneral() : GetTextForTime(), result.Subtext);
            }

            return result;
        }

        /// <summary>
        /// Picks one entry from a fixed list of quips. Many entries have a null heading that is
        /// filled in afterwards.
        /// </summary>
        private static PersonalText GetPersonalTextGeneral()
        {
            PersonalText result = new List<PersonalText>
            {
                new PersonalText(null, "Let's fill your cup."),
                new PersonalText(null, "No working during drinking hours."),
                new PersonalText(null, "There's nothing a good drink can't fix."),
                new PersonalText("Cry Not", "Because alcohol tastes better than tears."),
                new PersonalText(null, "Pairs well with bitching about work."),
                new PersonalText("Come On In", "I have an open door policy. Bring the alcohol, and I'll open the door."),
                new PersonalText(null, "Keep calm and have a cocktail."),
                new PersonalText("Don't Worry", "Sip happens."),
                new PersonalText(null, "When life gives you lemons, put them in your drink."),
                new PersonalText(null, "Alcohol mixes well with everything... except decisions."),
                new PersonalText("BarBack", "Powered by alcohol."),
                new PersonalText(null, "Alcohol: Cheaper than therapy."),
                new PersonalText(null, "I don't need a reason to drink, I just need a glass."),
                new PersonalText(null, "Alcohol may not solve your problems, but neither will water or milk."),
                new PersonalText("Warning", "May contain alcohol."),
                new PersonalText("Have A Drink", "Because no great story started with someone eating a salad."),
                new PersonalText("Science", "According to chemistry, alcohol is a solution."),
                new PersonalText("Ring Ring", "Alcohol you later."),
                new PersonalText(null, "My doctor says I need a shot."),
                new PersonalText("Ding Ding", "Let's Get Ready To Stumble!"),
                new PersonalText("Brave Knight", "My princess name is Drinking Beauty."),
                new PersonalText("Ouch", "Drinks as cold as your ex."),
                new PersonalText("Bang", "Hit me with your best shot."),
                new PersonalText("Do A Stretch", "Yoga class? I thought you said pour a glass?"),
                new PersonalText("Toxic", "Sip Me Baby One More Time."),
                new PersonalText("Looking For Love", "I enjoy long romantic walks to the bar."),
                new PersonalText("Margacide", "Drinking too many margaritas is liable tequi-ya."),
                new PersonalText(null, "Let's drink to alcohol."),
                new PersonalText("Cleanup", "Let's do a liquid cleanse with alcohol."),
                new PersonalText(null, "Alcohol goes in, happiness comes out"),
                new PersonalText("Multiplication", "Drink triple, see double, act single"),
                new PersonalText(null, "Never chase anything but drinks and dreams."),
                new PersonalText(null, "Party Now, Adult Later."),
                new PersonalText("Conflicted", "I have mixed drinks about these feelings."),
                new PersonalText(null, "Whiskey me away."),
                new PersonalText(null, "Time flies when you're having rum."),
                new PersonalText(null, "Gin and bear it."),
                new PersonalText(null, "Today's good mood is sponsored by alcohol."),
                new PersonalText(null, "Less thinkee, more drinkee."),
                new PersonalText(null, "Great Minds Drink Alike."),
                new PersonalText("Man's Best Friend", "It's not drinking alone if the dog is home."),
                new PersonalText("Bulk Up", "Trying to make protein shakes, but they keep coming out as margaritas."),
                new PersonalText("Trouble At Home", "My relationship with whiskey is on the rocks."),
                new PersonalText("Editing Skills", "Alcohol is the liquid version of Photoshop."),
                new PersonalText("Friendship", "Friends don't let friends go thirsty."),
                new PersonalText("Contest Of Chairs", "I Drink, And I Know Things."),
                new PersonalText("Ask The Librarian:", "Tequila Mockingbird."),
                new PersonalText("Back The BarAsk", "I'm not as think as you drunk I am."),
                new PersonalText("Bubbles", "Whiskey And Ice And Everything Nice."),
                new PersonalText("Pop", "It's not healthy to keep things bottled up.")
            }.SelectRandomFromList();

            // A rare override, with probability 0.01, replaces whatever was picked.
            if (MathUtility.Probability(0.01f))
                result = new PersonalText("Hi Mom", "I swear I'm not an alcoholic");

            // Entries without a heading borrow one from the general heading list. The override
            // above always has its own heading.
            if (result.Text == null)
                result = new PersonalText(GetTextGeneral(), result.Subtext);

            return result;
        }

        /// <summary>
        /// One or two headings for each day of the week, chosen by today's date. A day matching
        /// none of the checks leaves texts null.
        /// </summary>
        private static string GetTextForDayOfTheWeek()
        {
            DateTime time = DateTime.Now;
            List<string> texts = null;

            if (DateUtility.IsSunday(time))
            {
                texts = new()
                {
                    "Happy Sunday!"
                };
            }
            else if (DateUtility.IsMonday(time))
            {
                texts = new()
                {
                    "Happy Monday!",
                    "It's Monday"
                };
            }
            else if (DateUtility.IsTuesday(time))
            {
                texts = new()
                {
                    "Happy Tuesday!",
                    "Tipsy Tuesday"
                };
            }
            else if (DateUtility.IsWednesday(time))
            {
                texts = new()
                {
                    "Happy Wednesday!"
                };
            }
            else if (DateUtility.IsThursday(time))
            {
                texts = new()
                {
                    "Happy Thursday!",
                    "Thirsty Thursday"
                };
            }
            else if (DateUtility.IsFriday(time))
            {
                texts = new()
                {
                    "Happy Friday!",
                    "It's Friday!"
                };
            }
            else if (DateUtility.IsSaturday(time))
            {
                texts = new()
                {
                    "Happy Saturday!",
                    "It's Saturday!"
                };
            }

            // Days with one entry always return it; two-entry days alternate at random.
            return texts.SelectRandomFromList();
        }

        /// <summary>
        /// Greeting by broad part of day. A time outside morning, afternoon and evening, as
        /// DateUtility defines them, leaves texts null.
        /// </summary>
        private static string GetTextForTime()
        {
            DateTime time = DateTime.Now;
            List<string> texts = null;

            if (DateUtility.IsMorning(time))
            {
                texts = new()
                {
                    "Good Morning",
                    "It's Early",
                    "Rise And Shine"
                };
            }
            else if (DateUtility.IsAfternoon(time))
            {
                texts = new()
                {
                    "Good Afternoon"
                };
            }
            else if (DateUtility.IsEvening(time))
            {
                texts = new()
                {
                    "Good Evening",
                    "It's Getting Late"
                };
            }

            return texts.SelectRandomFromList();
        }

        /// <summary>
        /// Shared pool of short headings, used to fill missing welcome headings or replace existing
        /// ones.
        /// </summary>
        private static string GetTextGeneral() => new List<string>
        {
            "Grab A Drink",
            "Welcome",
            "Shake It Up",
            "What Can I Get You?",
            "Drink Time",
            "Throw It Back",
            "Relax",
            "Pass Me The Bottle",
            "Bottom's Up",
            "Sip, Sip, Hooray",
            "Hello World"
        }.SelectRandomFromList();

        /// <summary>
        /// Random heading for the drink-of-the-day notification, from six phrasings.
        /// </summary>
        public static string GetTitleDrinkOfTheDayNotification() => new List<string>
        {
            "Check out today's Drink Of The Day!",
            "Today's Drink Of The Day",
            "The Drink Of The Day",
            "Drink Of The Day",
            "Here's the Drink Of The Day",
            "BarBack recommends - Drink Of The Day"
        }.SelectRandomFromList();

        /// <summary>
        /// Random caption shown under the recipe book button.
        /// </summary>
        public static string GetRecipeBookButtonSubtext() => new List<string>
        {
            "Know what you're looking for?",
            "Your drink awaits",
            "Explore a world of alcohol",
            "Take a look inside",
            "Make some magic"
        }.SelectRandomFromList();

        /// <summary>
        /// Random caption shown under the inventory button.
        /// </summary>
        public static string GetInventoryButtonSubtext() => new List<string>
        {
            "Check on the stock",
            "Plan your next grocery trip",
            "Tell us what you have",
            "Update the bar",
            "Keep us in the know"
        }.SelectRandomFromList();

        /// <summary>
        /// Random caption shown under the ask-the-bar-back button, from eight phrasings.
        /// </summary>
        public static string GetAskTheBarBackButtonSubtext() => new List<string>
        {
            "Find your next favorite",
            "Find your new go-to",
            "Discover new drinks",
            "Let's have a chat",
            "Mix it up",
            "Try something new",
            "Shake things up",
            "Let us surprise you"
        }.SelectRandomFromList();

        /// <summary>
        /// Random caption shown under the store button.
        /// </summary>
        public static string GetStoreButtonSubtext() => new List<string>
        {
            "New recipes within",
            "Download new recipes",
            "For your next themed party"
        }.SelectRandomFromList();

        /// <summary>
        /// Minimum filtered recipe count. The Try methods accept 3 or more, while random themes in
        /// GenerateCollections need more than 3.
        /// </summary>
        private static int COLLECTION_SIZE_MIN = 3;
        /// <summary>
        /// Below this many characters, the summary loop keeps drawing parts even after its attempt
        /// budget is spent.
        /// </summary>
        private static int SUMMARY_MIN_TEXT_LENGTH = 64;
        /// <summary>
        /// At this many characters or more, the summary loop stops drawing parts. The last part
        /// drawn and the closing flavor sentence can still take the text past it.
        /// </summary>
        private static int SUMMARY_MAX_TEXT_LENGTH = 128;
        /// <summary>
        /// Length of the recently-added window in days, counted back from now.
        /// </summary>
        private static int RECENTLY_ADDED_MAX_DAYS = 14;
    }
}
