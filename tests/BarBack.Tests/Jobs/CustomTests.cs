/*
 * Drives the custom pack and custom recipe screens end to end through Phone, as a user would: open
 * menus, type into fields, and tap buttons and icons. It then checks the screen text, the shown
 * page title and the last toast. Restart between steps shows that saved data survives, and some
 * checks read the user-defined flyweights to see what was stored. The limit tests seed packs and
 * recipes through the flyweight and DrinkDecoder instead, so they start at the limits. Helpers at
 * the end find elements by their shown text and find icons by image file name.
 */
using System.Linq;

using Android.Widget;

using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.UserDefModel;
using BarBack.Page.Custom.Recipe;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Xunit;

namespace BarBack.Tests.Jobs
{
    /// <summary>
    /// Custom packs and custom recipes: from the Recipe Book's "Custom", as a user would
    /// </summary>
    public class CustomTests
    {
        #region Jobs

        [Fact]
        public void CreatesPackAndRecipeAndFindsItInTheRecipeBook()
        {
            Phone phone = Phone.Install();
            phone.OpenMenu("Recipe Book");
            phone.Tap("Custom");
            phone.Tap("Add");
            // "Made at home" is 12 characters, so the counter reads 12/32.
            Type(phone, "Short blurb...", "Made at home");
            Assert.True(phone.Shows("12/32"), phone.ScreenText);
            phone.Tap("APPLY");
            // APPLY with an empty name is refused, and a toast reports it.
            Assert.Equal("Name is required", LastToast);
            Type(phone, "Name of the pack...", "House Drinks");
            phone.Tap("APPLY");
            // After a pack is added, the app goes straight to that pack's recipe list.
            Assert.Equal("Custom Recipes", phone.ShownPage.Title);
            Assert.True(phone.Shows("House Drinks"), phone.ScreenText);
            Assert.True(phone.Shows("Made at home"), phone.ScreenText);

            phone.Tap("Add");
            // Passing null leaves the name empty, so Validate and Save can be seen failing first.
            FillScrewdriverLike(phone, null);
            phone.Tap("Validate");
            Assert.True(phone.Shows("Missing name"), phone.ScreenText);
            phone.Tap("Save");
            Assert.True(phone.Shows("Save failed"), phone.ScreenText);
            // Back returns to the editor with the other fields kept, so only the name still needs
            // typing.
            phone.Back();

            Type(phone, "Name of the recipe...", "Sunny Vodka");
            // "Sunny Vodka" is 11 characters.
            Assert.True(phone.Shows("11/32"), phone.ScreenText);
            phone.Tap("Validate");
            Assert.True(phone.Shows("No errors found"), phone.ScreenText);
            // Validation passes but still warns, because the recipe is set to cold and has no ice.
            Assert.True(phone.Shows("Temperature is set to cold, but no ice is added to the glass or used in the mixer"), phone.ScreenText);
            phone.Tap("Preview");
            Assert.Equal("Sunny Vodka", phone.ShownPage.Title);
            Assert.True(phone.Shows("Add 2 oz Vodka to the Mixing Glass"), phone.ScreenText);
            phone.Back();
            phone.Tap("Save");
            Assert.Equal("Recipe saved", LastToast);
            phone.Back();
            Assert.True(phone.Shows("Sunny Vodka"), phone.ScreenText);

            // Restarting before opening the details makes them come from storage, not from the
            // editor's state.
            phone.Restart();
            OpenDetails(phone, "Sunny Vodka");
            Assert.True(phone.Shows("House Drinks"), phone.ScreenText);
            Assert.True(phone.Shows("Add 2 oz Vodka to the Mixing Glass"), phone.ScreenText);
            Assert.True(phone.Shows("Add 4 oz Orange Juice to the Mixing Glass"), phone.ScreenText);
            Assert.True(phone.Shows("Shake and strain into the Highball Glass"), phone.ScreenText);
            Assert.True(phone.Shows("Garnish the Highball Glass with Orange Slice"), phone.ScreenText);
        }

