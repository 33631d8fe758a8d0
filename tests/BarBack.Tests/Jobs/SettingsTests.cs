/*
 * Exercises the settings page through an installed app: the theme, the units and the in-stock
 * switches, and how they change which recipes the Recipe Book lists. Tests mark ingredients as
 * owned directly through the ingredient flyweight and flip switches with Toggle. They read recipe
 * names with OpenRecipes, which waits out the loading page that a drinks refresh shows. A restart
 * in the first test checks that the theme, units and switches are kept. Other tests cover the
 * support page's tip and rate buttons and the disclaimer popup.
 */
using System.Linq;
using System.Threading.Tasks;

using Android.Widget;

using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.BarBackModel;
using BarBack.Page.Load;

using Plugin.InAppBilling;

using Rg.Plugins.Popup.Services;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Xunit;

namespace BarBack.Tests.Jobs
{
    public class SettingsTests
    {
        /// <summary>
        /// Ingredient IDs looked up in the ingredient flyweight, so tests can own ingredients
        /// without going through the inventory screens.
        /// </summary>
        private const int INGREDIENT_SILVER_TEQUILA = 9;
        private const int INGREDIENT_GRENADINE = 36;
        private const int INGREDIENT_LIME_JUICE = 28;
        private const int INGREDIENT_SIMPLE_SYRUP = 45;

        [Fact]
        public void SettingsApplyAtOnceFollowRecipesAndSurviveRestart()
        {
            Phone phone = Phone.Install();
            // Tequila Sunrise: tequila and grenadine bought; its garnish (orange and cherry flag) stays missing
            var ingredients = FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>();
            // Ownership is set on the shared flyweight objects, which the recipe filters read when
            // the list is rebuilt.
            ingredients.GetByID(INGREDIENT_SILVER_TEQUILA).IsOwnedByUser = true;
            ingredients.GetByID(INGREDIENT_GRENADINE).IsOwnedByUser = true;

            phone.OpenMenu("Settings");
            phone.Tap("Light");
            Assert.Equal(OSAppTheme.Light, Application.Current.UserAppTheme);
            // The theme choice has to reach both the Forms application and the Android activity's
            // theme resource.
            Assert.Equal(Droid.Resource.Style.AppTheme_Light, phone.Activity.ThemeResId);
            phone.Tap("Metric");
            // Toggle flips the current state, so this turns the filter on only from its default.
            // The restart check below expects it on.
            Toggle(phone, "In stock filter on by default");
            // the flag's alternative (the orange slice) is owned: without alternatives only the garnish is missing
            Toggle(phone, "Use alternative ingredients");

            string[] recipes = OpenRecipes(phone);
            Assert.Contains("Screwdriver", recipes);
            Assert.DoesNotContain("Tequila Sunrise", recipes);
            Assert.DoesNotContain("Margarita", recipes);
            phone.Tap("Screwdriver");
            // With Metric chosen, the Screwdriver's size reads in centilitres, 18 cl.
            Assert.True(phone.Shows("Highball, Large (18 cl)"), phone.ScreenText);
            phone.Back();

            phone.OpenMenu("Settings");
            Toggle(phone, "In stock ignores garnishes");
            // Once garnishes are ignored, the owned tequila and grenadine are enough for Tequila
            // Sunrise.
            Assert.Contains("Tequila Sunrise", OpenRecipes(phone));

            phone.Restart();
            Assert.Equal(OSAppTheme.Light, Application.Current.UserAppTheme);
            Assert.Equal(Droid.Resource.Style.AppTheme_Light, phone.Activity.ThemeResId);
            phone.OpenMenu("Settings");
            Assert.True(phone.Shows("In stock filter on by default [on]"), phone.ScreenText);
            Assert.True(phone.Shows("Use alternative ingredients [off]"), phone.ScreenText);
            Assert.True(phone.Shows("In stock ignores garnishes [on]"), phone.ScreenText);
            // The two choice lists keep their picks across the restart, read in page order: theme
            // first, then units.
            Assert.Equal(new object[] { "Light", "Metric" }, phone.ShownPage.Descendants().OfType<CollectionView>().Select(x => x.SelectedItem));
            Assert.Contains("Tequila Sunrise", OpenRecipes(phone));
        }

