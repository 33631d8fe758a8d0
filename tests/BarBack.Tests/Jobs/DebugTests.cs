/*
 * Exercises the hidden debug page through the `Phone` UI driver. Each test opens a pack from the
 * store's "Your Packs" tab and taps its icon nine times. On Classics, "GET PACK" then leads to the
 * debug page, whose buttons are checked against drink state, the Recipe Book and a restart. On any
 * other pack, the same taps only close the pack details. `OpenPackAndTapIcon` and `TapAndWait`
 * hold the steps the tests share, and every test starts from its own `Phone.Install()`.
 */
using System;
using System.Linq;

using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Page.Other;
using BarBack.Utility;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;

using Xunit;

namespace BarBack.Tests.Jobs
{
    /// <summary>
    /// The debug page, reached through nine taps on a pack's icon and then "get pack" on the Classics pack
    /// </summary>
    public class DebugTests
    {
        [Fact]
        public void NineIconTapsOnClassicsOpenTheDebugPageThatSetsTheInventory()
        {
            Phone phone = Phone.Install();
            OpenPackAndTapIcon(phone, "Classics", 9);
            phone.Tap("GET PACK");
            // The icon taps alone are not enough: only the "GET PACK" tap after them switches the
            // shown page to `DebugPage`.
            Assert.IsType<DebugPage>(phone.ShownPage);

            TapAndWait(phone, "Get All Inventory");
            // `Assert.All` reports the first drink that fails by passing its model name as the
            // message, so a failure names the drink that was left out.
            Assert.All(DrinkCollection.All().Cast<IDrink>(), x => Assert.True(x.UserCanCreate, x.Model.Name));
            phone.OpenMenu("Recipe Book");
            Assert.True(phone.Shows("In Stock"), phone.ScreenText);

            phone.OpenMenu("Home");
            // Going Home first and repeating the nine taps shows the debug page is reached the
            // same way each time, not only once per run.
            OpenPackAndTapIcon(phone, "Classics", 9);
            phone.Tap("GET PACK");
            TapAndWait(phone, "Remove All Inventory");
            Assert.All(DrinkCollection.All().Cast<IDrink>(), x => Assert.False(x.UserCanCreate, x.Model.Name));
            phone.OpenMenu("Recipe Book");
            Assert.False(phone.Shows("In Stock"), phone.ScreenText);
        }

        [Fact]
        public void DesyncedDatabasesAreReplacedOrUpgradedAtTheNextStart()
        {
            // Taken one second before install, so anything stamped during this run compares later.
            // The assertion after the restart passes only if the last pack-acquired time predates
            // the Holiday Cheer purchase made below.
            DateTime installed = DateTime.Now.AddSeconds(-1);
            Phone phone = Phone.Install();
            StoreTests.OpenStoreTab(phone, "Free");
            phone.Tap("Holiday Cheer");
            StoreTests.PageTap(phone, "GET PACK");
            // Waits until every popup has closed so the purchase has finished before the debug
            // page is opened; `WaitFor` returning false fails with the screen text.
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 0), phone.ScreenText);

            OpenPackAndTapIcon(phone, "Classics", 9);
            phone.Tap("GET PACK");
            TapAndWait(phone, "Desync Main Database");
            TapAndWait(phone, "Desync User Database");
            // The restart is what acts on the two desynced databases; the checks below read the
            // state the next start leaves.
            phone.Restart();

            // The main database is a fresh copy; the user's database keeps the pack
            Assert.True(PersistentUtility.GetLastDrinkPackAcquired() < installed);
            StoreTests.OpenStoreTab(phone, "Your Packs");
            Assert.True(phone.Shows("Holiday Cheer"), phone.ScreenText);
        }

        [Fact]
        public void NineIconTapsOnAnotherPackOnlyCloseItsDetails()
        {
            Phone phone = Phone.Install();
            OpenPackAndTapIcon(phone, "Happy Hour", 9);
            phone.Tap("GET PACK");
            // An empty popup stack here means "GET PACK" dismissed the pack details instead of
            // buying or navigating.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.IsNotType<DebugPage>(phone.ShownPage);
            Assert.True(phone.Shows("Happy Hour"), phone.ScreenText);
        }

        private static void OpenPackAndTapIcon(Phone phone, string pack, int taps)
        {
            StoreTests.OpenStoreTab(phone, "Your Packs");
            phone.Tap(pack);
            // The pack icon is taken to be the first `Image` on the details page that carries a
            // gesture recognizer; `First` throws if the page has none.
            Image icon = phone.ShownPage.Descendants().OfType<Image>().First(x => x.GestureRecognizers.Count > 0);
            // Each `SendTapped` counts as one tap, so `taps` sets how many the icon receives in a
            // row.
            for (int i = 0; i < taps; i++)
            {
                icon.SendTapped();
            }
        }

        private static void TapAndWait(Phone phone, string text)
        {
            phone.Tap(text);
            // Debug actions may show popups; waiting until the stack is empty and then settling
            // lets the action finish before callers read the drinks or the screen.
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 0), phone.ScreenText);
            phone.Settle();
        }
    }
}
