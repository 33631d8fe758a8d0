/*
 * Backs a recipe filter page. It builds its own DrinkCollection and DrinkFilter from the arguments
 * and turns packs, types, temperatures, colors, strengths, sizes, heroes, ingredients and flavors
 * into checkable filter items. Check marks and the working filter are kept in step in both
 * directions: FlushIntoFilter rewrites the filter from the items, and SynchronizeWithFilter sets
 * the items from the filter. Each item click and the InStock and Bookmark setters run a flush plus
 * a recount of matching drinks for the footer. Initialize must run first, because every other
 * member reads the lists and highlight collections it creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BarBack.Common.Adapter;
using BarBack.Common.ViewModel;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.UserDefContext;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Core.Score;
using BarBack.Laboratory.Description;
using BarBack.Storage;
using BarBack.Utility;
using Xamarin.Forms.Internals;

namespace BarBack.Page.Recipe.List.Filter
{
    public class RecipeFilterPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Working filter that this page edits. UpdateFilter replaces it with a new instance, and
        /// FlushIntoFilter and ClearFilter mutate it in place.
        /// </summary>
        public BarBack.Core.Drink.Filter.DrinkFilter InProgressFilter { get; private set; }

        /// <summary>
        /// Collection that UpdateFooterAsync runs the working filter against to count matching
        /// drinks.
        /// </summary>
        public DrinkCollection InProgressDrinkCollection { get; }

        public bool InStock
        {
            get { return m_InStock; }
            set
            {
                // Storing the value first matters: OnFilterItemSelected flushes into the filter,
                // and the flush reads InStock, so it must already hold the new value.
                SetProperty(ref m_InStock, value);
                OnFilterItemSelected();
            }
        }

        /// <summary>
        /// SynchronizeWithFilter writes this field directly rather than through the setter, so
        /// pushing filter state into the page does not start a flush partway through syncing.
        /// </summary>
        private bool m_InStock;

        public bool Bookmark
        {
            get { return m_Bookmark; }
            set
            {
                // As with InStock, the value is stored before the flush reads it.
                SetProperty(ref m_Bookmark, value);
                OnFilterItemSelected();
            }
        }

        /// <summary>
        /// Written directly by SynchronizeWithFilter for the same reason as m_InStock.
        /// </summary>
        private bool m_Bookmark;

        /// <summary>
        /// Each highlight collection holds the short list of items shown on the page. For six of
        /// them, InitializeCategories then appends one RecipeFilterCategoryViewModel entry. The
        /// collections stay null until Initialize runs.
        /// </summary>
        public ObservableCollection<BaseViewModel> PacksHighlight { get; set; }

        public ObservableCollection<BaseViewModel> TypesHighlight { get; set; }

        public ObservableCollection<BaseViewModel> TempsHighlight { get; set; }

        public ObservableCollection<BaseViewModel> ColorsHighlight { get; set; }

        public ObservableCollection<BaseViewModel> IngredientsHighlight { get; set; }

        public ObservableCollection<BaseViewModel> HeroesHighlight { get; set; }

        public ObservableCollection<BaseViewModel> DescriptionsHighlight { get; set; }

        public ObservableCollection<BaseViewModel> StrengthsHighlight { get; set; }

        public ObservableCollection<BaseViewModel> SizesHighlight { get; set; }

        public ObservableCollection<BaseViewModel> DrinkUnitsHighlight { get; set; }

        /// <summary>
        /// Full item lists per section. FlushIntoFilter reads their IsChecked values and
        /// SynchronizeWithFilter writes them. Packs are keyed by string UIDs, and the type,
        /// temperature, color, hero and ingredient lists by int UIDs.
        /// </summary>
        private List<FilterItemViewModel<IDrinkPack>> Packs { get; set; }

        private List<FilterItemViewModel<IBarBackModel>> Types { get; set; }

        private List<FilterItemViewModel<IBarBackModel>> Temps { get; set; }

        private List<FilterItemViewModel<IBarBackModel>> Colors { get; set; }

        private List<FilterItemViewModel<IBarBackModel>> Ingredients { get; set; }

        private List<FilterItemViewModel<IBarBackModel>> Heroes { get; set; }

        /// <summary>
        /// Flavor items carry the whole ScoredDescription, and they are matched against the filter
        /// by Tag rather than by UID.
        /// </summary>
        private List<FilterItemViewModel<ScoredDescription>> Descriptions { get; set; }

        /// <summary>
        /// Strength and size items are matched against the filter by ScoreRange, so their
        /// relabelled text does not affect matching.
        /// </summary>
        private List<FilterItemViewModel<RangedDescription>> Strengths { get; set; }

        private List<FilterItemViewModel<RangedDescription>> Sizes { get; set; }

        private List<FilterItemViewModel<IBarBackModel>> DrinkUnits { get; set; }

        /// <summary>
        /// Footer text is written by UpdateFooterAsync. The setter raises no notification;
        /// UpdateFooterAsync raises it explicitly after a successful count.
        /// </summary>
        public string FiltersApplied { get; set; }

        public string DrinksAvailable { get; set; }

        /// <summary>
        /// Computed from the working filter on each read. UpdateFooterAsync raises its change
        /// notification together with the footer text.
        /// </summary>
        public bool IsFooterVisible => InProgressFilter.HasFilterAny;

        public RecipeFilterPageViewModel(DrinkCollection drinkCollection, BarBack.Core.Drink.Filter.DrinkFilter drinkFilter)
        {
            // Because new instances are built here, the Clear and Add calls elsewhere act on these
            // objects and not on the references the caller passed in.
            InProgressDrinkCollection = new DrinkCollection(drinkCollection);
            InProgressFilter = new BarBack.Core.Drink.Filter.DrinkFilter(drinkFilter);
        }

        /// <summary>
        /// The order is required. The item lists must exist before the highlights are picked from
        /// them. Check marks must be synced from the filter before UpdateFooter flushes, or the
        /// still-unchecked items would wipe the incoming filter. Categories come last, so that they
        /// snapshot the finished highlight lists.
        /// </summary>
        public void Initialize()
        {
            InitializeCollections();
            InitializeHighlights();

            SynchronizeWithFilter();
            UpdateFooter();
            InitializeCategories();
        }

        /// <summary>
        /// Replaces the working filter, pushes its state into the items, then recounts. The recount
        /// flushes back what was just synced.
        /// </summary>
        public void UpdateFilter(BarBack.Core.Drink.Filter.DrinkFilter filter)
        {
            InProgressFilter = new BarBack.Core.Drink.Filter.DrinkFilter(filter);
            SynchronizeWithFilter();
            UpdateFooter();
        }

        /// <summary>
        /// Rebuilds every section of the working filter from the current check marks. Each section
        /// is cleared first and re-added only when something is selected, so a section with no
        /// checks imposes no filter. A false InStock or Bookmark therefore means no filter, not an
        /// exclusion.
        /// </summary>
        public void FlushIntoFilter()
        {
            InProgressFilter.ClearInStockFilter();
            if (InStock)
                InProgressFilter.AddInclusiveInStock();

            InProgressFilter.ClearBookmarkFilter();
            if (Bookmark)
                InProgressFilter.AddInclusiveBookmark();

            InProgressFilter.ClearPackFilter();
            // Pack UIDs are cast to string here, while other sections cast to int. The cast must
            // match the UID type each section's items carry.
            List<string> selectedPacks = Packs
                                         .Where(x => x.IsChecked)
                                         .Select(x => (string) x.UID)
                                         .ToList();
            if (selectedPacks.Count > 0)
                InProgressFilter.AddInclusivePack(selectedPacks);

            InProgressFilter.ClearTypeFilter();
            List<int> selectedTypes = Types
                                      .Where(x => x.IsChecked)
                                      .Select(x => (int) x.UID)
                                      .ToList();
            if (selectedTypes.Count > 0)
                InProgressFilter.AddInclusiveType(selectedTypes);

            InProgressFilter.ClearTempFilter();
            List<int> selectedTemps = Temps
                                      .Where(x => x.IsChecked)
                                      .Select(x => (int) x.UID)
                                      .ToList();
            if (selectedTemps.Count > 0)
                InProgressFilter.AddInclusiveTemp(selectedTemps);

            InProgressFilter.ClearColorFilter();
            List<int> selectedColors = Colors
                                       .Where(x => x.IsChecked)
                                       .Select(x => (int) x.UID)
                                       .ToList();
            // Selecting a parent color also selects its child colors. For example, if color 3 is
            // checked and another color has ParentColorID 3, that color's UID is appended before
            // the list goes to the filter. The Where lambda reads selectedColors while AddRange is
            // still appending to it.
            if (selectedColors.Count > 0)
            {
                selectedColors.AddRange(Colors
                                        .Where(x =>
                                        {
                                            // Only BarBackDrinkColor data with a ParentColorID can
                                            // be pulled in; any other item is left out by the
                                            // false return.
                                            var color = x.Data as BarBackDrinkColor;
                                            if (color != null && color.ParentColorID != null)
                                                return selectedColors.Contains(color.ParentColorID.Value);

                                            return false;
                                        })
                                        .Select(x => (int) x.UID));
                InProgressFilter.AddInclusiveColor(selectedColors);
            }

            InProgressFilter.ClearStrengthFilter();
            // Strength and size sections pass ScoreRange values rather than IDs, taken from the
            // relabelled RangedDescription objects built in InitializeCollections.
            List<ScoreRange> selectedStrengths = Strengths
                                                 .Where(x => x.IsChecked)
                                                 .Select(x => x.Data.ScoreRange)
                                                 .ToList();
            if (selectedStrengths.Count > 0)
                InProgressFilter.AddInclusiveStrength(selectedStrengths);

            InProgressFilter.ClearSizeFilter();
            List<ScoreRange> selectedSizes = Sizes
                                             .Where(x => x.IsChecked)
                                             .Select(x => x.Data.ScoreRange)
                                             .ToList();
            if (selectedSizes.Count > 0)
                InProgressFilter.AddInclusiveSize(selectedSizes);

            InProgressFilter.ClearHeroFilter();
            List<int> selectedHeroes = Heroes
                                      .Where(x => x.IsChecked)
                                      .Select(x => (int)x.UID)
                                      .ToList();
            // Heroes and ingredients are passed through different DrinkFilter methods. How each
            // one combines several selected IDs is decided by those methods, not here.
            if (selectedHeroes.Count > 0)
                InProgressFilter.AddInclusiveHeroOr(selectedHeroes);

            InProgressFilter.ClearIngredientFilter();
            List<int> selectedIngredients = Ingredients
                                            .Where(x => x.IsChecked)
                                            .Select(x => (int) x.UID)
                                            .ToList();
            if (selectedIngredients.Count > 0)
                InProgressFilter.AddInclusiveIngredientAnd(selectedIngredients);

            InProgressFilter.ClearDescriptionFilter();
            // Flavors are passed as whole ScoredDescription objects, and SynchronizeWithFilter
            // later matches them back by Tag.
            List<ScoredDescription> selectedFlavors = Descriptions
                                        .Where(x => x.IsChecked)
                                        .Select(x => x.Data)
                                        .ToList();
            if (selectedFlavors.Count > 0)
                InProgressFilter.AddInclusiveDescription(selectedFlavors);
        }

        /// <summary>
        /// Clears every section, then unchecks all items via SynchronizeWithFilter. UpdateFooter
        /// then flushes the now-empty state and recounts. Last, Refresh is called on every
        /// highlight entry, including the appended category entries, after the check marks have
        /// been reset.
        /// </summary>
        public void ClearFilter()
        {
            InProgressFilter.ClearInStockFilter();
            InProgressFilter.ClearBookmarkFilter();
            InProgressFilter.ClearPackFilter();
            InProgressFilter.ClearTypeFilter();
            InProgressFilter.ClearTempFilter();
            InProgressFilter.ClearColorFilter();
            InProgressFilter.ClearStrengthFilter();
            InProgressFilter.ClearSizeFilter();
            InProgressFilter.ClearHeroFilter();
            InProgressFilter.ClearIngredientFilter();
            InProgressFilter.ClearDescriptionFilter();

            SynchronizeWithFilter();
            UpdateFooter();

            PacksHighlight.ForEach(x => x.Refresh());
            TypesHighlight.ForEach(x => x.Refresh());
            TempsHighlight.ForEach(x => x.Refresh());
            ColorsHighlight.ForEach(x => x.Refresh());
            StrengthsHighlight.ForEach(x => x.Refresh());
            SizesHighlight.ForEach(x => x.Refresh());
            HeroesHighlight.ForEach(x => x.Refresh());
            IngredientsHighlight.ForEach(x => x.Refresh());
            DescriptionsHighlight.ForEach(x => x.Refresh());
        }

        /// <summary>
        /// Builds the full item list for each section and wires each item's OnClickAction to
        /// OnFilterItemSelected, so a click immediately flushes and recounts.
        /// </summary>
        private void InitializeCollections()
        {
            // Packs
            var packsOwned = FlyweightManager.GetContextFlyweight<BarBackDrinkPackContext, BarBackDrinkPack>();
            var packsUserDef = FlyweightManager.GetContextFlyweight<UserDefDrinkPackContext, UserDefDrinkPack>();

            var packs = new List<IDrinkPack>();
            // Only BarBack packs flagged as owned by the user are offered, followed by every
            // user-defined pack.
            packs.AddRange(packsOwned.GetAll().Where(x => x.IsOwnedByUser));
            packs.AddRange(packsUserDef.GetAll());

            Packs = packs.ToViewModel();
            Packs.ForEach(x => x.OnClickAction = () => { OnFilterItemSelected(); });

            // Types
            BarBackFlyweight<BarBackDrinkType> flyTypes = FlyweightManager.GetBarBackFlyweight<BarBackDrinkType>();
            // Each model is cast to IBarBackModel so that ToViewModel yields
            // FilterItemViewModel<IBarBackModel>, the element type the field declares.
            Types = flyTypes.GetAll().Select(x => (IBarBackModel) x).ToList().ToViewModel();
            Types.ForEach(x => x.OnClickAction = () => { OnFilterItemSelected(); });

            // Temps
            BarBackFlyweight<BarBackDrinkTemp> flyTemps = FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>();
            Temps = flyTemps.GetAll().Select(x => (IBarBackModel) x).ToList().ToViewModel();
            Temps.ForEach(x => x.OnClickAction = () => { OnFilterItemSelected(); });

            // Colors
            BarBackFlyweight<BarBackDrinkColor> flyColors = FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>();
            Colors = flyColors.GetAll().Select(x => (IBarBackModel) x).ToList().ToViewModel();
            Colors.ForEach(x => x.OnClickAction = () => { OnFilterItemSelected(); });

            // Strengths
            List<RangedDescription> strengths =
                DescriptionLaboratory.GetDescriptions<RangedDescription>(DescriptionType.Strength,
                    DescriptionPurpose.Filter);
            // Orders strength bands by LowerBound and appends a percentage to each label, using
            // the bounds divided by 2. Bounds 0 to 30 give " <15%", an UpperBound of exactly 200
            // gives " >" plus half the LowerBound, and bounds 20 to 40 give " 10% - 20%". The new
            // RangedDescription keeps the original Tag and ScoreRange.
            strengths =
                strengths.OrderBy(x => x.LowerBound)
                         .Select(x =>
                         {
                             string description = x.Text;
                             description += x.LowerBound <= 0
                                 ? $" <{x.UpperBound / 2}%"
                                 : x.UpperBound == 200f
                                     ? $" >{x.LowerBound / 2}%"
                                     : $" {x.LowerBound / 2}% - {x.UpperBound / 2}%";
                             return new RangedDescription(DescriptionType.Strength, DescriptionPurpose.Filter, description,
                                 x.Tag, x.ScoreRange);
                         }).ToList();
            Strengths = strengths.ToViewModel();
            Strengths.ForEach(x => x.OnClickAction = () => { OnFilterItemSelected(); });

            // Sizes
            List<RangedDescription> sizes =
                DescriptionLaboratory.GetDescriptions<RangedDescription>(DescriptionType.Size, DescriptionPurpose.Filter);
            // The unit preference is read once, here, so the size labels reflect the unit in force
            // when Initialize ran.
            bool useMetricUnits = PreferenceManager.MeasurementUnit == Common.Enum.MeasurementUnit.Metric;
            // Size bands are sorted by LowerBound. Their bounds are treated as ounces, being
            // passed to an ounces-to-centiliter conversion for metric labels. An UpperBound of 99
            // or more is shown as open-ended: in imperial units, bounds 0 to 2 give " <2oz",
            // bounds 4 to 99 give " >4oz", and bounds 2 to 4 give " 2oz - 4oz".
            sizes = sizes.OrderBy(x => x.LowerBound)
                         .Select(x =>
                         {
                             string description = x.Text;
                             if (useMetricUnits)
                             {
                                 description += x.LowerBound <= 0
                                     ? $" <{MathUtility.ConvertOuncesToCentiliterPretty(x.UpperBound)}cl"
                                     : x.UpperBound >= 99f
                                         ? $" >{MathUtility.ConvertOuncesToCentiliterPretty(x.LowerBound)}cl"
                                         : $" {MathUtility.ConvertOuncesToCentiliterPretty(x.LowerBound)}cl - {MathUtility.ConvertOuncesToCentiliterPretty(x.UpperBound)}cl";
                             }
                             else
                             {
                                 description += x.LowerBound <= 0
                                     ? $" <{x.UpperBound}oz"
                                     : x.UpperBound >= 99f
                                         ? $" >{x.LowerBound}oz"
                                         : $" {x.LowerBound}oz - {x.UpperBound}oz";
                             }
                             // Only the label text changes, so the filter still compares against
                             // the unchanged ScoreRange.
                             return new RangedDescription(DescriptionType.Size, DescriptionPurpose.Filter, description,
                                 x.Tag, x.ScoreRange);
                         }).ToList();
            Sizes = sizes.ToViewModel();
            Sizes.ForEach(x => x.OnClickAction = () => { OnFilterItemSelected(); });

            // Ingredients
            var ingredients = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetAll().Where(x => x.IsVisibleInManager).ToList();
            Heroes = ingredients.Where(x => x.Proof != null && x.Proof.Value > 0)
                .Select(x => x as IBarBackModel)
                .OrderBy(x => x.AltName)
                .ToList()
                .ToViewModel();
            Heroes.ForEach(x => x.OnClickAction = () => { OnFilterItemSelected(); });
            Ingredients = ingredients.Select(x => x as IBarBackModel)
                .OrderBy(x => x.AltName)
                .ToList()
                .ToViewModel();
            Ingredients.ForEach(x => x.OnClickAction = () => { OnFilterItemSelected(); });

            // Flavors
            Descriptions =
                DescriptionLaboratory.GetDescriptions<ScoredDescription>(DescriptionType.Flavor,
                    DescriptionPurpose.Filter).ToViewModel();
            // Flavor items keep the order GetDescriptions returns.
            Descriptions.ForEach(x => x.OnClickAction = () => { OnFilterItemSelected(); });
        }

        /// <summary>
        /// Picks the items shown before a section is expanded. Temperature, strength and size
        /// highlights hold every item, with temperatures sorted by Text and strengths and sizes
        /// kept in LowerBound order. Other sections hold a subset chosen by tag or by pack flags.
        /// </summary>
        private void InitializeHighlights()
        {
            // Highlight Initializations
            TempsHighlight = new ObservableCollection<BaseViewModel>(Temps.OrderBy(x => x.Text));

            StrengthsHighlight = new ObservableCollection<BaseViewModel>(Strengths);

            SizesHighlight = new ObservableCollection<BaseViewModel>(Sizes);

            // Packs
            var relevantPacks = new List<FilterItemViewModel<IDrinkPack>>();
            var newPacks = new List<FilterItemViewModel<IDrinkPack>>();
            var storePacks = new List<FilterItemViewModel<IDrinkPack>>();
            var otherPacks = new List<FilterItemViewModel<IDrinkPack>>();

            // Each pack goes into the first group whose flag is set, checked in the order
            // relevant, new, store. A pack that is both relevant and new counts only as relevant.
            Packs.ForEach(x =>
            {
                var data = x.Data;
                if (data.IsRelevant)
                    relevantPacks.Add(x);
                else if (data.IsNew)
                    newPacks.Add(x);
                else if (data.IsStoreItem)
                    storePacks.Add(x);
                else
                    otherPacks.Add(x);
            });

            // Sort everything while reconstituting the superlist
            List<FilterItemViewModel<IDrinkPack>> superList = new List<FilterItemViewModel<IDrinkPack>>();
            superList.AddRange(relevantPacks.OrderBy(x => x.Text));
            superList.AddRange(newPacks.OrderBy(x => x.Text));
            superList.AddRange(storePacks.OrderBy(x => x.Text));
            superList.AddRange(otherPacks.OrderBy(x => x.Text));

            // Only the first five packs of the combined list are shown. For example, with 2
            // relevant and 4 new packs, the highlight is both relevant packs plus the first 3 new
            // ones by Text.
            PacksHighlight = new ObservableCollection<BaseViewModel>(superList.Take(5));

            // Types
            var highlightTags = new List<string>
            {
                BarBackDrinkType.TAG_HIGHBALL,
                BarBackDrinkType.TAG_MARGARITA,
                BarBackDrinkType.TAG_MARTINI,
                BarBackDrinkType.TAG_SHOT,
            };
            // Items with null Data are skipped. A tag with no matching item just yields a shorter
            // highlight.
            List<FilterItemViewModel<IBarBackModel>> highlightTypes = Types.Where(x =>
            {
                var data = x.Data;
                return data != null && highlightTags.Contains(data.Tag);
            }).ToList();
            TypesHighlight = new ObservableCollection<BaseViewModel>(highlightTypes.OrderBy(x => x.Text));

            // Colors
            highlightTags = new List<string>
            {
                BarBackDrinkColor.TAG_RED,
                BarBackDrinkColor.TAG_PINK,
                BarBackDrinkColor.TAG_CLEAR,
                BarBackDrinkColor.TAG_MULTIPLE,
                BarBackDrinkColor.TAG_WHITE
            };

            List<FilterItemViewModel<IBarBackModel>> highlightColors =
                Colors.Where(x =>
                {
                    var data = x.Data;
                    return data != null && highlightTags.Contains(data.Tag);
                }).ToList();
            ColorsHighlight = new ObservableCollection<BaseViewModel>(highlightColors.OrderBy(x => x.Text));

            // Ingredients
            highlightTags = new List<string>
            {
                BarBackIngredient.TAG_VODKA,
                BarBackIngredient.TAG_BOURBON,
                BarBackIngredient.TAG_GIN,
                BarBackIngredient.TAG_LIGHT_RUM,
                BarBackIngredient.TAG_SILVER_TEQUILA
            };
            // Spirit highlights are drawn from Heroes, so a tagged ingredient without a positive
            // Proof is not shown. The mixer highlights below are drawn from the full Ingredients
            // list.
            List<FilterItemViewModel<IBarBackModel>> highlightIngredients =
                Heroes.Where(x =>
                {
                    var data = x.Data;
                    return data != null && highlightTags.Contains(data.Tag);
                }).ToList();
            HeroesHighlight = new ObservableCollection<BaseViewModel>(highlightIngredients.OrderBy(x => x.Text));
            highlightTags = new List<string>
            {
                BarBackIngredient.TAG_ORANGE_JUICE,
                BarBackIngredient.TAG_CHERRY,
                BarBackIngredient.TAG_CRANBERRY_JUICE,
                BarBackIngredient.TAG_CREAM,
                BarBackIngredient.TAG_GRENADINE,
                BarBackIngredient.TAG_COLA
            };
            highlightIngredients =
                Ingredients.Where(x =>
                {
                    var data = x.Data;
                    return data != null && highlightTags.Contains(data.Tag);
                }).ToList();
            IngredientsHighlight = new ObservableCollection<BaseViewModel>(highlightIngredients.OrderBy(x => x.Text));

            // Flavors/Descriptions
            highlightTags = new List<string>
            {
                DescriptionLaboratory.DESCRIPTION_SCORE_SWEET.Tag,
                DescriptionLaboratory.DESCRIPTION_SCORE_TART.Tag,
                DescriptionLaboratory.DESCRIPTION_FILTER_SCORE_SMOOTH.Tag,
                DescriptionLaboratory.DESCRIPTION_SCORE_FRUITY.Tag
            };
            List<FilterItemViewModel<ScoredDescription>> highlightFlavors =
                Descriptions.Where(x =>
                {
                    var data = x.Data;
                    return data != null && highlightTags.Contains(data.Tag);
                }).ToList();
            DescriptionsHighlight =
                new ObservableCollection<BaseViewModel>(highlightFlavors.OrderBy(x => x.Text));
        }

        /// <summary>
        /// Appends to each of six highlight collections a category entry holding that section's
        /// full sorted list plus a copy of the highlight items. The ToList snapshot is taken before
        /// Add, so it excludes the category entry itself. Temperatures, strengths and sizes get no
        /// category entry.
        /// </summary>
        private void InitializeCategories()
        {
            // The full pack list is ordered by Timestamp, then by AltText.
            PacksHighlight.Add(new RecipeFilterCategoryViewModel("Drink Packs",
                new List<BaseViewModel>(Packs.OrderBy(x => x.Data.Timestamp).ThenBy(x => x.AltText)),
                PacksHighlight.ToList()));
            TypesHighlight.Add(new RecipeFilterCategoryViewModel("Types",
                new List<BaseViewModel>(Types.OrderBy(x => x.AltText)), TypesHighlight.ToList()));
            // The full color list leaves out child colors, which FlushIntoFilter selects through
            // their checked parent.
            ColorsHighlight.Add(new RecipeFilterCategoryViewModel("Colors",
                new List<BaseViewModel>(Colors.Where(x => !((BarBackDrinkColor) x.Data).ParentColorID.HasValue).OrderBy(x => x.AltText)),
                ColorsHighlight.ToList()));
            HeroesHighlight.Add(new RecipeFilterCategoryViewModel("Heroes",
                new List<BaseViewModel>(Heroes.OrderBy(x => x.AltText)), HeroesHighlight.ToList()));
            IngredientsHighlight.Add(new RecipeFilterCategoryViewModel("Ingredients",
                new List<BaseViewModel>(Ingredients.OrderBy(x => x.AltText)), IngredientsHighlight.ToList()));
            DescriptionsHighlight.Add(new RecipeFilterCategoryViewModel("Flavors",
                new List<BaseViewModel>(Descriptions.OrderBy(x => x.AltText)), DescriptionsHighlight.ToList()));
        }

        /// <summary>
        /// Pushes the working filter into the page. It writes the InStock and Bookmark backing
        /// fields and raises notifications by hand, so no flush starts mid-sync. A null or absent
        /// selection leaves every item in that section unchecked.
        /// </summary>
        private void SynchronizeWithFilter()
        {
            // A null InStock value counts as unchecked.
            m_InStock = InProgressFilter.GetInclusiveInStock().HasValue && InProgressFilter.GetInclusiveInStock().Value;
            OnPropertyChanged(nameof(InStock));

            m_Bookmark = InProgressFilter.GetInclusiveBookmark().HasValue && InProgressFilter.GetInclusiveBookmark().Value;
            OnPropertyChanged(nameof(Bookmark));

            List<string> selectedPacks = InProgressFilter.GetInclusivePack();
            Packs.ForEach(x => x.IsChecked = selectedPacks != null && selectedPacks.Contains((string) x.UID));

            List<int> selectedTypes = InProgressFilter.GetInclusiveType();
            Types.ForEach(x => x.IsChecked = selectedTypes != null && selectedTypes.Contains((int) x.UID));

            List<int> selectedTemps = InProgressFilter.GetInclusiveTemp();
            Temps.ForEach(x => x.IsChecked = selectedTemps != null && selectedTemps.Contains((int) x.UID));

            List<int> selectedColors = InProgressFilter.GetInclusiveColor();
            Colors.ForEach(x => x.IsChecked = selectedColors != null && selectedColors.Contains((int) x.UID));

            List<ScoreRange> selectedStrengths = InProgressFilter.GetInclusiveStrength();
            // Strengths and sizes are matched by ScoreRange equality, since their labels were
            // rewritten.
            Strengths.ForEach(x => x.IsChecked = selectedStrengths != null && selectedStrengths.Any(y => x.Data.ScoreRange.Equals(y)));

            List<ScoreRange> selectedSizes = InProgressFilter.GetInclusiveSize();
            Sizes.ForEach(x => x.IsChecked = selectedSizes != null && selectedSizes.Any(y => x.Data.ScoreRange.Equals(y)));

            List<int> selectedHeroes = InProgressFilter.GetInclusiveHero();
            Heroes.ForEach(x => x.IsChecked = selectedHeroes != null && selectedHeroes.Contains((int) x.UID));

            List<int> selectedIngredients = InProgressFilter.GetInclusiveIngredient();
            Ingredients.ForEach(x => x.IsChecked = selectedIngredients != null && selectedIngredients.Contains((int) x.UID));

            List<ScoredDescription> selectedFlavors = InProgressFilter.GetInclusiveDescription();
            // Flavors are matched by Tag, so an equal tag is enough even when the filter holds a
            // different ScoredDescription instance.
            Descriptions.ForEach(x =>
                x.IsChecked = selectedFlavors != null && selectedFlavors.Any(y => x.Data.Tag.Equals(y.Tag)));
        }

        /// <summary>
        /// Item clicks and explicit footer updates take the same path. Both start UpdateFooterAsync
        /// without awaiting it.
        /// </summary>
        private void OnFilterItemSelected() => UpdateFooterAsync();

        private void UpdateFooter() => UpdateFooterAsync();

        /// <summary>
        /// Flushes first, so the count reflects the current check marks. The counts read "1 filter
        /// applied" or "3 filters applied", and "(1 drink)" or "(0 drinks)". Because callers do not
        /// await this method, quick clicks can overlap, and whichever run finishes its filtering
        /// last writes the footer.
        /// </summary>
        private async void UpdateFooterAsync()
        {
            FlushIntoFilter();
            int numFilters = InProgressFilter.FilterCount;
            FiltersApplied = $"{(numFilters == 1 ? "1 filter" : $"{numFilters} filters")} applied";
            try
            {
                // If FilterAsync throws, the catch below swallows the exception. FiltersApplied
                // has already been updated by then, but no change notification is raised, so the
                // footer keeps showing its previous text.
                var filteredDrinks = await InProgressFilter.FilterAsync(InProgressDrinkCollection, null);
                int drinksAvailable = filteredDrinks.Count;
                DrinksAvailable = $"({drinksAvailable} drink" + (drinksAvailable == 1 ? string.Empty : "s") + ")";
                OnPropertyChanged(nameof(FiltersApplied));
                OnPropertyChanged(nameof(DrinksAvailable));
                OnPropertyChanged(nameof(IsFooterVisible));
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
