/*
 * Wraps a user-defined drink pack for display, passing name, description and subdescription edits
 * through to the model and raising change notifications. Three commands drive the actions. View
 * pushes a recipe list page onto the root page's detail navigation. Edit opens an editor popup.
 * Delete asks for confirmation, then removes each recipe's instructions, each recipe and finally
 * the pack, evicts each from its context cache and reloads the owning list page when one was
 * given.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

using BarBack.Common.ViewModel;
using BarBack.Core.Context.UserDefContext;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Model.UserDefModel;
using BarBack.Laboratory.Image;
using BarBack.Page.Control;
using BarBack.Page.Custom.Pack.Editor;
using BarBack.Page.Custom.Recipe;
using BarBack.Page.Root;
using BarBack.Utility;

namespace BarBack.Page.Custom.Pack
{
    public class CustomPackViewModel : BaseViewModel
    {
        /// <summary>
        /// The owning list page; it may be null, and then delete skips the reload.
        /// </summary>
        private CustomPacksListPage PacksPage { get; }

        public UserDefDrinkPack Model { get; private set; }

        public string Name
        {
            get { return Model.Name; }
            set
            {
                Model.Name = value;
                OnPropertyChanged( nameof( Name ) );
            }
        }

        public string Description
        {
            get { return Model.Description; }
            set
            {
                Model.Description = value;
                OnPropertyChanged( nameof( Description ) );
            }
        }

        public string Subdescription
        {
            get { return Model.Subdescription; }
            set
            {
                Model.Subdescription = value;
                OnPropertyChanged( nameof( Subdescription ) );
                // HasSubdescription is derived from Subdescription, so bindings need their own
                // notification whenever the text changes.
                OnPropertyChanged( nameof( HasSubdescription ) );
            }
        }

        public bool HasSubdescription
        {
            // True for any non-empty text, including text that is only whitespace.
            get { return !string.IsNullOrEmpty( Subdescription ); }
        }

        public ImageSource IconImage
        {
            // The model is not consulted, so every pack shows the same icon.
            get { return ImageLaboratory.GetDrinkPackIcon( string.Empty ); }
        }

        public ICommand OnViewDetailsClickCommand { get; }

        public ICommand OnEditClickCommand { get; }

        public ICommand OnDeleteClickCommand { get; }

        public CustomPackViewModel( UserDefDrinkPack model, CustomPacksListPage packsPage )
        {
            Model     = model;
            PacksPage = packsPage;

            OnViewDetailsClickCommand = new Command( OnViewDetailsClick );
            OnEditClickCommand        = new Command( OnEditClick );
            OnDeleteClickCommand      = new Command( OnDeleteClick );
        }

        private void OnViewDetailsClick()
        {
            ( ( RootPage ) Application.Current.MainPage ).Detail.Navigation.PushAsync( new CustomRecipeListPage( this ) );
        }

        private void OnEditClick()
        {
            // The editor popup receives this view model rather than the bare model.
            PopupNavigation.Instance.PushAsync( new CustomPackEditorPopup( this ), true );
        }

        private async void OnDeleteClick()
        {
            ConfirmationPopup popup = new ConfirmationPopup(
                "Delete Custom Drink Pack",
                "Are you sure you want to remove this drink pack and all the recipes within? This cannot be undone.",
                "DELETE", "KEEP" );

            await PopupNavigation.Instance.PushAsync( popup, true );

            // Waits until the popup completes its result task; a false result (KEEP) returns
            // before anything is removed.
            bool doDelete = await popup.ConfirmationResult.Task;

            if ( !doDelete )
            {
                return;
            }

            UserDefFlyweight<UserDefDrink>       userDefDrinkFlyweight       = FlyweightManager.GetUserDefFlyweight<UserDefDrink>();
            UserDefFlyweight<UserDefInstruction> userDefInstructionFlyweight = FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();

            // Queries by example: a drink with only DrinkPackID set stands for every recipe
            // belonging to this pack.
            List<UserDefDrink> recipes = userDefDrinkFlyweight.GetByObject( new UserDefDrink { DrinkPackID = Model.ID } );

            foreach ( UserDefDrink recipe in recipes )
            {
                // Each recipe's instructions are removed before the recipe itself, so children go
                // before their parent.
                List<UserDefInstruction> instructions = userDefInstructionFlyweight.GetByObject( new UserDefInstruction( recipe.ID ) );

                foreach ( UserDefInstruction instruction in instructions )
                {
                    userDefInstructionFlyweight.Remove( instruction );
                }

                userDefDrinkFlyweight.Remove( recipe );
                // Evicts the recipe from the context cache as well, so a cached copy is not kept
                // after its removal from the store.
                FlyweightManager.GetContextFlyweight<UserDefDrinkContext, UserDefDrink>().Decache( recipe.ID );
            }

            // The pack is removed only after all of its recipes have been removed.
            FlyweightManager.GetUserDefFlyweight<UserDefDrinkPack>().Remove( Model );
            FlyweightManager.GetContextFlyweight<UserDefDrinkPackContext, UserDefDrinkPack>().Decache( Model.ID );

            if ( PacksPage != null )
            {
                // Refreshes the list so the removed pack no longer appears.
                PacksPage.Reload();
            }

            MessageUtility.ShortMessage( "Drink pack removed" );
        }
    }
}
