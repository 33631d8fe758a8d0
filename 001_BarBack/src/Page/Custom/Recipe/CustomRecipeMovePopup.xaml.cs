/*
 * A popup that acts on one user-defined drink in one of two ways: it can move the drink into
 * another user-defined drink pack, or copy a drink code to the clipboard for import elsewhere.
 * Both handlers first pop every open popup, including this one, before doing their work. Transfer
 * lists the other packs in a SelectorPopup and awaits its Result task. It checks the target pack's
 * recipe count against CustomRecipeListPage.MAX_RECIPES, commits the new pack ID and reloads the
 * optional list page. Export encodes the stored drink with DrinkDecoder.ToCode and shows an
 * InfoPopup.
 */
using BarBack.Core.Model.UserDefModel;
using BarBack.Page.Control.Selector;
using BarBack.Utility;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Custom.Recipe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomRecipeMovePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private UserDefDrink Drink { get; set; }
        private CustomRecipeListPage RecipesPage { get; set; }

        /// <summary>
        /// recipesPage is optional; when it is null, a transfer is still committed but no list is
        /// reloaded.
        /// </summary>
        public CustomRecipeMovePopup(UserDefDrink drink, CustomRecipeListPage recipesPage = null)
        {
            Drink = drink;
            RecipesPage = recipesPage;

            InitializeComponent();

            Info.Text = $"Move the custom recipe into a different custom drink pack using the \"Transfer\" button.\r\n\r\n" +
                        $"Copy the custom recipe into another BarBack application using the \"Share\" button.";
        }

        private void OnClose(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAllAsync();
        }

        private async void OnTransferClick(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync();

            var packs = Core.Flyweight.FlyweightManager.GetUserDefFlyweight<UserDefDrinkPack>().GetAll();
            // Drops the drink's current pack from the choices; if that was the only pack, the user
            // is told and nothing changes.
            packs.RemoveAll(x => x.ID == Drink.DrinkPackID);
            if (packs.Count == 0)
            {
                MessageUtility.ShortMessage("There are no other packs to transfer the recipe to");
                return;
            }

            // Each item carries the pack ID, which comes back as result.ID once the user chooses.
            var items = new List<SelectorItemViewModel>();
            foreach (var pack in packs)
                items.Add(new SelectorItemViewModel(pack.ID, pack.Name));

            var popup = new SelectorPopup(items, "Transfer Custom Recipe");
            await PopupNavigation.Instance.PushAsync(popup);

            // WasSelectedMade is false when the selector closed without a choice, and the drink is
            // then left unchanged.
            var result = await popup.Result.Task;
            if (!result.WasSelectedMade)
                return;

            var flyweight = Core.Flyweight.FlyweightManager.GetUserDefFlyweight<UserDefDrink>();
            // An object with only DrinkPackID set serves as the query, so the count compared with
            // MAX_RECIPES is taken from the target pack.
            var obj = new UserDefDrink() { DrinkPackID = result.ID };
            if (flyweight.GetByObject(obj).Count >= CustomRecipeListPage.MAX_RECIPES)
            {
                MessageUtility.LongMessage($"Unable to transfer. Maximum custom recipes for pack ({CustomRecipeListPage.MAX_RECIPES}) reached");
                return;
            }

            // The held Drink instance is changed in place before Commit, so any holder of this
            // instance sees the new pack ID.
            Drink.DrinkPackID = result.ID;
            flyweight.Commit(Drink);

            if (RecipesPage != null)
                RecipesPage.Reload();

            MessageUtility.ShortMessage("Custom recipe transferred");

            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync();
        }

        private async void OnExportClick(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync();

            // The code is built from the drink fetched again by ID from the context flyweight, not
            // from the held Drink instance.
            var code = Core.Drink.DrinkDecoder.ToCode(Core.Flyweight.FlyweightManager.GetContextFlyweight<Core.Context.UserDefContext.UserDefDrinkContext, 
                                                                                                          UserDefDrink>().GetByID(Drink.ID));
            await Clipboard.SetTextAsync(code);

            MessageUtility.ShortMessage("Code copied");

            var popup = new Control.InfoPopup("Drink Code Copied", 
                $"A drink code has been copied to your clipboard. \r\n\r\n" +
                $"Share this code and use the \"Import\" button while creating a new custom recipe to add the recipe to another BarBack application.");
            // All earlier popups were popped at the start, so this info popup opens alone.
            await PopupNavigation.Instance.PushAsync(popup);
        }
    }
}
