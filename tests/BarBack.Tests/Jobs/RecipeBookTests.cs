/*
 * Tests the Recipe Book contents page, the recipe list with its name search, and the filter page
 * with its category popups. Expected counts come from `OwnedDrinks()`, which runs the app's own
 * `DrinkFilter` with the owned rule over `DrinkCollection.All()`, so the checks follow the seed
 * rather than fixed totals. The helpers open the list and the filter, apply it, type into search
 * bars, and read item names from views or screen lines. Most steps wait with `WaitFor` and then
 * `Settle` before reading, because navigation and search finish after the tap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using BarBack.Page.Recipe;
using BarBack.Page.Recipe.List;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Xunit;

namespace BarBack.Tests.Jobs
{
    /// <summary>
    /// The recipe book, the recipe list with its name search and the filter
    /// </summary>
    public class RecipeBookTests
    {
        // the seeded recipe book's owned drinks, as the app reads them
        private static int OWNED_DRINKS => OwnedDrinks().Count;

        /// <summary>
        /// Kept in name order because it is compared with sorted names and with the list's own
        /// order.
        /// </summary>
        private static readonly string[] STARTER_BAR_DRINKS = { "Cape Codder", "Cuba Libre", "Gin and Tonic", "Screwdriver" };

        [Fact]
        public void RecipeBookShowsCollectionsAndOpensThem()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Recipe Book");

            Assert.True(phone.Shows("Collections"), phone.ScreenText);
            var book = (RecipeTableOfContentsPage)phone.ShownPage;
            List<View> cards = ItemViewsOf(book, "Collections");
            // Only a range is fixed for the number of collection cards, and each card must show an
            // image with a source set.
            Assert.InRange(cards.Count, 3, 5);
            Assert.All(cards, x => Assert.Contains(x.Descendants().OfType<Image>(), image => image.Source != null));
            // The "In Stock" horizontal list holds exactly the four starter-bar drinks, compared
            // by name after sorting.
            Assert.Equal(STARTER_BAR_DRINKS, ItemViewsOf(book, "In Stock").Select(NameOf).OrderBy(x => x));

            // a collection card opens the list with that collection's filter
            string title = NameOf(cards[0]);
            // Taps the card's title label rather than the card, since the tap goes to a text
            // element.
            PageText.Tap(cards[0].Descendants().OfType<Label>().First(x => x.Text == title));
            Assert.True(phone.WaitFor(() => phone.ShownPage is RecipeListPage), phone.ScreenText);
            phone.Settle();
            // A collection narrows the list to a non-empty strict subset: at least one drink and
            // fewer than all owned ones.
            Assert.InRange(ListedDrinks(phone).Count, 1, OWNED_DRINKS - 1);
            phone.Back();

            // a recipe card opens its preview
            phone.Tap("Cuba Libre");
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count > 0), phone.ScreenText);
            Assert.True(phone.Shows("VIEW DETAILS"), phone.ScreenText);
            phone.Tap("CLOSE");

            // "Custom" on the book page leads to the page titled "Custom Drink Packs".
            phone.Tap("Custom");
            Assert.True(phone.WaitFor(() => phone.ShownPage.Title == "Custom Drink Packs"), phone.ScreenText);
        }

        [Fact]
        public void BookmarksAreListedByTheDateTheyWereBookmarked()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Recipe Book");
            string[] bookmarked = { "Gin and Tonic", "Screwdriver", "Cuba Libre" };
            foreach (string drink in bookmarked)
            {
                phone.Tap(drink);
                Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count > 0), phone.ScreenText);
                Xamarin.Forms.Page preview = PopupNavigation.Instance.PopupStack.Last();
                // In the preview, the first image that carries a gesture recognizer is the
                // bookmark toggle.
                preview.Descendants().OfType<Image>().First(x => x.GestureRecognizers.Count > 0).SendTapped();
                phone.Tap("CLOSE");
                // the user database keeps the bookmark time to the second
                System.Threading.Thread.Sleep(1100);
            }

            phone.OpenMenu("Home");
            // Leaving and coming back rebuilds the book, and the Bookmarks list must read in tap
            // order, earliest bookmark first.
            phone.OpenMenu("Recipe Book");
            Assert.Equal(bookmarked, ItemViewsOf(phone.ShownPage, "Bookmarks").Select(NameOf));
        }

        [Fact]
        public void ListSearchNarrowsByNameAndClearingRestoresIt()
        {
            Phone phone = OpenRecipeList();
            // Unfiltered, the list shows every owned drink.
            Assert.Equal(OWNED_DRINKS, ListedDrinks(phone).Count);

            Search(phone, "daiq");
            // "daiq" matches inside names and ignores case, so "Strawberry Daiquiri" counts, and
            // the results come in name order.
            Assert.Equal(new[] { "Daiquiri", "Strawberry Daiquiri" }, ListedDrinks(phone));

            Search(phone, "Sazerac");
            Assert.Empty(ListedDrinks(phone));

            Search(phone, string.Empty);
            Assert.Equal(OWNED_DRINKS, ListedDrinks(phone).Count);
        }

        [Fact]
        public void FilterFooterCountsTheDrinksTheListShowsAfterApplyAndClearBringsAllBack()
        {
            Phone phone = OpenRecipeList();
            OpenFilter(phone);

            phone.Tap("Highball");
            Assert.True(phone.WaitFor(() => phone.Shows("1 filter applied")), phone.ScreenText);
            phone.Tap("Red");
            Assert.True(phone.WaitFor(() => phone.Shows("2 filters applied")), phone.ScreenText);
            // The footer count is read before Apply and must then equal the number of listed
            // drinks: Highball and Red together leave one drink, Cape Codder.
            int footerCount = FooterDrinkCount(phone);

            Apply(phone);
            Assert.Equal(new[] { "Cape Codder" }, ListedDrinks(phone));
            Assert.Equal(footerCount, ListedDrinks(phone).Count);

            // reopened, the page shows the filter in force
            OpenFilter(phone);
            // Reopening the filter shows the applied state; it is not reset.
            Assert.True(phone.Shows("2 filters applied"), phone.ScreenText);
            Assert.Equal(footerCount, FooterDrinkCount(phone));

            // Clear empties the selections, so the "applied" text goes; Apply then brings back
            // every owned drink.
            PageText.Tap(ButtonOf(phone, "Clear"));
            Assert.True(phone.WaitFor(() => !phone.Shows("applied")), phone.ScreenText);
            Apply(phone);
            Assert.Equal(OWNED_DRINKS, ListedDrinks(phone).Count);
        }

        [Fact]
        public void InStockSettingStartsTheListOnTheDrinksInStock()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Settings");
            Switch inStockDefault = phone.ShownPage.Descendants().OfType<Switch>()
                .First(x => ((Layout<View>)x.Parent).Children.OfType<Label>().Any(y => y.Text == "In stock filter on by default"));
            // Toggling this setting and settling is enough; the list opened next must start
            // filtered.
            inStockDefault.IsToggled = true;
            phone.Settle();

            phone.OpenMenu("Recipe Book");
            phone.Tap("Recipes");
            // Exact order is checked, so the list shows the starter drinks sorted by name.
            Assert.Equal(STARTER_BAR_DRINKS, ListedDrinks(phone));

            OpenFilter(phone);
            // The screen renders a toggled-on switch as its label followed by "[on]".
            Assert.True(phone.Shows("In stock only [on]"), phone.ScreenText);
            Assert.Equal(STARTER_BAR_DRINKS.Length, FooterDrinkCount(phone));
        }

        [Fact]
        public void ParentColorPickedInTheCategoryPopupTakesItsChildren()
        {
            // the book's Filter button opens the list with the filter page on it
            Phone phone = Phone.Install();
            phone.OpenMenu("Recipe Book");
            OpenFilter(phone);

            // Colors: View All (the third category); Orange (Screwdriver, Mimosa) has the child Red Orange (Manhattan)
            PageText.Tap(ViewAllLabels(phone)[2]);
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count > 0), phone.ScreenText);
            // Only the popup part of the screen is searched: the child color Red Orange is not
            // listed on its own there.
            Assert.False(phone.Screen.SkipWhile(x => x != "=== popup ===").Any(x => x.Contains("Red Orange")), phone.ScreenText);
            phone.Tap("Orange");
            phone.Tap("Close");
            // "View All +1" is the category's label once one item is picked; the wait also
            // requires the popup to be closed.
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 0 && phone.Shows("View All +1")), phone.ScreenText);
            // Expected drinks are the owned ones tagged Orange or Red Orange, so picking the
            // parent includes the child's drinks, sorted by name.
            List<string> orange = OwnedDrinks().Where(x => x.Color.Tag == "DRINKCOLOR_ORANGE" || x.Color.Tag == "DRINKCOLOR_RED_ORANGE")
                .Select(x => x.Name).OrderBy(x => x).ToList();
            Assert.Contains("Manhattan", orange);
            // The footer counts the same set, e.g. with Screwdriver, Mimosa and Manhattan it reads
            // "(3 drinks)".
            Assert.True(phone.WaitFor(() => phone.Shows($"({orange.Count} drinks)")), phone.ScreenText);

            Apply(phone);
            Assert.Equal(orange, ListedDrinks(phone));
        }

        [Fact]
        public void CategoryPopupSearchNarrowsItsItems()
        {
            Phone phone = OpenRecipeList();
            OpenFilter(phone);

            // Ingredients: View All (the fifth category), long enough for a search bar
            PageText.Tap(ViewAllLabels(phone)[4]);
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count > 0), phone.ScreenText);
            // The popup search is used only on a category long enough to show a search bar; Vodka
            // is listed before searching.
            Assert.True(PopupShows(phone, "- Vodka"), phone.ScreenText);

            Search(phone, "juice");
            Assert.True(PopupShows(phone, "- Lemon Juice"), phone.ScreenText);
            Assert.False(PopupShows(phone, "- Vodka"), phone.ScreenText);

            Search(phone, string.Empty);
            Assert.True(PopupShows(phone, "- Vodka"), phone.ScreenText);
        }

        #region Helpers

        private static List<BarBack.Core.Drink.Interface.IDrink> OwnedDrinks()
        {
            var owned = new BarBack.Core.Drink.Filter.DrinkFilter();
            owned.AddInclusiveOwned();
            // Uses the app's own inclusive-owned filter, so expected counts change with the seed
            // and not with the test.
            return owned.Filter(BarBack.Core.Drink.DrinkCollection.All()).Cast<BarBack.Core.Drink.Interface.IDrink>().ToList();
        }

        private static Phone OpenRecipeList()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Recipe Book");
            phone.Tap("Recipes");
            Assert.True(phone.WaitFor(() => phone.ShownPage is RecipeListPage), phone.ScreenText);
            return phone;
        }

        private static void OpenFilter(Phone phone)
        {
            phone.Tap("Filter");
            // Both conditions are required: the filter page is shown and no popup is left covering
            // it.
            Assert.True(phone.WaitFor(() => phone.ShownPage.Title == "Filter" && PopupNavigation.Instance.PopupStack.Count == 0), phone.ScreenText);
            phone.Settle();
        }

        private static void Apply(Phone phone)
        {
            PageText.Tap(ButtonOf(phone, "Apply"));
            Assert.True(phone.WaitFor(() => phone.ShownPage is RecipeListPage && PopupNavigation.Instance.PopupStack.Count == 0), phone.ScreenText);
            phone.Settle();
        }

        /// <summary>
        /// Types in the search bar of what the screen shows on top, and waits past the search delay
        /// </summary>
        private static void Search(Phone phone, string text)
        {
            // Searches the top page, so with a category popup open its search bar is used instead
            // of the list's.
            SearchBar bar = PageText.VisibleElements(PageText.TopPage()).OfType<SearchBar>().First();
            bar.Text = text;
            // Sleeps past the search delay before settling, since the list only updates after the
            // typing stops.
            System.Threading.Thread.Sleep(600);
            phone.Settle();
        }

        private static Button ButtonOf(Phone phone, string text)
        {
            return PageText.VisibleElements(phone.ShownPage).OfType<Button>().First(x => x.Text == text);
        }

        private static List<Label> ViewAllLabels(Phone phone)
        {
            // Matches by prefix because a label with picks reads like "View All +1"; null texts
            // are skipped.
            return PageText.VisibleElements(phone.ShownPage).OfType<Label>().Where(x => x.Text != null && x.Text.StartsWith("View All")).ToList();
        }

        /// <summary>
        /// The drinks the recipe list shows, in its order
        /// </summary>
        private static List<string> ListedDrinks(Phone phone)
        {
            var list = (RecipeListPage)phone.ShownPage;
            CollectionView view = list.Descendants().OfType<CollectionView>().First();
            // Only visible item views count, in the collection's own order, and each name comes
            // from `NameOf`.
            return view.ItemViews.OfType<View>().Where(x => x.IsVisible).Select(NameOf).ToList();
        }

        private static int FooterDrinkCount(Phone phone)
        {
            // Matches whole lines such as "(1 drink)" or "(12 drinks)" and takes the last one on
            // screen; "(12 drinks)" gives 12.
            Match match = phone.Screen.Select(x => Regex.Match(x, @"^\((\d+) drinks?\)$")).LastOrDefault(x => x.Success);
            Assert.True(match != null, phone.ScreenText);
            return int.Parse(match.Groups[1].Value);
        }

        private static bool PopupShows(Phone phone, string line)
        {
            // Only lines at or after the popup marker are searched, and they must match the whole
            // line.
            return phone.Screen.SkipWhile(x => x != "=== popup ===").Any(x => x == line);
        }

        /// <summary>
        /// The item views of the horizontal list under that section title of the recipe book
        /// </summary>
        private static List<View> ItemViewsOf(Xamarin.Forms.Page page, string title)
        {
            Label label = page.Descendants().OfType<Label>().First(x => x.Text == title);
            var section = (Layout<View>)label.Parent;
            // The item list is the first `StackLayout` under the section whose bindable-layout
            // `ItemsSource` is set.
            StackLayout items = section.Descendants().OfType<StackLayout>().First(x => BindableLayout.GetItemsSource(x) != null);
            return items.Children.ToList();
        }

        private static string NameOf(View item)
        {
            // A card's name is its first visible label with non-blank text.
            return item.Descendants().OfType<Label>().First(x => x.IsVisible && !string.IsNullOrWhiteSpace(x.Text)).Text;
        }

        #endregion
    }
}
