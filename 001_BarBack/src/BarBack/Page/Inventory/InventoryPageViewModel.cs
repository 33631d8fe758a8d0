/*
 * Builds the inventory page's data from the flyweight caches. Glasses and visible ingredients are
 * split into eight categories. Each category is kept both as a private sorted list and as a public
 * observable copy whose items report taps back to this class. The constructor has to run its three
 * setup steps in order, because the highlight and essentials collections are carved out of the
 * observable collections built first. Highlights mix a few tagged items with a trailing category
 * entry that carries the whole category, while essentials gather a fixed set of tags from three
 * categories. A search passes every category's full list and the trimmed text to FilterByName, and
 * taps collect distinct items in UpdatedInventoryItems.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BarBack.Common.Adapter;
using BarBack.Common.Extension;
using BarBack.Core.Context;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Model.BarBackModel;
using BarBack.Common.ViewModel;
using Xamarin.Forms.Internals;

namespace BarBack.Page.Inventory
{
    public class InventoryPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Items tapped on this page, in tap order and at most one per Tag. Only
        /// OnInventoryItemSelected adds to it, and nothing in this class removes entries.
        /// </summary>
        public List<IInventoryItem> UpdatedInventoryItems { get; private set; }

        /// <summary>
        /// True once any item has been tapped. For example, two taps on the same item leave a count
        /// of one, and this still reads true.
        /// </summary>
        public bool WasInventoryChanged => UpdatedInventoryItems.Count > 0;

        private bool m_IsSearching;

        /// <summary>
        /// PerformSearch sets this to true for non-empty text and to false for null, empty or
        /// whitespace-only text. The setter goes through the base class's SetProperty.
        /// </summary>
        public bool IsSearching
        {
            get => m_IsSearching;
            set => SetProperty(ref m_IsSearching, value);
        }

        /// <summary>
        /// These private lists hold the complete, name-sorted items of each category and are never
        /// bound directly. PerformSearch passes them to FilterByName, and the highlight category
        /// entries are built from them.
        /// </summary>
        private List<InventoryItemViewModel> Glasses { get; set; }

        private List<InventoryItemViewModel> Spirits { get; set; }

        private List<InventoryItemViewModel> Liqueurs { get; set; }

        private List<InventoryItemViewModel> Mixers { get; set; }

        private List<InventoryItemViewModel> Garnishes { get; set; }

        private List<InventoryItemViewModel> Wines { get; set; }

        private List<InventoryItemViewModel> Beers { get; set; }

        private List<InventoryItemViewModel> Others { get; set; }

        /// <summary>
        /// These bound collections start out holding every item of the matching private list, in
        /// the same order. They are the targets that PerformSearch hands to FilterByName.
        /// </summary>
        public ObservableCollection<InventoryItemViewModel> GlassesColl { get; set; }

        public ObservableCollection<InventoryItemViewModel> SpiritsColl { get; set; }

        public ObservableCollection<InventoryItemViewModel> LiqueursColl { get; set; }

        public ObservableCollection<InventoryItemViewModel> MixersColl { get; set; }

        public ObservableCollection<InventoryItemViewModel> GarnishesColl { get; set; }

        public ObservableCollection<InventoryItemViewModel> WinesColl { get; set; }

        public ObservableCollection<InventoryItemViewModel> BeersColl { get; set; }

        public ObservableCollection<InventoryItemViewModel> OthersColl { get; set; }

        /// <summary>
        /// The highlight collections are typed as BaseInventoryViewModel so that item view models
        /// and one InventoryCategoryViewModel can share a list. EssentialsHighlight holds items
        /// only.
        /// </summary>
        public ObservableCollection<BaseInventoryViewModel> EssentialsHighlight { get; private set; }

        public ObservableCollection<BaseInventoryViewModel> GlassesHighlight { get; private set; }

        public ObservableCollection<BaseInventoryViewModel> SpiritsHighlight { get; private set; }

        public ObservableCollection<BaseInventoryViewModel> LiqueursHighlight { get; private set; }

        public ObservableCollection<BaseInventoryViewModel> MixersHighlight { get; private set; }

        public ObservableCollection<BaseInventoryViewModel> GarnishesHighlight { get; private set; }

        public ObservableCollection<BaseInventoryViewModel> WinesHighlight { get; private set; }

        public ObservableCollection<BaseInventoryViewModel> BeersHighlight { get; private set; }

        public ObservableCollection<BaseInventoryViewModel> OthersHighlight { get; private set; }

        public InventoryPageViewModel()
        {
            // Created before the collections, so the list exists before any tap handler wired
            // during InitializeCollections can run.
            UpdatedInventoryItems = new List<IInventoryItem>();
            IsSearching = false;

            // Order matters here. InitializeHighlights and InitializeEssentials read GlassesColl,
            // SpiritsColl and the other collections, so calling them first would dereference null.
            InitializeCollections();
            InitializeHighlights();
            InitializeEssentials();
        }

        public void PerformSearch(string text)
        {
            // Null input stays null through the ?. operator. Like whitespace-only text, which
            // trims to an empty string, it takes the early return below.
            text = text?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                // Only the flag is changed on this path; the bound collections keep whatever they
                // currently hold.
                IsSearching = false;
                return;
            }
            IsSearching = true;

            // One options object, name-only and case-insensitive, is shared by all eight
            // categories.
            ObsCollSearchParams searchParams = new ObsCollSearchParams {SearchType = NameSearchType.NameOnly, CaseInsensitive = true};
            // Each call receives the full private source list next to the bound collection. The
            // filter input is therefore the whole category every time, whatever an earlier search
            // left in the collection.
            GlassesColl.FilterByName(Glasses, text, searchParams);
            SpiritsColl.FilterByName(Spirits, text, searchParams);
            LiqueursColl.FilterByName(Liqueurs, text, searchParams);
            MixersColl.FilterByName(Mixers, text, searchParams);
            GarnishesColl.FilterByName(Garnishes, text, searchParams);
            WinesColl.FilterByName(Wines, text, searchParams);
            BeersColl.FilterByName(Beers, text, searchParams);
            OthersColl.FilterByName(Others, text, searchParams);
        }

        private void InitializeCollections()
        {
            // Glasses
            ContextFlyweight<BarBackGlassContext, BarBackGlass> glassFlyweight = FlyweightManager.GetContextFlyweight<BarBackGlassContext, BarBackGlass>();
            // Glasses with a null or empty AltName are dropped before sorting by Name. They never
            // reach the page, search, highlights or essentials.
            Glasses = glassFlyweight.GetAll().Where(x => !string.IsNullOrEmpty(x.Model.AltName)).OrderBy(x => x.Model.Name).ToList().ToViewModel();
            // The observable copy is built from the finished list, so it starts with the same
            // items in the same order.
            GlassesColl = new ObservableCollection<InventoryItemViewModel>(Glasses);
            // Each lambda captures its own x, so a tap reports that item's InventoryItem to
            // OnInventoryItemSelected. The same wiring repeats for every category below.
            GlassesColl.ForEach(x => x.OnClickAction = () => { OnInventoryItemSelected(x.InventoryItem); });

            // Ingredients
            List<BarBackIngredientType> barBackIngredientTypes = FlyweightManager.GetBarBackFlyweight<BarBackIngredientType>().GetByTag(new List<string>
            {
                BarBackIngredientType.TAG_SPIRIT,
                BarBackIngredientType.TAG_LIQUEUR,
                BarBackIngredientType.TAG_MIXER,
                BarBackIngredientType.TAG_GARNISH,
                BarBackIngredientType.TAG_BEER,
                BarBackIngredientType.TAG_OTHER,
                BarBackIngredientType.TAG_WINE
            });
            // Ingredients not visible in the manager are excluded once here, before the split by
            // type, so no category below can contain them.
            List<BarBackIngredientContext> barBackIngredients = FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>().GetAll().Where(x => x.Model.IsVisibleInManager).ToList();

            // Spirits
            BarBackIngredientType spiritType = barBackIngredientTypes.Where(x => x.Tag.Equals(BarBackIngredientType.TAG_SPIRIT)).First();
            // First() throws InvalidOperationException if GetByTag returned no type carrying
            // TAG_SPIRIT, and the same holds for each of the seven type lookups. An ingredient
            // joins a category only when its IngredientTypeID equals that type's ID.
            Spirits = barBackIngredients.Where(x => x.Model.IngredientTypeID == spiritType.ID).OrderBy(x => x.Model.Name).ToList().ToViewModel();
            SpiritsColl = new ObservableCollection<InventoryItemViewModel>(Spirits);
            SpiritsColl.ForEach(x => x.OnClickAction = () => { OnInventoryItemSelected(x.InventoryItem); });

            // Liqueurs
            BarBackIngredientType liqueurType = barBackIngredientTypes.Where(x => x.Tag.Equals(BarBackIngredientType.TAG_LIQUEUR)).First();
            Liqueurs = barBackIngredients.Where(x => x.Model.IngredientTypeID == liqueurType.ID).OrderBy(x => x.Model.Name).ToList().ToViewModel();
            LiqueursColl = new ObservableCollection<InventoryItemViewModel>(Liqueurs);
            LiqueursColl.ForEach(x => x.OnClickAction = () => { OnInventoryItemSelected(x.InventoryItem); });

            // Mixers
            BarBackIngredientType mixerType = barBackIngredientTypes.Where(x => x.Tag.Equals(BarBackIngredientType.TAG_MIXER)).First();
            Mixers = barBackIngredients.Where(x => x.Model.IngredientTypeID == mixerType.ID).OrderBy(x => x.Model.Name).ToList().ToViewModel();
            MixersColl = new ObservableCollection<InventoryItemViewModel>(Mixers);
            MixersColl.ForEach(x => x.OnClickAction = () => { OnInventoryItemSelected(x.InventoryItem); });

            // Garnishes
            BarBackIngredientType garnishType = barBackIngredientTypes.Where(x => x.Tag.Equals(BarBackIngredientType.TAG_GARNISH)).First();
            Garnishes = barBackIngredients.Where(x => x.Model.IngredientTypeID == garnishType.ID).OrderBy(x => x.Model.Name).ToList().ToViewModel();
            GarnishesColl = new ObservableCollection<InventoryItemViewModel>(Garnishes);
            GarnishesColl.ForEach(x => x.OnClickAction = () => { OnInventoryItemSelected(x.InventoryItem); });

            // Wines
            BarBackIngredientType wineType = barBackIngredientTypes.Where(x => x.Tag.Equals(BarBackIngredientType.TAG_WINE)).First();
            Wines = barBackIngredients.Where(x => x.Model.IngredientTypeID == wineType.ID).OrderBy(x => x.Model.Name).ToList().ToViewModel();
            WinesColl = new ObservableCollection<InventoryItemViewModel>(Wines);
            WinesColl.ForEach(x => x.OnClickAction = () => { OnInventoryItemSelected(x.InventoryItem); });

            // Beers
            BarBackIngredientType beerType = barBackIngredientTypes.Where(x => x.Tag.Equals(BarBackIngredientType.TAG_BEER)).First();
            Beers = barBackIngredients.Where(x => x.Model.IngredientTypeID == beerType.ID).OrderBy(x => x.Model.Name).ToList().ToViewModel();
            BeersColl = new ObservableCollection<InventoryItemViewModel>(Beers);
            BeersColl.ForEach(x => x.OnClickAction = () => { OnInventoryItemSelected(x.InventoryItem); });

            // Others
            BarBackIngredientType otherType = barBackIngredientTypes.Where(x => x.Tag.Equals(BarBackIngredientType.TAG_OTHER)).First();
            // Ingredients whose type matches none of the seven tagged types end up in no category
            // at all.
            Others = barBackIngredients.Where(x => x.Model.IngredientTypeID == otherType.ID).OrderBy(x => x.Model.Name).ToList().ToViewModel();
            OthersColl = new ObservableCollection<InventoryItemViewModel>(Others);
            OthersColl.ForEach(x => x.OnClickAction = () => { OnInventoryItemSelected(x.InventoryItem); });
        }

        /// <summary>
        /// Must run after InitializeCollections. For each category, it picks the items whose Tag is
        /// in a fixed list and sorts them by Text. It then appends one InventoryCategoryViewModel
        /// holding the whole category sorted by AltText.
        /// </summary>
        private void InitializeHighlights()
        {
            // Glasses
            List<string> highlightTags = new List<string>
            {
                BarBackGlass.TAG_COLLINS,
                BarBackGlass.TAG_HIGHBALL,
                BarBackGlass.TAG_MARGARITA,
                BarBackGlass.TAG_ROCKS,
                BarBackGlass.TAG_SHOOTERS,
                BarBackGlass.TAG_SHOT
            };
            // Tags with no matching item are simply absent, and the result follows Text order
            // rather than the order of the tag list. For example, if four of the six glass tags
            // match, GlassesHighlight ends up with four items plus the category entry, five
            // entries in all.
            List<InventoryItemViewModel> highlightItems = GlassesColl.Where(x => highlightTags.Contains(x.InventoryItem.Tag)).ToList();
            GlassesHighlight = new ObservableCollection<BaseInventoryViewModel>(highlightItems.OrderBy(x => x.Text));
            // The category entry is always added last, even when no tag matched. Every highlight
            // collection therefore holds at least one entry.
            GlassesHighlight.Add(new InventoryCategoryViewModel(
                "Glasses",
                Glasses.OrderBy(x => x.AltText).ToList()
            ));

            // Spirits
            highlightTags = new List<string>
            {
                BarBackIngredient.TAG_VODKA,
                BarBackIngredient.TAG_BOURBON,
                BarBackIngredient.TAG_GIN,
                BarBackIngredient.TAG_SILVER_TEQUILA,
                BarBackIngredient.TAG_SCOTCH,
                BarBackIngredient.TAG_LIGHT_RUM
            };
            // highlightTags is reassigned to a new list for each category. Each Where is forced
            // through ToList before that reassignment, and the OrderBy is enumerated by the
            // collection constructor, so earlier results are not affected by later tag lists.
            highlightItems = SpiritsColl.Where(x => highlightTags.Contains(x.InventoryItem.Tag)).ToList();
            SpiritsHighlight = new ObservableCollection<BaseInventoryViewModel>(highlightItems.OrderBy(x => x.Text));
            SpiritsHighlight.Add(new InventoryCategoryViewModel(
                "Spirits",
                Spirits.OrderBy(x => x.AltText).ToList()
            ));

            // Liqueurs
            highlightTags = new List<string>
            {
                BarBackIngredient.TAG_TRIPLE_SEC,
                BarBackIngredient.TAG_WHITE_CREME_DE_CACAO,
                BarBackIngredient.TAG_COFFEE_LIQUEUR,
                BarBackIngredient.TAG_IRISH_CREAM,
                BarBackIngredient.TAG_AMARETTO
            };
            highlightItems = LiqueursColl.Where(x => highlightTags.Contains(x.InventoryItem.Tag)).ToList();
            LiqueursHighlight = new ObservableCollection<BaseInventoryViewModel>(highlightItems.OrderBy(x => x.Text));
            LiqueursHighlight.Add(new InventoryCategoryViewModel(
                "Liqueurs",
                Liqueurs.OrderBy(x => x.AltText).ToList()
            ));

            // Mixers
            highlightTags = new List<string>
            {
                BarBackIngredient.TAG_LIME_JUICE,
                BarBackIngredient.TAG_GRENADINE,
                BarBackIngredient.TAG_ORANGE_JUICE,
                BarBackIngredient.TAG_PINEAPPLE_JUICE,
                BarBackIngredient.TAG_CRANBERRY_JUICE,
                BarBackIngredient.TAG_COLA,
                BarBackIngredient.TAG_CREAM,
                BarBackIngredient.TAG_SWEET_AND_SOUR
            };
            // Mixers has the longest tag list, eight tags. The same rule applies: only tags that
            // match an item in MixersColl appear, followed by the Mixers category entry.
            highlightItems = MixersColl.Where(x => highlightTags.Contains(x.InventoryItem.Tag)).ToList();
            MixersHighlight = new ObservableCollection<BaseInventoryViewModel>(highlightItems.OrderBy(x => x.Text));
            MixersHighlight.Add(new InventoryCategoryViewModel(
                "Mixers",
                Mixers.OrderBy(x => x.AltText).ToList()
            ));

            // Garnishes
            highlightTags = new List<string>
            {
                BarBackIngredient.TAG_LIME_WEDGE,
                BarBackIngredient.TAG_CHERRY,
                BarBackIngredient.TAG_ORANGE_SLICE,
                BarBackIngredient.TAG_LEMON_WEDGE,
                BarBackIngredient.TAG_OLIVE
            };
            highlightItems = GarnishesColl.Where(x => highlightTags.Contains(x.InventoryItem.Tag)).ToList();
            GarnishesHighlight = new ObservableCollection<BaseInventoryViewModel>(highlightItems.OrderBy(x => x.Text));
            GarnishesHighlight.Add(new InventoryCategoryViewModel(
                "Garnishes",
                Garnishes.OrderBy(x => x.AltText).ToList()
            ));

            // Wines
            highlightTags = new List<string>
            {
                BarBackIngredient.TAG_SWEET_VERMOUTH,
                BarBackIngredient.TAG_DRY_VERMOUTH,
                BarBackIngredient.TAG_CHAMPAGNE
            };
            // Wines uses three tags, and Beers and Others below use two each. Several items
            // sharing one tag would all be included, since Contains is tested per item.
            highlightItems = WinesColl.Where(x => highlightTags.Contains(x.InventoryItem.Tag)).ToList();
            WinesHighlight = new ObservableCollection<BaseInventoryViewModel>(highlightItems.OrderBy(x => x.Text));
            WinesHighlight.Add(new InventoryCategoryViewModel(
                "Wines",
                Wines.OrderBy(x => x.AltText).ToList()
            ));

            // Beers
            highlightTags = new List<string>
            {
                BarBackIngredient.TAG_GINGER_BEER,
                BarBackIngredient.TAG_STOUT
            };
            highlightItems = BeersColl.Where(x => highlightTags.Contains(x.InventoryItem.Tag)).ToList();
            BeersHighlight = new ObservableCollection<BaseInventoryViewModel>(highlightItems.OrderBy(x => x.Text));
            BeersHighlight.Add(new InventoryCategoryViewModel(
                "Beers",
                Beers.OrderBy(x => x.AltText).ToList()
            ));

            // Others
            highlightTags = new List<string>
            {
                BarBackIngredient.TAG_SALT,
                BarBackIngredient.TAG_SUGAR
            };
            // OthersColl is also scanned by InitializeEssentials for ice and simple syrup, so
            // those items can appear both here and in the essentials.
            highlightItems = OthersColl.Where(x => highlightTags.Contains(x.InventoryItem.Tag)).ToList();
            OthersHighlight = new ObservableCollection<BaseInventoryViewModel>(highlightItems.OrderBy(x => x.Text));
            OthersHighlight.Add(new InventoryCategoryViewModel(
                "Others",
                Others.OrderBy(x => x.AltText).ToList()
            ));
        }

        /// <summary>
        /// Must run after InitializeCollections. It gathers the mixing glass and mixing tin from
        /// glasses, bitters from liqueurs, and ice and simple syrup from others. Tag.Equals is
        /// called on each scanned item's Tag, so those tags must be non-null.
        /// </summary>
        private void InitializeEssentials()
        {
            var essentials = new List<InventoryItemViewModel>();

            // Glasses
            essentials.AddRange(GlassesColl.Where(x => x.InventoryItem.Tag.Equals(BarBackGlass.TAG_MIXING_GLASS) ||
                                                       x.InventoryItem.Tag.Equals(BarBackGlass.TAG_MIXING_TIN)));

            // Ingredients
            essentials.AddRange(LiqueursColl.Where(x => x.InventoryItem.Tag.Equals(BarBackIngredient.TAG_BITTERS)));
            // Only these categories are searched. An ice or simple syrup item filed under another
            // ingredient type would not appear in the essentials.
            essentials.AddRange(OthersColl.Where(x => x.InventoryItem.Tag.Equals(BarBackIngredient.TAG_ICE) ||
                                                      x.InventoryItem.Tag.Equals(BarBackIngredient.TAG_SIMPLE_SYRUP)));

            // Items are sorted by Text across all three source categories, so glasses and
            // ingredients interleave. Unlike the other highlights, no category entry is appended.
            EssentialsHighlight = new ObservableCollection<BaseInventoryViewModel>(essentials.OrderBy(x => x.Text));
        }

        /// <summary>
        /// Records the tapped item only if no recorded item shares its Tag. The first tapped
        /// instance is kept and later taps with the same Tag are ignored. The check scans the whole
        /// list on each tap, and itemSelected and every recorded Tag must be non-null for Equals to
        /// run.
        /// </summary>
        private void OnInventoryItemSelected(IInventoryItem itemSelected)
        {
            if (!UpdatedInventoryItems.Any(x => x.Tag.Equals(itemSelected.Tag)))
            {
                UpdatedInventoryItems.Add(itemSelected);
            }
        }


    }
}
