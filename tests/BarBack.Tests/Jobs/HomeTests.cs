/*
 * Tests the Home dashboard by reading its `HomePageViewModel` and checking the screen shows each
 * value, then following its taps. The preview popup and the four shortcut pages are reached from
 * here, and Back must return to `HomePage` each time. Reminders depend on timestamps set through
 * `PersistentUtility` and on the Settings switches. The drink of the day and the banner depend on
 * main-database rows changed through `RunOnMainDatabase`, and each such change is followed by
 * `phone.Restart()` before it is checked.
 */
using System;
using System.Linq;

using Android.App;
using BarBack.Droid.Platform;
using BarBack.Page.Conversation;
using BarBack.Page.Home;
using BarBack.Page.Inventory;
using BarBack.Page.Recipe;
using BarBack.Page.Recipe.Info;
using BarBack.Page.Store;
using BarBack.Utility;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace BarBack.Tests.Jobs
{
    /// <summary>
    /// The Home dashboard (welcome, drink of the day, reminders, quote, packs, shortcuts)
    /// </summary>
    public class HomeTests
    {
        /// <summary>
        /// Any one of these may appear under the store entry; the check below compares whole screen
        /// lines, so a line must equal one of them exactly.
        /// </summary>
        private static readonly string[] STORE_SUBTEXTS = { "New recipes within", "Download new recipes", "For your next themed party" };

        [Fact]
        public void HomeShowsTheDashboardAndItsTapsOpenThePreviewAndTheShortcutPages()
        {
            Phone phone = Phone.Install();
            HomePageViewModel home = HomeViewModel(phone);

            Assert.False(string.IsNullOrEmpty(home.WelcomeHeader));
            Assert.True(phone.Shows(home.WelcomeHeader) && phone.Shows(home.WelcomeText), phone.ScreenText);
            Assert.True(phone.Shows(home.DrinkOfTheDaySummary), phone.ScreenText);
            Assert.NotNull(home.DrinkOfTheDayDrinkImage);
            Assert.True(home.HasQuote && phone.Shows(home.Quote), phone.ScreenText);
            // Holiday Cheer must be among the highlighted packs, and every highlighted pack's name
            // must be on screen, not only held by the view model.
            Assert.Contains(home.DrinkPacksHighlight, x => x.Name == "Holiday Cheer");
            Assert.All(home.DrinkPacksHighlight, x => Assert.True(phone.Shows(x.Name), phone.ScreenText));
            Assert.Contains(phone.Screen, line => STORE_SUBTEXTS.Contains(line));
            // On a fresh install no inventory reminder is expected; the later tests backdate the
            // timestamp to make it appear.
            Assert.False(phone.Shows("Refresh the inventory"), phone.ScreenText);

            phone.Tap(home.DrinkOfTheDaySummary);
            // `Last()` is the popup on top, which the drink-of-the-day tap must have opened as a
            // `RecipePreviewPopup`.
            var preview = Assert.IsType<RecipePreviewPopup>(PopupNavigation.Instance.PopupStack.Last());
            // The preview's recipe name only has to appear inside the summary text, so a summary
            // that wraps the name in other words still passes.
            Assert.Contains(((RecipeViewModel)preview.BindingContext).Name, home.DrinkOfTheDaySummary);
            phone.Back();

            (string button, Type page)[] shortcuts =
            {
                ("Recipe Book", typeof(RecipeTableOfContentsPage)),
                ("Inventory", typeof(InventoryPage)),
                ("Ask the BarBack", typeof(ConversationPage)),
                ("Drink Pack Market", typeof(StorePage))
            };
            foreach ((string button, Type page) in shortcuts)
            {
                phone.Tap(button);
                // `DetailPage()` reads the flyout's current detail page; polling with `WaitFor`
                // allows for navigation that completes after the tap. The button name leads the
                // message so a failure shows which shortcut broke.
                Assert.True(phone.WaitFor(() => page.IsInstanceOfType(DetailPage())), $"{button}:\n{phone.ScreenText}");
                phone.Back();
                // Requiring `HomePage` after a single Back means each shortcut must push exactly
                // one page above Home.
                Assert.IsType<HomePage>(phone.ShownPage);
            }

            phone.Tap("Holiday Cheer");
            Assert.IsType<StorePackDetailsPopup>(PopupNavigation.Instance.PopupStack.Last());
            Assert.True(phone.Shows("A free gift from the BarBack"), phone.ScreenText);
        }

        [Fact]
        public void TheInventoryReminderShowsAfter15DaysAndStaysGoneOnceDismissed()
        {
            Phone phone = Phone.Install();
            // Set before the restart so the next start builds the dashboard from a last inventory
            // update 15 days old.
            PersistentUtility.SetLastInventoryUpdate(DateTime.Now.AddDays(-15));
            phone.Restart();
            Assert.True(phone.Shows("The inventory hasn't been updated in 15 days"), phone.ScreenText);

            phone.Tap("Dismiss");
            Assert.False(phone.Shows("Refresh the inventory"), phone.ScreenText);

            // The second restart shows the dismissal is stored, not just hidden for the current
            // session.
            phone.Restart();
            Assert.False(phone.Shows("Refresh the inventory"), phone.ScreenText);
        }

        [Fact]
        public void RefreshBuildsOnlyTheRemindersWhoseSwitchIsOnAndATapGoesWhereItSays()
        {
            Phone phone = Phone.Install();
            // All three reminders are made due here: inventory by 15 days, asking the BarBack and
            // acquiring a pack by 29 days each.
            PersistentUtility.SetLastInventoryUpdate(DateTime.Now.AddDays(-15));
            PersistentUtility.SetLastAskTheBarBack(DateTime.Now.AddDays(-29));
            PersistentUtility.SetLastDrinkPackAcquired(DateTime.Now.AddDays(-29));

            phone.OpenMenu("Settings");
            // The switch is found as the only `Switch` in the same layout as its label; `Single`
            // throws if that layout holds none or more than one.
            Switch inventorySwitch = ((Layout<View>)PageText.FindByText("Remind me to update my inventory").Parent).Children.OfType<Switch>().Single();
            inventorySwitch.IsToggled = false;
            phone.OpenMenu("Home");

            // the inventory switch is off; the pack reminder wants 3 highlighted packs and the seed has 4 to get
            Assert.False(phone.Shows("Refresh the inventory"), phone.ScreenText);
            Assert.True(phone.Shows("Add drinks to the recipe book"), phone.ScreenText);
            Assert.True(phone.Shows("Find your next favorite cocktail"), phone.ScreenText);

            phone.Tap("Chat with the BarBack");
            Assert.True(phone.WaitFor(() => phone.ShownPage is ConversationPage), phone.ScreenText);
            // Tapping the reminder stamps the last-ask time to now. That is why it is gone once
            // the user comes back from the conversation.
            Assert.True((DateTime.Now - PersistentUtility.GetLastAskTheBarBack()).TotalMinutes < 1);
            phone.Back();
            Assert.False(phone.Shows("Chat with the BarBack"), phone.ScreenText);
        }

        [Fact]
        public void TheDrinkOfTheDayIsKeptForTheDayAndRerolledOnAnother()
        {
            Phone phone = Phone.Install();
            string first = HomeViewModel(phone).DrinkOfTheDaySummary;

            phone.Restart();
            // Across a restart on the same day the summary must be identical, so the pick is
            // stored rather than drawn again on each start.
            Assert.Equal(first, HomeViewModel(phone).DrinkOfTheDaySummary);

            // Moving the stored drink-of-the-day timestamp to a fixed earlier day makes the next
            // start treat the pick as stale and choose again.
            RunOnMainDatabase("UPDATE tbl_PersistentData SET ptd_timestamp = '2019-01-01 00:00:00' WHERE ptd_tag = 'PERSISTENTDATA_DRINK_OF_THE_DAY'");
            phone.Restart();
            string second = HomeViewModel(phone).DrinkOfTheDaySummary;
            // Relies on the new pick differing from the old one; a seed with a single drink would
            // make this fail.
            Assert.NotEqual(first, second);
            Assert.True(phone.Shows(second), phone.ScreenText);
        }

        [Fact]
        public void TheBannerShowsARelevantOrNewPremiumPackAndOpensItsDetails()
        {
            Phone phone = Phone.Install();
            // both store packs relevant all year: only the premium one (Pop Culture) is the banner's
            RunOnMainDatabase("INSERT INTO tbl_DrinkPackRelevanceDate VALUES (3, 'RELEVANCE_POP_CULTURE_YEAR', 11, 1, 1, 12, 31), (4, 'RELEVANCE_HOLIDAY_CHEER_YEAR', 12, 1, 1, 12, 31)");
            phone.Restart();
            Assert.True(phone.Shows("Hot right now"), phone.ScreenText);
            // The banner shows its heading but not Pop Culture's name, while Holiday Cheer still
            // appears in the pack highlights.
            Assert.True(phone.Shows("Holiday Cheer") && !phone.Shows("Pop Culture"), phone.ScreenText);

            phone.Tap("Hot right now");
            Assert.IsType<StorePackDetailsPopup>(PopupNavigation.Instance.PopupStack.Last());
            Assert.True(phone.Shows("Pop Culture"), phone.ScreenText);

            // a premium pack out in the last 14 days is the banner's too, as new
            RunOnMainDatabase("DELETE FROM tbl_DrinkPackRelevanceDate WHERE dpd_pack_id_fkey = 11");
            // The pack's timestamp is written one day back in the `yyyy-MM-dd HH:mm:ss` text form
            // used by the other rows, so it falls within the 14-day window.
            RunOnMainDatabase($"UPDATE tbl_DrinkPack SET dpk_timestamp = '{DateTime.Now.AddDays(-1):yyyy-MM-dd HH:mm:ss}' WHERE dpk_id_pkey = 11");
            phone.Restart();
            Assert.True(phone.Shows("Out now") && !phone.Shows("Pop Culture"), phone.ScreenText);
        }

        private static HomePageViewModel HomeViewModel(Phone phone)
        {
            // `IsType` throws unless Home is the shown page, so callers fail at once instead of
            // reading another page's binding context.
            return (HomePageViewModel)Assert.IsType<HomePage>(phone.ShownPage).BindingContext;
        }

        private static Xamarin.Forms.Page DetailPage()
        {
            // The casts assume the main page is a `FlyoutPage` whose detail is a `NavigationPage`;
            // anything else throws `InvalidCastException`.
            return ((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).CurrentPage;
        }

        private static void RunOnMainDatabase(string sql)
        {
            // Opens its own connection to the main recipe database for each statement and closes
            // it after. The app only sees the change after a restart, which is why each call is
            // followed by one.
            var main = new AndroidDatabaseHelper(new Activity()).CreateConnection("db_recipes_main", "db");
            main.Execute(sql);
            main.Close();
        }
    }
}
