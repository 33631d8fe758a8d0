/*
 * A view model for one user-defined drink shown in the custom recipe list. Name and AltName write
 * straight through to the wrapped model and raise change notifications. The three commands open a
 * move popup, open an editor page, or delete the drink after the user confirms. The list page is
 * optional: when it is null, the list is not reloaded after an edit or a delete.
 */
using System;
using System.Windows.Input;
using BarBack.Common.ViewModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Laboratory.Image;
using BarBack.Core.Context.UserDefContext;
using BarBack.Page.Custom.Recipe.Editor;
using BarBack.Core.Flyweight;
using Rg.Plugins.Popup.Services;
using BarBack.Page.Control;
using BarBack.Page.Root;
using BarBack.Utility;
using Xamarin.Forms;

namespace BarBack.Page.Custom.Recipe
{
    public class CustomRecipeViewModel : BaseViewModel
    {
        public UserDefDrink Model { get; private set; }
        
        // Start - Save Property
        public string Name
        {
            get => Model.Name;
            set
            {
                Model.Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        
        public string AltName
        {
            get => Model.AltName;
            set
            {
                Model.AltName = value;
                OnPropertyChanged(nameof(AltName));
            }
        }
        
        /// <summary>
        /// Computed on each read, so it is false whenever AltName is null or empty.
        /// </summary>
        public bool HasAltName => !string.IsNullOrEmpty(AltName);
        // End - Save Property
        
        // Start - Details
        public ImageSource DrinkImage => ImageLaboratory.GetDrink(FlyweightManager.GetContextFlyweight<UserDefDrinkContext, UserDefDrink>().GetByID(Model.ID), true);
        // End - Details
        
        // Start - Command
        public ICommand OnMoveClickCommand { get; }
        public ICommand OnEditClickCommand { get; }
        public ICommand OnDeleteClickCommand { get; }
        // End - Command
        
        private CustomRecipeListPage RecipesPage { get; }
        
        /// <summary>
        /// recipesPage may be null; every later use checks for that.
        /// </summary>
        public CustomRecipeViewModel(UserDefDrink model, CustomRecipeListPage recipesPage)
        {
            Model = model;
            
            RecipesPage = recipesPage;
            
            OnMoveClickCommand = new Command(OnMoveDetailsClick);
            OnEditClickCommand = new Command(OnEditClick);
            OnDeleteClickCommand = new Command(OnDeleteClick);
        }
        
        private async void OnMoveDetailsClick()
        {
            // The popup gets both the model and the list page so it can act on the list.
            await PopupNavigation.Instance.PushAsync(new CustomRecipeMovePopup(Model, RecipesPage), true);
        }

        private void OnEditClick()
        {
            CustomRecipeEditorPage editorPage = new CustomRecipeEditorPage(Model);
            // The list reloads only when the editor leaves the screen, so it shows the saved
            // edits.
            editorPage.Disappearing += (s, a) =>
            {
                if (RecipesPage != null) RecipesPage.Reload();
            };
            
            ((RootPage) Application.Current.MainPage).Detail.Navigation.PushAsync(editorPage);
        }

        private async void OnDeleteClick()
        {
            ConfirmationPopup popup = new ConfirmationPopup("Delete Custom Drink", "Are you sure you want to remove this drink? This cannot be undone.", "DELETE", "KEEP");
            await PopupNavigation.Instance.PushAsync(popup, true);
            
            // If the user picks KEEP, the task yields false and nothing is deleted.
            if (!await popup.ConfirmationResult.Task) return;

            // A probe object that carries only this drink's ID, passed to GetByObject to find its
            // instructions.
            UserDefInstruction userDefInstruction = new UserDefInstruction(Model.ID);
            var userDefInstructionFlyweight = FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();
            foreach (UserDefInstruction instruction in userDefInstructionFlyweight.GetByObject(userDefInstruction))
            {
                userDefInstructionFlyweight.Remove(instruction);
            }
            
            // The instructions go first, then the drink itself, then its cached context entry for
            // this ID.
            FlyweightManager.GetUserDefFlyweight<UserDefDrink>().Remove(Model);
            FlyweightManager.GetContextFlyweight<UserDefDrinkContext, UserDefDrink>().Decache(Model.ID);
            
            if (RecipesPage != null) RecipesPage.Reload();
            
            MessageUtility.ShortMessage("Drink removed");
        }
    }
}
