/*
 * Covers the drink pack market. A free pack is granted and its recipes join the list; a paid pack
 * stays unowned when the billing plugin completes no purchase; restoring purchases owns or revokes
 * a paid pack according to what the store reports. OpenStoreTab reaches a market tab through the
 * flyout, navigation and tabbed pages. RecipeListShows checks the recipe list after opening it
 * from the menu, and LastToast reads the newest toast. The restore test adds a purchase through
 * the billing implementation and consumes all purchases in a finally block, so none are left for
 * later tests.
 */
using System;
using System.Linq;

using BarBack.Utility;

using Plugin.InAppBilling;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;

using Xunit;

namespace BarBack.Tests.Jobs
{
    /// <summary>
    /// The drink pack market: its tabs, a pack's details, getting a free or paid pack, a pack's recipes, restoring purchases
    /// </summary>
    public class StoreTests
    {
        /// <summary>
        /// Product ID added as a purchase in the restore test; restoring it owns the Pop Culture
        /// pack.
        /// </summary>
        private const string PAID_PRODUCT_ID = "drink_pack_pop_culture";

        [Fact]
        public void FreePackIsGrantedAndItsDrinksJoinTheRecipeList()
        {
            Phone phone = Phone.Install();
            DateTime stampedAtStart = PersistentUtility.GetLastDrinkPackAcquired();
            // Waits until a second past the stored stamp, so the stamp written on acquiring the
            // pack is strictly later than the one read here.
            while (DateTime.Now < stampedAtStart.AddSeconds(1))
            {
                System.Threading.Thread.Sleep(50);
            }
            OpenStoreTab(phone, "Free");
            Assert.True(phone.Shows("Holiday Cheer"), phone.ScreenText);

            phone.Tap("Holiday Cheer");
            Assert.True(phone.Shows("Pack Recipes (3)"), phone.ScreenText);
            // Tapped without settling, since the acquired popup keeps animating.
            PageTap(phone, "GET PACK");
            Assert.True(phone.WaitFor(() => phone.Shows("View New Recipes")), phone.ScreenText);
            // Owning the pack empties the free tab's list.
            Assert.True(phone.Shows("No drink packs left in this category"), phone.ScreenText);
            Assert.True(PersistentUtility.GetLastDrinkPackAcquired() > stampedAtStart);

            // The acquired popup leads to the pack's recipes
            phone.Tap("View New Recipes");
            // View New Recipes closes the popup and shows a list holding the pack's recipes but
            // not Margarita.
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 0 && phone.Shows("Hot Toddy")), phone.ScreenText);
            Assert.True(phone.Shows("Irish Coffee") && phone.Shows("Kir Royale") && !phone.Shows("Margarita"), phone.ScreenText);

