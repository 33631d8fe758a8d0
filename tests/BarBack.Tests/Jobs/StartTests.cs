/*
 * Starts the app and checks that it opens on the home page. It then opens each flyout item in turn
 * and asserts that one word of that page's content is shown. The loop ends on Home.
 */
using Xunit;

namespace BarBack.Tests.Jobs
{
    public class StartTests
    {
        [Fact]
        public void StartsOnHomeAndOpensEveryMenuItem()
        {
            Phone phone = Phone.Install();
            Assert.True(phone.Shows("Drink of the Day"), phone.ScreenText);

            (string item, string content)[] menu =
            {
                ("Recipe Book", "Collections"),
                ("Inventory", "Glasses"),
                ("Ask The BarBack", "BarBack"),
                ("Drink Pack Market", "Premium"),
                ("Settings", "Theme"),
                ("Support BarBack", "RATE"),
                ("Disclaimer", "Disclaimer"),
                ("Home", "Drink of the Day")
            };
            foreach ((string item, string content) in menu)
            {
                phone.OpenMenu(item);
                Assert.True(phone.Shows(content), $"{item}:\n{phone.ScreenText}");
                // Items that open a popup are closed with Back, so the menu is reachable for the
                // next item.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    phone.Back();
                }
            }
        }
    }
}