        [Fact]
        public void EditsASavedRecipe()
        {
            Phone phone = Phone.Install();
            CreatePack(phone, "House Drinks");
            phone.Tap("Add");
            FillScrewdriverLike(phone, "Sunny Vodka");
            phone.Tap("Save");
            phone.Back();
            phone.OpenMenu("Recipe Book");
            phone.Tap("Recipes");
            phone.Tap("Sunny Vodka");
            // With the orange juice and slice in the recipe it shows "Citrusy"; after both are
            // removed it no longer does.
            Assert.True(phone.Shows("Citrusy"), phone.ScreenText);
            phone.Back();

            OpenPack(phone, "House Drinks");
            TapAction(phone, "Sunny Vodka", "ic_pencil");
            Assert.Equal("Edit Custom Recipe", phone.ShownPage.Title);
            // Tapping the shown quantity opens the quantity choices, and picking 1 1/2 ounces
            // replaces 2 ounces.
            phone.Tap("2 ounces");
            phone.Tap("1 1/2 ounces");
            phone.Tap("Orange Slice");
            // The garnish choices list garnishes such as Orange Peel but not spirits such as White
            // Rum; Back closes the list with no change.
            Assert.True(phone.Shows("Orange Peel") && !phone.Shows("White Rum"), phone.ScreenText);
            phone.Back();
            TapAction(phone, "Orange Juice", "ic_trash");
            TapAction(phone, "Orange Slice", "ic_trash");
            Assert.False(phone.Shows("Orange Juice") || phone.Shows("Orange Slice"), phone.ScreenText);
            phone.Tap("Save");
            Assert.Equal("Recipe saved", LastToast);
            // The editor stays open after saving, with its toolbar unchanged.
            Assert.True(phone.Shows("Toolbar: [Validate] [Preview] [Save]"), phone.ScreenText);
            phone.Back();

            phone.OpenMenu("Recipe Book");
            phone.Tap("Recipes");
            phone.Tap("Sunny Vodka");
            Assert.False(phone.Shows("Citrusy"), phone.ScreenText);
            phone.Tap("View details");
            Assert.True(phone.Shows("Add 1 1/2 oz Vodka to the Mixing Glass"), phone.ScreenText);
            Assert.True(phone.Shows("Shake and strain into the Highball Glass"), phone.ScreenText);
            Assert.False(phone.Shows("Orange Juice") || phone.Shows("Orange Slice"), phone.ScreenText);
            // Two stored instructions remain, matching the vodka pour and the shake-and-strain
            // shown above, so the deleted juice and slice steps left storage too.
            Assert.Equal(2, FlyweightManager.GetUserDefFlyweight<UserDefInstruction>().GetAll().Count);
        }

        [Fact]
        public void SharesARecipeCodeImportsItAndMovesARecipe()
        {
            Phone phone = Phone.Install();
            // A second pack is made first, so the transfer later has a target; Back leaves that
            // pack's recipe list.
            CreatePack(phone, "Second");
            phone.Back();
            CreatePack(phone, "House Drinks");
            phone.Tap("Add");
            FillScrewdriverLike(phone, "Sunny Vodka");
            ((Switch)((Layout<View>)PageText.FindByText("Fill with ice").Parent).Children[1]).IsToggled = true;
            phone.Tap("Save");
            phone.Back();
            // The restart means the code is made from the saved recipe.
            phone.Restart();

            OpenPack(phone, "House Drinks");
            TapAction(phone, "Sunny Vodka", "ic_swap");
            phone.Tap("Share");
            Assert.True(phone.Shows("Drink Code Copied"), phone.ScreenText);
            // Share puts the code on the clipboard, and the import below reads it from there.
            string code = Clipboard.Text;
            Assert.False(string.IsNullOrEmpty(code));
            phone.Back();

            phone.Tap("Add");
            phone.Tap("Import");
            Type(phone, "Drink code", code);
            phone.Tap("APPLY");
            Assert.Equal("Import successful", LastToast);
            Assert.Equal("Sunny Vodka", ((Editor)PageText.FindByText("Sunny Vodka")).Text);
            Assert.True(phone.Shows("Orange Slice"), phone.ScreenText);
            Assert.True(phone.Shows("Fill with ice [on]"), phone.ScreenText);
            // Importing only fills the editor: storage still holds just the original recipe until
            // Save.
            Assert.Single(FlyweightManager.GetUserDefFlyweight<UserDefDrink>().GetAll());
            // Type finds the name field by its current text and replaces it, so the saved copy can
            // be told apart in the list.
            Type(phone, "Sunny Vodka", "Sunny Vodka Too");
            phone.Tap("Save");
            Assert.Equal("Recipe saved", LastToast);
            phone.Back();
            Assert.True(phone.Shows("Sunny Vodka Too"), phone.ScreenText);

            TapAction(phone, "Sunny Vodka Too", "ic_swap");
            phone.Tap("Transfer");
            phone.Tap("Second");
            Assert.Equal("Custom recipe transferred", LastToast);
            // The transfer moves the recipe out of this pack's list and into Second, and the
            // details then name Second as its pack.
            Assert.False(phone.Shows("Sunny Vodka Too"), phone.ScreenText);
            phone.Back();
            OpenPack(phone, "Second");
            Assert.True(phone.Shows("Sunny Vodka Too"), phone.ScreenText);
            OpenDetails(phone, "Sunny Vodka Too");
            Assert.True(phone.Shows("Second"), phone.ScreenText);
            Assert.True(phone.Shows("Garnish the Highball Glass with Orange Slice"), phone.ScreenText);
        }