            // Owned packs come newest first
            OpenStoreTab(phone, "Your Packs");
            // The pattern binds the index inside the assert, so Holiday Cheer must be listed and
            // placed before Classics.
            Assert.True(phone.Screen.ToList().IndexOf("- Holiday Cheer") is int index && index >= 0
                && index < phone.Screen.ToList().IndexOf("- Classics"), phone.ScreenText);
            Assert.True(RecipeListShows(phone, "Hot Toddy"), phone.ScreenText);
        }

        [Fact]
        public void PaidPackStaysUnownedWhenTheStoreCompletesNoPurchase()
        {
            Phone phone = Phone.Install();
            OpenStoreTab(phone, "Expansion");
            phone.Tap("Tiki Time");
            PageTap(phone, "GET PACK");
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 0), phone.ScreenText);
            // The pack stays listed in its shop tab, because no purchase completed.
            Assert.True(phone.Shows("Tiki Time"), phone.ScreenText);

            OpenStoreTab(phone, "Premium");
            phone.Tap("Pop Culture");
            PageTap(phone, "GET PACK");
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 0), phone.ScreenText);
            Assert.True(phone.Shows("Pop Culture"), phone.ScreenText);

            // Its recipes stay hidden: the pack's own list is empty, and the recipe list lacks them
            phone.Tap("Pop Culture");
            phone.Tap("GO TO RECIPES");
            Assert.True(phone.WaitFor(() => phone.ShownPage.Title == "Recipes"), phone.ScreenText);
            // The pack's own recipe page shows none of its drinks while it is unowned.
            Assert.False(phone.Shows("Vesper") || phone.Shows("Gimlet"), phone.ScreenText);
            Assert.False(RecipeListShows(phone, "Vesper"), phone.ScreenText);
        }

        [Fact]
        public void RestoreOwnsPurchasedPackAndRevokesOneTheStoreNoLongerReports()
        {
            var billing = (InAppBillingImplementation)CrossInAppBilling.Current;
            try
            {
                Phone phone = Phone.Install();
                // The purchase is added after install, so only the restore below can pick it up.
                billing.AddPurchaseForTest(PAID_PRODUCT_ID);

                phone.OpenMenu("Settings");
                phone.Tap("Restore Purchases");
                // The toast counts the restored purchases, here exactly one.
                Assert.True(phone.WaitFor(() => LastToast() == "1 purchase restored!"), LastToast());
                OpenStoreTab(phone, "Your Packs");
                Assert.True(phone.Shows("Pop Culture"), phone.ScreenText);
                Assert.True(RecipeListShows(phone, "Vesper"), phone.ScreenText);

                // The purchase is gone from the store: the restore at the next start un-owns the pack
                RemovePurchases(billing);
                phone.Restart();
                OpenStoreTab(phone, "Premium");
                Assert.True(phone.Shows("Pop Culture"), phone.ScreenText);
                // The pack is back in the Premium tab, and its recipes have left the list.
                Assert.False(RecipeListShows(phone, "Vesper"), phone.ScreenText);

                phone.OpenMenu("Settings");
                phone.Tap("Restore Purchases");
                // With no purchases reported, the restore toast says so instead of giving a count.
                Assert.True(phone.WaitFor(() => LastToast() == "No purchases found to restore"), LastToast());
            }
            finally
            {
                // CrossInAppBilling.Current is process-wide, so purchases left here would reach
                // other tests.
                RemovePurchases(billing);
            }
        }

        #region Helpers

        /// <summary>
        /// Opens the market from the menu and picks one of its tabs
        /// </summary>
        internal static void OpenStoreTab(Phone phone, string title)
        {
            phone.OpenMenu("Drink Pack Market");
            // The market is expected as a tabbed page inside the flyout's navigation detail; any
            // other shape makes a cast throw.
            var store = (TabbedPage)((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).CurrentPage;
            // Picks the tab by title; First throws if no tab matches.
            store.CurrentPage = store.Children.First(x => x.Title == title);
            phone.Settle();
        }

        /// <summary>
        /// Taps without waiting for the app to go quiet (the acquired popup animates for seconds)
        /// </summary>
        internal static void PageTap(Phone phone, string text)
        {
            // Unlike phone.Tap, this does not wait for the app to settle.
            Xamarin.Forms.Internals.PageText.Tap(text);
        }

        private static bool RecipeListShows(Phone phone, string name)
        {
            phone.OpenMenu("Recipe Book");
            phone.Tap("Recipes");
            // The && makes the name check run only after the Recipes page is shown.
            return phone.WaitFor(() => phone.ShownPage.Title == "Recipes") && phone.Shows(name);
        }

        /// <summary>
        /// Null when no toast has been shown yet.
        /// </summary>
        private static string LastToast() => global::Android.Widget.Toast.Shown.LastOrDefault()?.Text;

        private static void RemovePurchases(IInAppBilling billing)
        {
            // Blocks on the async calls and consumes each reported purchase, leaving the purchase
            // list empty.
            foreach (InAppBillingPurchase purchase in billing.GetPurchasesAsync(ItemType.InAppPurchase).Result)
            {
                billing.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken).Wait();
            }
        }

        #endregion
    }
}
