/*
 * Tests the inventory page. Each tap on an item toggles whether the user owns it. Leaving the page
 * after a change shows a `LoadingPage` while drinks are refreshed. The Recipe Book's "In Stock"
 * section and the "In stock only" filter then follow the new state, which survives a restart
 * through the user-data flyweights. Leaving without a change must neither load nor stamp the
 * last-update time. The helpers read the shown page's elements and its rendered screen lines,
 * where list items appear with a "- " prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BarBack.Core.Flyweight;
using BarBack.Core.Model.UserDataModel;
using BarBack.Page.Inventory;
using BarBack.Page.Load;
using BarBack.Utility;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Xunit;

namespace BarBack.Tests.Jobs
{
    /// <summary>
    /// The inventory of what the user owns. The seeded starter bar has Ice and Vodka but neither the Rocks Glass
    /// nor Coffee Liqueur, so the Black Russian (Happy Hour: Rocks Glass, Ice, Vodka, Coffee Liqueur) is not in stock.
    /// </summary>
    public class InventoryTests
    {
        private const string DRINK = "Black Russian";

        [Fact]
        public void OwningADrinksGlassAndIngredientsPutsItInStockAfterLeaving()
        {
            Phone phone = Phone.Install();
            // Taken one second early so timestamps written within the same second still compare as
            // `>= start`.
            DateTime start = DateTime.Now.AddSeconds(-1);
            // Both views of stock are checked before the change: the Recipe Book section and the
            // filtered recipe list.
            Assert.DoesNotContain("- " + DRINK, RecipeBookInStock(phone));
            Assert.False(InStockFilterList(phone).Any(x => x.Contains(DRINK)), phone.ScreenText);

            phone.OpenMenu("Inventory");
            // A tap flips the owned state; the Orange Slice test shows the same tap un-owning a
            // seeded item.
            phone.Tap("Rocks Glass");
            phone.Tap("Coffee Liqueur");
            Assert.True(ItemOnPage(phone, "Rocks Glass").IsOwnedByUser);
            Assert.True(ItemOnPage(phone, "Coffee Liqueur").IsOwnedByUser);

            // leaving refreshes the drinks behind a loading page, then the Recipe Book follows what is owned
            phone.OpenMenu("Recipe Book");
            // Checked right after navigating, so the `LoadingPage` must already be shown when
            // `OpenMenu` returns; the next line then waits for it to go.
            Assert.True(phone.ShownPage is LoadingPage, phone.ScreenText);
            Assert.True(phone.WaitFor(() => !(phone.ShownPage is LoadingPage)), phone.ScreenText);
            Assert.Contains("- " + DRINK, RecipeBookInStock(phone));
            Assert.Contains(InStockFilterList(phone), x => x.Contains(DRINK));
            // Leaving after a change stamps the last inventory update with a time from this run.
            Assert.True(PersistentUtility.GetLastInventoryUpdate() >= start);

            // owned state lives in the user database with its time, each kind in its own table
            phone.Restart();
            phone.OpenMenu("Inventory");
            Assert.True(ItemOnPage(phone, "Rocks Glass").IsOwnedByUser);
            Assert.True(ItemOnPage(phone, "Coffee Liqueur").IsOwnedByUser);
            Assert.False(ItemOnPage(phone, "Amaretto").IsOwnedByUser);
            // The owned timestamps in the user-data flyweights for the glass and the ingredient
            // must fall within this run, so ownership is stored together with its time.
            Assert.True(FlyweightManager.GetUserDataFlyweight<UserDataGlass>().GetByContextKey("m4").IsOwnedByUserTimestamp >= start);
            Assert.True(FlyweightManager.GetUserDataFlyweight<UserDataIngredient>().GetByContextKey("m17").IsOwnedByUserTimestamp >= start);
            Assert.Contains("- " + DRINK, RecipeBookInStock(phone));
        }

        [Fact]
        public void UnowningASeededItemUpdatesItsRowAndTakesItsDrinkOutOfStock()
        {
            Phone phone = Phone.Install();
            // Screwdriver starts in stock; the seed's Orange Slice is the owned item that is
            // un-owned below.
            Assert.Contains("- Screwdriver", RecipeBookInStock(phone));
            phone.OpenMenu("Inventory");
            phone.Tap("Orange Slice");
            Assert.False(ItemOnPage(phone, "Orange Slice").IsOwnedByUser);

            phone.Restart();
            phone.OpenMenu("Inventory");
            Assert.False(ItemOnPage(phone, "Orange Slice").IsOwnedByUser);
            Assert.True(ItemOnPage(phone, "Lime Wedge").IsOwnedByUser);
            // Sorted before comparing so the check does not depend on the section's display order;
            // Screwdriver is the only starter drink gone.
            Assert.Equal(new[] { "- Cape Codder", "- Cuba Libre", "- Gin and Tonic" }, RecipeBookInStock(phone).OrderBy(x => x));
        }

        [Fact]
        public void SectionsShowHighlightsAndViewAllShowsTheWholeCategory()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Inventory");
            IReadOnlyList<string> screen = phone.Screen;
            foreach (string section in new[] { "Essentials", "Glasses", "Spirits", "Liqueurs", "Mixers", "Garnishes", "Wines", "Beers", "Others" })
            {
                Assert.Contains(section, screen);
            }
            // Reads the lines after the "Essentials" header up to the first line without the "- "
            // prefix, which is where the next section begins.
            Assert.Equal(new[] { "- Aromatic Bitters", "- Ice", "- Mixing Glass", "- Shaker Tin", "- Simple Syrup" },
                screen.SkipWhile(x => x != "Essentials").Skip(1).TakeWhile(x => x.StartsWith("- ")));
            // Lager is not among the Beers section's highlights, so it appears only in that
            // category's popup.
            Assert.DoesNotContain("- Lager", screen);

            // the Beers' "View All" opens the popup with every beer; a tap there owns it on the page too
            Element beersViewAll = PageText.VisibleElements(phone.ShownPage).OfType<Label>()
                .Where(x => x.Text == "View All").ElementAt(6);
            PageText.Tap(beersViewAll);
            phone.Settle();
            // The screen marks popup content with an "=== popup ===" line; everything before it
            // belongs to the page underneath.
            IReadOnlyList<string> popup = phone.Screen.SkipWhile(x => x != "=== popup ===").ToList();
            // `Skip(1)` drops the marker, so the popup must hold exactly the title, both beers and
            // its CLOSE button.
            Assert.Equal(new[] { "Beers", "- Lager", "- Stout", "CLOSE" }, popup.Skip(1));
            phone.Tap("Stout");
            phone.Tap("CLOSE");
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            // Owning Stout in the popup is reflected by the view model on the main page once the
            // popup closes.
            Assert.True(ItemOnPage(phone, "Stout").IsOwnedByUser);
        }

        [Fact]
        public void SearchNarrowsEveryCategoryAndClearingRestoresThem()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Inventory");
            SearchBar search = PageText.VisibleElements(phone.ShownPage).OfType<SearchBar>().Single();

            // Lowercase "rum" must match "Dark Rum" and the others, so the search ignores case.
            // The `WaitFor` allows for the search applying after a delay.
            search.Text = "rum";
            Assert.True(phone.WaitFor(() => !phone.Shows("Vodka")), phone.ScreenText);
            Assert.Equal(new[] { "- Dark Rum", "- Gold Rum", "- Light Rum" }, phone.Screen.Where(x => x.StartsWith("- ")));

            search.Text = "zzz";
            Assert.True(phone.WaitFor(() => !phone.Shows("Rum")), phone.ScreenText);
            // A term matching nothing leaves no item line in any category.
            Assert.DoesNotContain(phone.Screen, x => x.StartsWith("- "));

            search.Text = string.Empty;
            // "View All" coming back marks that the sections are restored to their unfiltered
            // form.
            Assert.True(phone.WaitFor(() => phone.Shows("View All")), phone.ScreenText);
            Assert.Contains("- Vodka", phone.Screen);
        }

        [Fact]
        public void LeavingWithoutAChangeNeitherRefreshesNorStamps()
        {
            Phone phone = Phone.Install();
            // Read before any navigation, so any later stamp would make the two values differ.
            DateTime before = PersistentUtility.GetLastInventoryUpdate();
            phone.OpenMenu("Inventory");
            phone.OpenMenu("Recipe Book");
            // Without a change, opening the Recipe Book goes straight to it, with no `LoadingPage`
            // in between.
            Assert.False(phone.ShownPage is LoadingPage);
            Assert.Equal(before, PersistentUtility.GetLastInventoryUpdate());
        }

        #region Helpers

        /// <summary>The view model of the item the page shows with that name</summary>
        private static InventoryItemViewModel ItemOnPage(Phone phone, string name)
        {
            // Only visible elements count; `First` throws if no shown item has that exact text.
            return PageText.VisibleElements(phone.ShownPage).Select(x => x.BindingContext).OfType<InventoryItemViewModel>()
                .First(x => x.Text == name);
        }

        /// <summary>The Recipe Book's "In Stock" section, once the drinks are refreshed (when the inventory changed)</summary>
        private static List<string> RecipeBookInStock(Phone phone)
        {
            phone.OpenMenu("Recipe Book");
            // When the inventory is unchanged no `LoadingPage` appears, so this wait returns at
            // once; its result is not asserted.
            phone.WaitFor(() => !(phone.ShownPage is LoadingPage));
            phone.Settle();
            // Returns the "- " lines directly under the "In Stock" header, e.g. "- Screwdriver";
            // the list is empty if the header is missing.
            return phone.Screen.SkipWhile(x => x != "In Stock").Skip(1).TakeWhile(x => x.StartsWith("- ")).ToList();
        }

        /// <summary>Recipe Book, Filter, "In stock only" on, Apply: the recipes listed</summary>
        private static IReadOnlyList<string> InStockFilterList(Phone phone)
        {
            phone.OpenMenu("Recipe Book");
            phone.Tap("Filter");
            Switch inStock = phone.ShownPage.Descendants().OfType<Switch>()
                .First(x => ((Layout<View>)x.Parent).Children.OfType<Label>().Any(l => l.Text == "In stock only"));
            inStock.IsToggled = true;
            phone.Tap("Apply");
            phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 0);
            phone.Settle();
            // Returns the whole screen, headers included, so callers look for the drink with
            // `Contains` rather than comparing lists.
            return phone.Screen;
        }

        #endregion
    }
}
