/*
 * Builds the option lists for the custom recipe editor's selector controls: drink types, serving
 * glasses, rims, washes, transfer steps, garnishes, and the ingredients and quantities that can be
 * muddled. Each list is created on first access from the flyweight catalog and cached for the
 * lifetime of the page, so preferences and theme read during that first build stay in effect until
 * a new page is created. Each item carries the catalog entity's ID plus display text, and
 * sometimes a subtext or icon. The muddle ingredient and muddle quantity lists are both derived
 * from a single ingredient-to-quantities map, so that map must be complete before either selector
 * is built.
 */
using BarBack.Common.Enum;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.BarBackModel;
using BarBack.Laboratory.Image;
using BarBack.Page.Control.Selector;
using BarBack.Storage;
using BarBack.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace BarBack.Page.Custom.Recipe.Editor
{
    public partial class CustomRecipeEditorPage : ContentPage
    {
        #region Selector Items

        /// <summary>
        /// Drink types sorted by Name, with each type's Description shown as the subtext under the
        /// name.
        /// </summary>
        private List<SelectorItemViewModel> DrinkTypeSelectorItems
        {
            get
            {
                // Builds the list only on first access. Later calls return the same instance, so
                // catalog changes after that point are not picked up.
                if (m_DrinkTypeSelectorItems == null)
                {
                    m_DrinkTypeSelectorItems = new List<SelectorItemViewModel>();
                    foreach (BarBackDrinkType drinkType in FlyweightManager.GetBarBackFlyweight<BarBackDrinkType>().GetAll().OrderBy(x => x.Name))
                    {
                        m_DrinkTypeSelectorItems.Add(new SelectorItemViewModel(drinkType.ID, drinkType.Name) { Subtext = drinkType.Description });
                    }
                }
                return m_DrinkTypeSelectorItems;
            }
        }

        /// <summary>
        /// Glass options with a size subtext and a glass icon.
        /// </summary>
        private List<SelectorItemViewModel> ServingGlassSelectorItems
        {
            get
            {
                if (m_ServingGlassSelectorItems == null)
                {
                    m_ServingGlassSelectorItems = new List<SelectorItemViewModel>();
                    // Sorting happens on Name, but the item text shown to the user is AltName, so
                    // the visible order can differ from alphabetical order of the displayed
                    // labels.
                    List<BarBackGlass> barBackGlasses = FlyweightManager.GetBarBackFlyweight<BarBackGlass>().GetAll().OrderBy(x => x.Name).ToList();
                    // Mixing tins, mixing glasses and blenders are preparation vessels, not
                    // serving glasses, so they are removed before any items are created.
                    barBackGlasses.RemoveAll(x => x.Tag.Equals(BarBackGlass.TAG_MIXING_TIN) || x.Tag.Equals(BarBackGlass.TAG_MIXING_GLASS) || x.Tag.Equals(BarBackGlass.TAG_BLENDER));
                    // Icon size comes from the app resource dictionary, with 10 used as the
                    // fallback when the key is absent.
                    double glassIconSize = Application.Current.Resources.TryGetValue("DOUBLE_SIZE_ICON_MEDIUM", out object value) ? (double)value : 10f;
                    foreach (BarBackGlass barBackGlass in barBackGlasses)
                    {
                        // The default subtext is whole ounces, so a 5.5 oz glass shows as "6 oz".
                        // Note that Math.Round uses banker's rounding, which rounds a 4.5 oz glass
                        // to "4 oz".
                        string subText = $"{Math.Round(barBackGlass.SizeOunces, 0)} oz";
                        // The metric check replaces the ounce text with a centiliter value, using
                        // whatever unit preference is set at the moment of first build.
                        if (PreferenceManager.MeasurementUnit == MeasurementUnit.Metric)
                        {
                            subText = $"{MathUtility.ConvertOuncesToCentiliterPretty(barBackGlass.SizeOunces)} cl";
                        }
                        m_ServingGlassSelectorItems.Add(new SelectorItemViewModel(barBackGlass.ID, barBackGlass.AltName)
                        {
                            Subtext = subText,
                            LeftSideContentImage = ImageLaboratory.GetGlass(barBackGlass),
                            LeftSideContentSize = glassIconSize
                        });
                    }
                    // In the light theme, every glass icon gets the dark-theme background color
                    // from resources, and only when that resource exists. This runs after all
                    // items are created so that each one receives the color.
                    if (DisplayLaboratory.CurrentTheme == ApplicationTheme.Light && Application.Current.Resources.TryGetValue("COLOR_BACKGROUND_DT", out object value2))
                    {
                        foreach (SelectorItemViewModel selectorItemViewModel in m_ServingGlassSelectorItems)
                        {
                            selectorItemViewModel.LeftSideContentBackGroundColor = (Color)value2;
                        }
                    }
                }
                return m_ServingGlassSelectorItems;
            }
        }

        /// <summary>
        /// Rim options: ingredients matching the six listed tags, sorted and labelled by AltName.
        /// Item IDs are ingredient IDs.
        /// </summary>
        private List<SelectorItemViewModel> RimSelectorItems
        {
            get
            {
                if (m_RimSelectorItems == null)
                {
                    m_RimSelectorItems = new List<SelectorItemViewModel>();
                    List<BarBackIngredient> barBackIngredients = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>() {
                        BarBackIngredient.TAG_CINNAMON, BarBackIngredient.TAG_CHOCOLATE, BarBackIngredient.TAG_CHOCOLATE_SYRUP, BarBackIngredient.TAG_SALT,
                        BarBackIngredient.TAG_SPRINKLES, BarBackIngredient.TAG_SUGAR });
                    foreach (BarBackIngredient barBackIngredient in barBackIngredients.OrderBy(x => x.AltName))
                    {
                        m_RimSelectorItems.Add(new SelectorItemViewModel(barBackIngredient.ID, barBackIngredient.AltName));
                    }
                }
                return m_RimSelectorItems;
            }
        }

        /// <summary>
        /// Wash options: every ingredient whose type is spirit, liqueur, mixer, wine or beer.
        /// </summary>
        private List<SelectorItemViewModel> WashSelectorItems
        {
            get
            {
                if (m_WashSelectorItems == null)
                {
                    m_WashSelectorItems = new List<SelectorItemViewModel>();
                    // Resolves the five type tags to type IDs first, so that the ingredient filter
                    // below compares integer IDs rather than tags.
                    List<int> ingredientTypes = FlyweightManager.GetBarBackFlyweight<BarBackIngredientType>().GetByTag(new List<string>() {
                        BarBackIngredientType.TAG_SPIRIT, BarBackIngredientType.TAG_LIQUEUR, BarBackIngredientType.TAG_MIXER,
                        BarBackIngredientType.TAG_WINE, BarBackIngredientType.TAG_BEER }).Select(x => x.ID).ToList();
                    // Walks the entire ingredient catalog and keeps those whose IngredientTypeID
                    // is in the type-ID list, sorted by AltName.
                    foreach (BarBackIngredient barBackIngredient in FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetAll()
                        .Where(x => ingredientTypes.Contains(x.IngredientTypeID)).OrderBy(x => x.AltName).ToList())
                    {
                        m_WashSelectorItems.Add(new SelectorItemViewModel(barBackIngredient.ID, barBackIngredient.AltName));
                    }
                }
                return m_WashSelectorItems;
            }
        }

        /// <summary>
        /// Transfer step options, taken from activities carrying any of the transfer tags.
        /// </summary>
        private List<SelectorItemViewModel> TransferSelectorItems
        {
            get
            {
                if (m_TransferSelectorItems == null)
                {
                    m_TransferSelectorItems = new List<SelectorItemViewModel>();

                    // Sorting uses Name while the displayed text is the AltName, so the two orders
                    // can differ.
                    foreach (BarBackActivity barBackActivity in FlyweightManager.GetBarBackFlyweight<BarBackActivity>().GetByTag(BarBackActivity.TagsTransfer).OrderBy(x => x.Name))
                    {
                        // The AltName is title-cased with en-US rules, so "double strain" becomes
                        // "Double Strain". Words that are entirely upper case are left as they are
                        // by TextInfo.ToTitleCase.
                        m_TransferSelectorItems.Add(new SelectorItemViewModel(barBackActivity.ID, new CultureInfo("en-US", false).TextInfo.ToTitleCase(barBackActivity.AltName)));
                    }
                }
                return m_TransferSelectorItems;
            }
        }

        /// <summary>
        /// Garnish options: every ingredient whose ingredient type carries the garnish tag, sorted
        /// and labelled by AltName.
        /// </summary>
        private List<SelectorItemViewModel> GarnishSelectorItems
        {
            get
            {
                if (m_GarnishSelectorItems == null)
                {
                    m_GarnishSelectorItems = new List<SelectorItemViewModel>();
                    // The single garnish tag is turned into type IDs, and ingredients are then
                    // matched by IngredientTypeID, as in the wash list.
                    List<int> ingredientTypes = FlyweightManager.GetBarBackFlyweight<BarBackIngredientType>().GetByTag(new List<string>() {
                        BarBackIngredientType.TAG_GARNISH }).Select(x => x.ID).ToList();
                    foreach (BarBackIngredient barBackIngredient in FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetAll().ToList()
                        .Where(x => ingredientTypes.Contains(x.IngredientTypeID)).OrderBy(x => x.AltName).OrderBy(x => x.AltName))
                    {
                        m_GarnishSelectorItems.Add(new SelectorItemViewModel(barBackIngredient.ID, barBackIngredient.AltName));
                    }
                }
                return m_GarnishSelectorItems;
            }
        }

        /// <summary>
        /// Muddle ingredient options, taken from the keys of MuddleMap, so an ingredient can be
        /// muddled only if the map lists it.
        /// </summary>
        private List<SelectorItemViewModel> MuddleIngredientSelectorItems
        {
            get
            {
                if (m_MuddleIngredientSelectorItems == null)
                {
                    m_MuddleIngredientSelectorItems = new List<SelectorItemViewModel>();
                    foreach (int barBackIngredientFK in MuddleMap.Keys)
                    {
                        // Each key is looked up by ID, and an ID with no catalog entry is skipped
                        // instead of producing an empty item.
                        BarBackIngredient barBackIngredient = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByID(barBackIngredientFK);
                        if (barBackIngredient != null)
                        {
                            m_MuddleIngredientSelectorItems.Add(new SelectorItemViewModel(barBackIngredient.ID, barBackIngredient.AltName));
                        }
                    }
                    // The final list is sorted by displayed text, because dictionary key order
                    // carries no meaning.
                    m_MuddleIngredientSelectorItems = m_MuddleIngredientSelectorItems.OrderBy(x => x.Text).ToList();
                }
                return m_MuddleIngredientSelectorItems;
            }
        }

        /// <summary>
        /// Muddle quantity options: the union of the quantity IDs allowed for any muddle
        /// ingredient. The list is not narrowed to one ingredient here.
        /// </summary>
        private List<SelectorItemViewModel> MuddleQuantitySelectorItems
        {
            get
            {
                if (m_MuddleQuantitySelectorItems == null)
                {
                    m_MuddleQuantitySelectorItems = new List<SelectorItemViewModel>();
                    List<int> uniqueQuantityFKs = new List<int>();
                    // All quantity lists are merged into one flat list. The same quantity can
                    // appear under several ingredients or groups, and Distinct below reduces it to
                    // one item.
                    foreach (List<int> barBackQuantityFKs in MuddleMap.Values)
                    {
                        uniqueQuantityFKs.AddRange(barBackQuantityFKs);
                    }
                    List<BarBackQuantity> uniqueQuantities = new List<BarBackQuantity>();
                    foreach (int barBackQuantityFK in uniqueQuantityFKs.Distinct())
                    {
                        // IDs that do not resolve to a quantity are dropped.
                        BarBackQuantity barBackQuantity = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByID(barBackQuantityFK);
                        if (barBackQuantity != null)
                        {
                            uniqueQuantities.Add(barBackQuantity);
                        }
                    }
                    // Quantities are ordered by size in ounces, so the selector runs from smallest
                    // to largest.
                    foreach (BarBackQuantity barBackQuantity in uniqueQuantities.OrderBy(x => x.SizeOunces))
                    {
                        // By default the text is the quantity's own Description, or an empty
                        // string if it has none.
                        string desc = barBackQuantity.Description ?? "";
                        // Under metric units, most quantities are shown as centiliters. Drop-type
                        // quantities keep their Description, because a count of drops has no
                        // useful volume conversion.
                        if (PreferenceManager.MeasurementUnit == MeasurementUnit.Metric && !BarBackQuantity.TagsDrops.Contains(barBackQuantity.Tag))
                        {
                            desc = $"{MathUtility.ConvertOuncesToCentiliterPretty(barBackQuantity.SizeOunces)} cl";
                        }
                        m_MuddleQuantitySelectorItems.Add(new SelectorItemViewModel(barBackQuantity.ID, desc));
                    }
                }
                return m_MuddleQuantitySelectorItems;
            }
        }

        /// <summary>
        /// Maps each muddleable ingredient ID to the list of quantity IDs allowed for it.
        /// Ingredients are grouped by tag, and each group shares one set of quantities. Every key
        /// receives its own new List&lt;int&gt;, so changing one ingredient's list does not affect
        /// the others.
        /// </summary>
        private Dictionary<int, List<int>> MuddleMap
        {
            get
            {
                if (m_MuddleMap == null)
                {
                    m_MuddleMap = new Dictionary<int, List<int>>();

                    // Small fruits such as cherries, wedges and berries use the small-size
                    // quantities.
                    List<BarBackIngredient> muddleSmallIngredients = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>() {
                     BarBackIngredient.TAG_CHERRY, BarBackIngredient.TAG_LIME_WEDGE, BarBackIngredient.TAG_LEMON_WEDGE, BarBackIngredient.TAG_OLIVE,
                     BarBackIngredient.TAG_STRAWBERRY, BarBackIngredient.TAG_BLACKBERRY, BarBackIngredient.TAG_CRANBERRY});
                    List<BarBackQuantity> muddleSmallQuantities = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByTag(BarBackQuantity.TagsSizeSmall);
                    foreach (BarBackIngredient barBackIngredient in muddleSmallIngredients)
                    {
                        // Dictionary.Add throws if an ingredient ID is already a key, so each
                        // ingredient must be returned by only one of the tag groups in this
                        // getter.
                        m_MuddleMap.Add(barBackIngredient.ID, new List<int>(muddleSmallQuantities.Select(x => x.ID)));
                    }

                    // Slices, chile and cucumber use the medium-size quantities.
                    List<BarBackIngredient> muddleMediumIngredients = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>() {
                     BarBackIngredient.TAG_ORANGE_SLICE, BarBackIngredient.TAG_PINEAPPLE_SLICE, BarBackIngredient.TAG_CHILE,
                     BarBackIngredient.TAG_MANGO_SLICE, BarBackIngredient.TAG_CUCUMBER_SLICE });
                    List<BarBackQuantity> muddleMediumQuantities = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByTag(BarBackQuantity.TagsSizeMedium);
                    foreach (BarBackIngredient barBackIngredient in muddleMediumIngredients)
                    {
                        m_MuddleMap.Add(barBackIngredient.ID, new List<int>(muddleMediumQuantities.Select(x => x.ID)));
                    }

                    // Cookies and bananas use the large-size quantities.
                    List<BarBackIngredient> muddleBigIngredients = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>() {
                    BarBackIngredient.TAG_COOKIE, BarBackIngredient.TAG_BANANA});
                    List<BarBackQuantity> muddleBigQuantities = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByTag(BarBackQuantity.TagsSizeLarge);
                    foreach (BarBackIngredient barBackIngredient in muddleBigIngredients)
                    {
                        m_MuddleMap.Add(barBackIngredient.ID, new List<int>(muddleBigQuantities.Select(x => x.ID)));
                    }

                    // Mint leaves, nuts and sprinkles get exactly one quantity option: the one
                    // tagged "few".
                    List<BarBackIngredient> muddleFewIngredients = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>() {
                    BarBackIngredient.TAG_MINT_LEAVES, BarBackIngredient.TAG_NUTS, BarBackIngredient.TAG_SPRINKLES});
                    // GetByTag is called here with a single tag and returns one quantity, which is
                    // wrapped in a list so it can be used the same way as the other groups.
                    List<BarBackQuantity> muddleFewQuantities = new List<BarBackQuantity>() { FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByTag(BarBackQuantity.TAG_FEW) };
                    foreach (BarBackIngredient barBackIngredient in muddleFewIngredients)
                    {
                        m_MuddleMap.Add(barBackIngredient.ID, new List<int>(muddleFewQuantities.Select(x => x.ID)));
                    }

                    // Granular and herb ingredients such as salt, sugars, rosemary, thyme and
                    // basil use the solid-measure quantities.
                    List<BarBackIngredient> muddleBigSlices = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>() {BarBackIngredient.TAG_SALT, BarBackIngredient.TAG_SUGAR,
                    BarBackIngredient.TAG_BROWN_SUGAR, BarBackIngredient.TAG_SUGAR_SUBSTITUTE,  BarBackIngredient.TAG_ROSEMARY,
                   BarBackIngredient.TAG_THYME,  BarBackIngredient.TAG_BASIL});
                    List<BarBackQuantity> muddleBigSlicesQuantities = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByTag(BarBackQuantity.TagsSolids);

                    foreach (BarBackIngredient barBackIngredient in muddleBigSlices)
                    {
                        m_MuddleMap.Add(barBackIngredient.ID, new List<int>(muddleBigSlicesQuantities.Select(x => x.ID)));
                    }

                    // Hot sauce, vanilla extract and bitters are measured in drops. These are the
                    // same drop tags that the quantity selector exempts from metric conversion.
                    List<BarBackIngredient> muddleDrops = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>() {
                    BarBackIngredient.TAG_HOT_SAUCE, BarBackIngredient.TAG_VANILLA_EXTRACT, BarBackIngredient.TAG_BITTERS});
                    List<BarBackQuantity> muddleDropsQuantities = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByTag(BarBackQuantity.TagsDrops);
                    foreach (BarBackIngredient barBackIngredient in muddleDrops)
                    {
                        m_MuddleMap.Add(barBackIngredient.ID, new List<int>(muddleDropsQuantities.Select(x => x.ID)));
                    }

                    // Syrups, juices, honey and water use the small-ounce quantities.
                    List<BarBackIngredient> muddleOunces = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string>() {BarBackIngredient.TAG_SIMPLE_SYRUP,
                    BarBackIngredient.TAG_MAPLE_SYRUP, BarBackIngredient.TAG_GRENADINE, BarBackIngredient.TAG_LEMON_JUICE, BarBackIngredient.TAG_LIME_JUICE, BarBackIngredient.TAG_HONEY,
                    BarBackIngredient.TAG_ALMOND_SYRUP, BarBackIngredient.TAG_VANILLA_SYRUP, BarBackIngredient.TAG_COLD_WATER, BarBackIngredient.TAG_HOT_WATER });
                    List<BarBackQuantity> muddleOuncesQuantities = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByTag(BarBackQuantity.TagsSmallOunces);
                    foreach (BarBackIngredient barBackIngredient in muddleOunces)
                    {
                        m_MuddleMap.Add(barBackIngredient.ID, new List<int>(muddleOuncesQuantities.Select(x => x.ID)));
                    }
                }
                // A group whose tags match no ingredients simply adds no keys, so the map can be
                // empty. In that case both muddle selectors are empty too.
                return m_MuddleMap;
            }
        }
        #endregion
    }
}