        [Fact]
        public void DeletesARecipeAndAPackAndTheyAreGoneAfterARestart()
        {
            Phone phone = Phone.Install();
            CreatePack(phone, "Doomed");
            phone.Tap("Add");
            FillScrewdriverLike(phone, "Doomed Drink");
            phone.Tap("Save");
            phone.Back();
            phone.Back();
            CreatePack(phone, "House Drinks");
            phone.Tap("Add");
            FillScrewdriverLike(phone, "Sunny Vodka");
            phone.Tap("Save");
            phone.Back();

            TapAction(phone, "Sunny Vodka", "ic_trash");
            // KEEP cancels the confirmation, so the recipe stays.
            phone.Tap("KEEP");
            Assert.True(phone.Shows("Sunny Vodka"), phone.ScreenText);
            TapAction(phone, "Sunny Vodka", "ic_trash");
            phone.Tap("DELETE");
            Assert.Equal("Drink removed", LastToast);
            Assert.False(phone.Shows("Sunny Vodka"), phone.ScreenText);
            phone.Back();

            // This pack still holds "Doomed Drink", and deleting the pack removes both.
            TapAction(phone, "Doomed", "ic_trash");
            phone.Tap("DELETE");
            Assert.Equal("Drink pack removed", LastToast);
            Assert.False(phone.Shows("Doomed"), phone.ScreenText);

            phone.Restart();
            phone.OpenMenu("Recipe Book");
            phone.Tap("Custom");
            Assert.False(phone.Shows("Doomed"), phone.ScreenText);
            Assert.True(phone.Shows("House Drinks"), phone.ScreenText);
            phone.Back();
            phone.Tap("Recipes");
            Assert.True(phone.Shows("Screwdriver"), phone.ScreenText);
            Assert.False(phone.Shows("Sunny Vodka"), phone.ScreenText);
            Assert.False(phone.Shows("Doomed Drink"), phone.ScreenText);
            // No instructions are left in storage, so deleting the pack also removed its recipe's
            // instructions, not just the recipe.
            Assert.Empty(FlyweightManager.GetUserDefFlyweight<UserDefInstruction>().GetAll());
        }

        #endregion

        #region Rules

