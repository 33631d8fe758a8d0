/*
 * Drives an installed copy of the app through the recipe preview popup and the recipe details
 * page. Each test reads what is on screen as text lines and visible image files. Each test starts
 * from Phone.Install and moves by menu picks and taps. The helpers at the end wrap the shared
 * steps: they find switches, images and editors in the visible element tree, and they assert that
 * a run of lines appears back to back. Bookmarks and notes are checked across phone.Restart to
 * show they persist. Other tests check how display settings, the current culture and the
 * substitution settings change the details.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Android.Views;

using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Page.Load;
using BarBack.Page.Recipe.Info;
using BarBack.Page.Recipe.List;
using BarBack.Page.Recipe.List.Filter;
using BarBack.Utility;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Xunit;

namespace BarBack.Tests.Jobs
{
    /// <summary>
    /// Recipe preview, recipe details, bookmarks, notes
    /// </summary>
    public class RecipeDetailsTests
    {
        #region Jobs

        [Fact]
        public void PreviewAndDetailsShowASeededRecipe()
        {
            Phone phone = Phone.Install();
            OpenPreview(phone, "Cuba Libre");

            // The preview's own lines come right after the popup marker line, so the first three
            // after it must be the name, the subtitle and the collection, in that order.
            Assert.True(phone.Screen.SkipWhile(x => x != "=== popup ===").Skip(1).Take(3).SequenceEqual(new[] { "Cuba Libre", "Rum and Coke", "Classics" }), phone.ScreenText);
            AssertLines(phone, "Highball, Large (6 oz)", "Light, 13.3% (27 proof)", "Iced");
            AssertLines(phone, "Ingredients", "Light Rum, Cola, Lime Wedge", "Heroes", "Light Rum");
            // Images are matched by file name only; a recipe that was never bookmarked shows the
            // unchecked bookmark.
            Assert.Contains("ic_bookmark_unchecked.png", ImagesShown());
            Assert.Contains("ic_checkmark_checked.png", ImagesShown());

            phone.Tap("VIEW DETAILS");
            Assert.IsType<RecipeDetailsPage>(phone.ShownPage);
            // Opening the details must also close the preview popup, leaving the popup stack
            // empty.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            AssertLines(phone, "Glass", "- Highball Glass", "Ingredients", "- Light Rum", "  2 oz");
            // Each step is a numbered bullet followed by its indented instruction, and the 2 oz
            // amount matches the ingredient line above.
            AssertLines(phone, "- 1.", "  Fill the Highball Glass with Ice", "- 2.", "  Add 2 oz Light Rum to the Highball Glass");
            AssertLines(phone, "- 4.", "  Garnish the Highball Glass with Lime Wedge");
            AssertLines(phone, "Large (6 oz)", "Light, 13.3% (27 proof)", "1.3 standard drinks");
            AssertLines(phone, "Character", "Less | Avg | More | Most");
            AssertLines(phone, "Flavor Profile", "None | Low | Med | High");

            // Similar recipes are taken as every "- " line after the heading, with the bullet
            // stripped, so the check relies on no other bullet lines following that heading.
            List<string> similar = phone.Screen.SkipWhile(x => x != "Similar Recipes").Skip(1).Where(x => x.StartsWith("- ")).Select(x => x.Substring(2)).ToList();
            Assert.InRange(similar.Count, 1, 5);
            Assert.DoesNotContain("Cuba Libre", similar);
            // Tapping a similar recipe opens its preview popup over the details page.
            phone.Tap(similar[0]);
            Assert.IsType<RecipePreviewPopup>(phone.ShownPage);
            Assert.Contains(similar[0], phone.Screen.SkipWhile(x => x != "=== popup ===").Skip(1).First());
            // the similar recipe's details take the place of these details
            phone.Tap("VIEW DETAILS");
            Assert.IsType<RecipeDetailsPage>(phone.ShownPage);
            Assert.Equal(similar[0], phone.ShownPage.Title);
            // A single Back lands on the recipe list, so only one details page was on the
            // navigation stack.
            phone.Back();
            Assert.IsType<RecipeListPage>(phone.ShownPage);

            phone.OpenMenu("Recipe Book");
            // The newest view comes first, so the similar recipe must sit directly above Cuba
            // Libre.
            AssertLines(phone, "Recently Viewed", "- " + similar[0], "- Cuba Libre");
        }

        [Fact]
        public void BookmarkIsKeptAfterARestartUntilItIsRemoved()
        {
            Phone phone = Phone.Install();
            OpenPreview(phone, "Cuba Libre");
            // The bookmark is toggled by tapping its image, and the swapped image file confirms
            // the new state.
            TapImage(phone, "ic_bookmark_unchecked.png");
            Assert.Contains("ic_bookmark_checked.png", ImagesShown());
            phone.Tap("CLOSE");

            // The bookmark must survive a restart to appear in the Recipe Book's Bookmarks
            // section.
            phone.Restart();
            phone.OpenMenu("Recipe Book");
            AssertLines(phone, "Bookmarks", "- Cuba Libre", "In Stock");

            phone.Tap("Filter");
            SetSwitch(phone, "Bookmarked only", true);
            phone.Tap("Apply");
            // Apply closes the filter, so the list is read only after no popup and no filter page
            // remain.
            Assert.True(phone.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 0 && !(phone.ShownPage is RecipeFilterPage)), phone.ScreenText);
            phone.Settle();
            // Cuba Libre is the only bookmark, so the filtered list must hold exactly one bullet
            // line.
            Assert.Equal(new[] { "- Cuba Libre" }, phone.Screen.Where(x => x.StartsWith("- ")));

            phone.OpenMenu("Recipe Book");
            phone.Tap("Cuba Libre");
            phone.Tap("VIEW DETAILS");
            // Unbookmarking also works from the details page. After the next restart the Bookmarks
            // section is gone entirely, because none remain.
            TapImage(phone, "ic_bookmark_checked.png");
            Assert.Contains("ic_bookmark_unchecked.png", ImagesShown());

            phone.Restart();
            phone.OpenMenu("Recipe Book");
            Assert.False(phone.Shows("Bookmarks"), phone.ScreenText);
        }

        [Fact]
        public void NoteIsKeptAfterARestartAndCancelLeavesIt()
        {
            Phone phone = Phone.Install();
            OpenPreview(phone, "Gin and Tonic");
            phone.Tap("VIEW DETAILS");
            AssertLines(phone, "Notes", "No notes yet");

            WriteNote(phone, "Use a cucumber slice");
            phone.Tap("APPLY");
            // APPLY saves the note and closes the editor popup.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            AssertLines(phone, "Notes", "Use a cucumber slice", "[Edit Notes]");

            WriteNote(phone, "Never mind");
            // CANCEL drops the edited text and leaves the saved note as it was.
            phone.Tap("CANCEL");
            AssertLines(phone, "Notes", "Use a cucumber slice", "[Edit Notes]");

            phone.Restart();
            OpenPreview(phone, "Gin and Tonic");
            phone.Tap("VIEW DETAILS");
            AssertLines(phone, "Notes", "Use a cucumber slice", "[Edit Notes]");
        }

        #endregion

        #region Rules

        [Fact]
        public void DetailsFollowTheDisplaySettings()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Settings");
            // Switches are set to fixed values rather than flipped, so the outcome does not depend
            // on their defaults.
            SetSwitch(phone, "Show recipe charts", false);
            SetSwitch(phone, "Keep the screen awake on recipes", true);
            phone.Tap("Metric");

            OpenPreview(phone, "Cuba Libre");
            // The preview popup alone does not set the keep-on flag; only the details page does,
            // and going Back clears it.
            Assert.False(KeptAwake(phone));
            phone.Tap("VIEW DETAILS");
            Assert.True(KeptAwake(phone));
            // With Metric chosen, the 2 oz of rum reads as 6 cl both in the ingredient list and in
            // the steps.
            AssertLines(phone, "- Light Rum", "  6 cl");
            AssertLines(phone, "- 2.", "  Add 6 cl Light Rum to the Highball Glass");
            // Only the size line's shape is checked, since its centilitre figure is not pinned
            // here.
            Assert.Contains(phone.Screen, x => x.StartsWith("Large (") && x.EndsWith(" cl)"));
            Assert.False(phone.Shows("Character"), phone.ScreenText);
            Assert.False(phone.Shows("Flavor Profile"), phone.ScreenText);

            phone.Back();
            Assert.False(KeptAwake(phone));
        }

        [Fact]
        public void APhoneWithADecimalCommaReadsTheSameSizes()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Setting both the current culture and the default for new threads makes work on other
            // threads format with German decimal commas too.
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                Phone phone = Phone.Install();
                OpenPreview(phone, "Cuba Libre");
                phone.Tap("VIEW DETAILS");
                // Only the decimal separator changes: 13.3% becomes 13,3% and 1.3 becomes 1,3,
                // while the whole numbers 6 and 27 read the same.
                AssertLines(phone, "Large (6 oz)", "Light, 13,3% (27 proof)", "1,3 standard drinks");
            }
            finally
            {
                // The culture is restored even when an assert fails, so later tests format numbers
                // as before.
                CultureInfo.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void SubstitutionsComeFromTheAlternativesWhenTheSettingsAllowThem()
        {
            // the starter bar has a Highball Glass and Lime Wedges, no Collins Glass nor Lemon Wedges
            Phone phone = Phone.Install();
            OpenPreview(phone, "Tom Collins");
            phone.Tap("VIEW DETAILS");
            // With alternatives allowed, the owned Highball Glass stands in for the missing
            // Collins Glass, and the steps name the substitute.
            AssertLines(phone, "Glass", "- Highball Glass", "  (replaces Collins Glass)");
            AssertLines(phone, "- Lime Wedge", "  with", "  (replaces Lemon Wedge)");
            AssertLines(phone, "- 1.", "  Fill the Highball Glass with Ice");

            phone.OpenMenu("Settings");
            SetSwitch(phone, "Use alternative glasses", false);
            phone.OpenMenu("Recipe Book");
            // leaving the settings refreshes the drinks behind a loading page
            phone.WaitFor(() => phone.ShownPage is LoadingPage, 2000);
            Assert.True(phone.WaitFor(() => !(phone.ShownPage is LoadingPage)), phone.ScreenText);
            phone.Settle();

            OpenPreview(phone, "Tom Collins");
            phone.Tap("VIEW DETAILS");
            // With alternative glasses off, the recipe's own glass is shown. The lime wedge
            // substitution still applies, because the ingredient setting was not changed.
            AssertLines(phone, "Glass", "- Collins Glass", "Ingredients");
            AssertLines(phone, "- Lime Wedge", "  with", "  (replaces Lemon Wedge)");
            AssertLines(phone, "- 1.", "  Fill the Collins Glass with Ice");
        }

        [Fact]
        public void RecentlyViewedKeepsTheLastTenNewestFirst()
        {
            Phone phone = Phone.Install();
            // The owned-only filter narrows all drinks to those in stock, and eleven keys are
            // taken, one more than the history keeps.
            DrinkFilter filter = new DrinkFilter();
            filter.AddInclusiveOwned();
            DrinkCollection owned = filter.Filter(DrinkCollection.All());
            List<string> keys = owned.Select(x => x.ContextKey).Take(11).ToList();

            foreach (string key in keys)
            {
                PersistentUtility.PushRecentlyViewed(key);
            }
            // Keys k0 to k10 are pushed in order, then k5 again. The expected history is k5, k10,
            // k9, k8, k7, k6, k4, k3, k2, k1. A repeat therefore moves to the front instead of
            // appearing twice, and the oldest key, k0, falls off at ten.
            PersistentUtility.PushRecentlyViewed(keys[5]);

            List<string> viewed = PersistentUtility.GetRecentlyViewed(owned).Select(x => x.ContextKey).ToList();
            List<string> expected = new List<string> { keys[5] };
            // Built as the repeated key first, then the others newest first without it, capped at
            // nine, for ten in all.
            expected.AddRange(keys.AsEnumerable().Reverse().Where(x => x != keys[5]).Take(9));
            Assert.Equal(expected, viewed);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Always opens from the Recipe Book's Recipes list, so it works from any page the menu can
        /// reach.
        /// </summary>
        private static void OpenPreview(Phone phone, string recipe)
        {
            phone.OpenMenu("Recipe Book");
            phone.Tap("Recipes");
            phone.Tap(recipe);
            Assert.IsType<RecipePreviewPopup>(phone.ShownPage);
        }

        /// <summary>
        /// The lines follow each other on the screen
        /// </summary>
        private static void AssertLines(Phone phone, params string[] lines)
        {
            IReadOnlyList<string> screen = phone.Screen;
            // Passes if some start index i has screen[i + j] equal to lines[j] for every j. The
            // bounds check stops a run that would go past the last line.
            bool found = Enumerable.Range(0, screen.Count).Any(i => lines.Select((x, j) => i + j < screen.Count && screen[i + j] == x).All(x => x));
            Assert.True(found, string.Join(" / ", lines) + " not shown on:\n" + phone.ScreenText);
        }

        private static List<string> ImagesShown()
        {
            // Only images with a file source count; other sources map to null and are dropped.
            return PageText.VisibleElements(PageText.TopPage()).OfType<Image>().Select(x => (x.Source as FileImageSource)?.File).Where(x => x != null).ToList();
        }

        private static void TapImage(Phone phone, string file)
        {
            // First throws if no visible image on the top page uses that file.
            Image image = PageText.VisibleElements(PageText.TopPage()).OfType<Image>().First(x => (x.Source as FileImageSource)?.File == file);
            Assert.True(PageText.Tap(image));
            phone.Settle();
        }

        private static void SetSwitch(Phone phone, string label, bool isToggled)
        {
            // The label's parent is cast to a layout that must hold exactly one Switch; Single
            // throws otherwise.
            Element text = PageText.FindByText(label);
            ((Layout<View>)text.Parent).Children.OfType<Switch>().Single().IsToggled = isToggled;
            // Settle lets the app react to the new switch value before the test goes on.
            phone.Settle();
        }

        private static void WriteNote(Phone phone, string text)
        {
            phone.Tap("Edit Notes");
            Assert.IsType<RecipeNotesEditorPopup>(phone.ShownPage);
            // Only sets the editor text; the caller chooses APPLY or CANCEL afterwards.
            PageText.VisibleElements(phone.ShownPage).OfType<Editor>().Single().Text = text;
        }

        private static bool KeptAwake(Phone phone)
        {
            // Reads the KeepScreenOn bit straight from the Android window flags of the activity.
            return phone.Activity.Window.Attributes.Flags.HasFlag(WindowManagerFlags.KeepScreenOn);
        }

        #endregion
    }
}