        [Fact]
        public void InStockIgnoringGlassesLeavesOutTheGlassAndTheMixingTools()
        {
            Phone phone = Phone.Install();
            // Daiquiri: shaken in a tin, strained into a coupe; the starter bar has neither, nor a mixing glass
            var ingredients = FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>();
            ingredients.GetByID(INGREDIENT_LIME_JUICE).IsOwnedByUser = true;
            ingredients.GetByID(INGREDIENT_SIMPLE_SYRUP).IsOwnedByUser = true;

            phone.OpenMenu("Settings");
            Toggle(phone, "In stock filter on by default");
            // Without a coupe, a shaker tin or a mixing glass, the Daiquiri is out of stock even
            // with its liquids owned.
            Assert.DoesNotContain("Daiquiri", OpenRecipes(phone));

            phone.OpenMenu("Settings");
            Toggle(phone, "In stock ignores glasses");
            Assert.Contains("Daiquiri", OpenRecipes(phone));
        }

        [Fact]
        public async Task SupportTipStaysUnpaidAndRateOpensTheStore()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Support BarBack");
            phone.Tap("TIP");
            // After TIP the support page is still shown, and the billing plugin reports no
            // completed purchase.
            Assert.True(phone.Shows("TIP"), phone.ScreenText);
            Assert.Empty(await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase));
            // No thanks toast appears, since no tip was paid.
            Assert.DoesNotContain(Toast.Shown, x => x.Text == "Thanks for the tip!");

            phone.Tap("RATE");
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            // RATE opens the app's store listing through the launcher instead of a popup.
            Assert.Equal("http://play.google.com/store/apps/details?id=com.example.barback", Launcher.OpenedUris.Last().ToString());

            phone.OpenMenu("Support BarBack");
            // Tapping the page's first image must leave no popup open.
            PageText.Tap(phone.ShownPage.Descendants().OfType<Image>().First());
            phone.Settle();
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public void DisclaimerShowsItsTextAndCloses()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Disclaimer");
            // The disclaimer popup is checked by a phrase from its text, which must be gone after
            // CLOSE.
            Assert.True(phone.Shows("never drink and drive"), phone.ScreenText);
            phone.Tap("CLOSE");
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.False(phone.Shows("never drink and drive"), phone.ScreenText);
        }

        /// <summary>
        /// Flips the switch beside a settings label, as a finger on it would
        /// </summary>
        private static void Toggle(Phone phone, string label)
        {
            var row = (Layout<View>)PageText.FindByText(label).Parent;
            Switch toggle = row.Children.OfType<Switch>().Single();
            // Flips rather than sets, so the result depends on the switch's state before the call.
            toggle.IsToggled = !toggle.IsToggled;
            phone.Settle();
        }

        /// <summary>
        /// The recipe list as the Recipe Book opens it, once the drinks are refreshed
        /// </summary>
        private static string[] OpenRecipes(Phone phone)
        {
            phone.OpenMenu("Recipe Book");
            // Leaving the settings may show a loading page while drinks refresh, so the list is
            // read only after it goes.
            Assert.True(phone.WaitFor(() => !(phone.ShownPage is LoadingPage)), phone.ScreenText);
            phone.Settle();
            phone.Tap("Recipes");
            Assert.True(phone.WaitFor(() => !(phone.ShownPage is LoadingPage)), phone.ScreenText);
            phone.Settle();
            // Leading dashes and spaces are trimmed so bullet lines compare equal to plain recipe
            // names.
            return phone.Screen.Select(x => x.TrimStart('-', ' ')).ToArray();
        }
    }
}