        [Fact]
        public void RefusesAPackOverTenAndARecipeOrAMoveIntoAFullPack()
        {
            Phone phone = Phone.Install();
            // Seeds MAX_PACKS packs through the flyweight, each one a minute older than the one
            // before, so the UI starts at the pack limit.
            for (int i = 1; i <= CustomPacksListPageMax; i++)
            {
                Commit(new UserDefDrinkPack { Name = $"Pack {i}", Timestamp = System.DateTime.Now.AddMinutes(-i) });
            }
            // Pack 1 is filled to MAX_RECIPES, and Pack 2 gets one recipe to try to move into it.
            int fullPackID = FlyweightManager.GetUserDefFlyweight<UserDefDrinkPack>().GetAll().First(x => x.Name == "Pack 1").ID;
            for (int i = 1; i <= CustomRecipeListPage.MAX_RECIPES; i++)
            {
                SaveScrewdriverCopy($"Drink {i}", fullPackID);
            }
            int otherPackID = FlyweightManager.GetUserDefFlyweight<UserDefDrinkPack>().GetAll().First(x => x.Name == "Pack 2").ID;
            SaveScrewdriverCopy("Mover", otherPackID);

            phone.OpenMenu("Recipe Book");
            phone.Tap("Custom");
            phone.Tap("Add");
            // At the limit, Add is refused with a toast and no editor popup opens.
            Assert.Equal("Maximum custom packs (10) reached", LastToast);
            Assert.False(phone.Shows("=== popup ==="), phone.ScreenText);

            TapAction(phone, "Pack 1", "ic_recipe_book");
            phone.Tap("Add");
            // A full pack refuses a new recipe, and the page stays on its recipe list.
            Assert.Equal("Maximum custom recipes for pack (20) reached", LastToast);
            Assert.Equal("Custom Recipes", phone.ShownPage.Title);
            phone.Back();

            TapAction(phone, "Pack 2", "ic_recipe_book");
            TapAction(phone, "Mover", "ic_swap");
            phone.Tap("Transfer");
            phone.Tap("Pack 1");
            Assert.Equal("Unable to transfer. Maximum custom recipes for pack (20) reached", LastToast);
            Assert.True(phone.Shows("Mover"), phone.ScreenText);
            // The refused transfer changed nothing in storage either: Mover still has Pack 2's ID.
            Assert.Equal(otherPackID, FlyweightManager.GetUserDefFlyweight<UserDefDrink>().GetAll().Single(x => x.Name == "Mover").DrinkPackID);
        }

        [Fact]
        public void RefusesACodeItCannotDecode()
        {
            Phone phone = Phone.Install();
            CreatePack(phone, "House Drinks");
            phone.Tap("Add");

            phone.Tap("Import");
            Type(phone, "Drink code", "%%%");
            phone.Tap("APPLY");
            // "%%%" is not Base64, so it fails with the first message.
            Assert.Equal("Import failed: Code was invalid", LastToast);

            phone.Tap("Import");
            // This is valid Base64 whose decoded text the decoder rejects, which gives a different
            // message.
            Type(phone, "Drink code", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1|a||1|1|1")));
            phone.Tap("APPLY");
            Assert.Equal("Import failed: Invalid code. Ensure BarBack is up to date on both devices and try again.", LastToast);
            // After both failures the editor is still empty, showing its name placeholder, and no
            // popup is left open.
            Assert.True(phone.Shows("<editor: (Name of the recipe...)>"), phone.ScreenText);
            Assert.False(phone.Shows("=== popup ==="), phone.ScreenText);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The pack limit comes from the pack list page, and the limit test builds exactly this
        /// many packs.
        /// </summary>
        private static int CustomPacksListPageMax => BarBack.Page.Custom.Pack.CustomPacksListPage.MAX_PACKS;

        /// <summary>Saves a copy of the Screwdriver as a custom recipe, as an import followed by Save does</summary>
        private static void SaveScrewdriverCopy(string name, int packID)
        {
            // Round-trips the seeded Screwdriver through ToCode and TryConvertFromCode to get a
            // new UserDefDrink with its instructions. It then renames it, assigns it to the pack
            // and commits both; each step must succeed.
            IDrink screwdriver = DrinkCollection.All().Cast<IDrink>().First(x => x.Name == "Screwdriver");
            Assert.True(DrinkDecoder.TryConvertFromCode(DrinkDecoder.ToCode(screwdriver), out UserDefDrink drink, out var instructions, out _));
            drink.Name = name;
            drink.DrinkPackID = packID;
            Assert.True(drink.CommitWithInstructions(instructions));
        }

        /// <summary>Writes a custom pack through its flyweight, as the pack editor does</summary>
        private static void Commit<T>(T record) where T : BarBack.Core.Model.UserDefModel.IUserDefModel, new()
        {
            // The flyweight's Commit is not public, so it is found and invoked by reflection, and
            // the assertion needs it to return true.
            object flyweight = FlyweightManager.GetUserDefFlyweight<T>();
            System.Reflection.MethodInfo commit = flyweight.GetType().GetMethod("Commit", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.True((bool)commit.Invoke(flyweight, new object[] { record }));
        }

        /// <summary>
        /// The text of the most recent toast, or null when none has been shown.
        /// </summary>
        private static string LastToast => Toast.Shown.LastOrDefault()?.Text;

        private static void Type(Phone phone, string shownText, string text)
        {
            ((InputView)PageText.FindByText(shownText)).Text = text;
            phone.Settle(50);
        }

        /// <summary>From the Recipe Book's "Custom", adds a pack; the app then shows the pack's recipes</summary>
        private static void CreatePack(Phone phone, string name)
        {
            phone.OpenMenu("Recipe Book");
            phone.Tap("Custom");
            phone.Tap("Add");
            Type(phone, "Name of the pack...", name);
            phone.Tap("APPLY");
        }

        private static void OpenPack(Phone phone, string name)
        {
            phone.OpenMenu("Recipe Book");
            phone.Tap("Custom");
            // Opens a pack from the list through the recipe book icon on its row.
            TapAction(phone, name, "ic_recipe_book");
        }

        private static void OpenDetails(Phone phone, string name)
        {
            phone.OpenMenu("Recipe Book");
            phone.Tap("Recipes");
            phone.Tap(name);
            phone.Tap("View details");
        }

        /// <summary>In the editor: vodka and orange juice shaken into a highball glass, with an orange slice</summary>
        private static void FillScrewdriverLike(Phone phone, string name)
        {
            // A null name skips the name field and leaves it empty.
            if (name != null)
            {
                Type(phone, "Name of the recipe...", name);
            }
            // These choices produce the lines the tests later look for: "Add 2 oz Vodka", "Shake
            // and strain into the Highball Glass" and "Garnish the Highball Glass with Orange
            // Slice".
            Pick(phone, "Temperature", "Cold");
            Pick(phone, "Color", "Orange");
            Pick(phone, "Type", "Highball");
            Pick(phone, "Serving glass", "Highball");
            phone.Tap("Add liquid");
            phone.Tap("Vodka");
            phone.Tap("2 ounces");
            phone.Tap("Add liquid");
            phone.Tap("Orange Juice");
            phone.Tap("4 ounces");
            Pick(phone, "Transfer", "Shake And Strain");
            phone.Tap("Add garnish");
            phone.Tap("Orange Slice");
        }

        /// <summary>Taps the picker beside a row's label and picks a choice in the selector</summary>
        private static void Pick(Phone phone, string row, string choice)
        {
            Element label = PageText.FindByText(row);
            // The picker is taken to be the second child of the row that holds the label; tapping
            // it opens a selector, and the choice is then tapped by its text.
            PageText.Tap(((Layout<View>)label.Parent).Children[1]);
            phone.Settle();
            phone.Tap(choice);
        }

        /// <summary>Taps an action icon (e.g. ic_trash) on the card or row that shows this text</summary>
        private static void TapAction(Phone phone, string text, string icon)
        {
            // Walks up from the text's element, and the first ancestor that contains a matching
            // image wins, so the icon nearest the text is tapped rather than one on another card.
            for (Element element = PageText.FindByText(text); element != null; element = element.Parent)
            {
                // Matches on the start of the file name, so a file such as ic_trash.png matches
                // "ic_trash".
                Image image = element.Descendants().OfType<Image>().FirstOrDefault(x => x.Source is FileImageSource file && file.File.StartsWith(icon));
                if (image != null)
                {
                    PageText.Tap(image);
                    phone.Settle();
                    return;
                }
            }
            // No ancestor held the icon, so the test fails with the visible screen text.
            throw new System.InvalidOperationException($"No {icon} beside \"{text}\":\n{phone.ScreenText}");
        }

        #endregion
    }
}
