/*
 * Lays out a results page whose view model exposes one top recipe and a list of other recipes for
 * data binding. The page itself holds only a collection view field and two size constants. The
 * view model flattens the top recipe's fields into read-only pass-through properties and wraps the
 * others in an observable collection. Tapping the top result runs a command that opens a preview
 * popup for that recipe.
 */
using BarBack.Common.ViewModel;
using BarBack.Page.Recipe.Info;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Recipe.Result
{
    public partial class RecipeResultPage : ContentPage
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.CollectionView RecipeCollectionView;

        private static int RESULT_MIN_SIZE=5;
        private static int RESULT_MAX_SIZE=10;
    }

    public class RecipeResultPageViewModel : BaseViewModel 
    {
        /// <summary>
        /// Set only by the constructor, and every TopRecipe property reads through it, so a null
        /// top result throws when a binding first reads one.
        /// </summary>
        private RecipeViewModel TopRecipe { get; set; }
        private List<RecipeViewModel> OtherRecipes { get; set; }

        public ImageSource TopRecipeDrinkImage { get { return TopRecipe.DrinkImage; } }        
        public string TopRecipeName { get { return TopRecipe.Name; } }        
        public string TopRecipeAltName { get { return TopRecipe.AltName; } }        
        public bool TopRecipeHasAltName { get { return TopRecipe.HasAltName; } }
        public string TopRecipeDrinkPackName { get { return TopRecipe.DrinkPackName; } }
        public ImageSource TopRecipeDrinkPackIcon { get { return TopRecipe.DrinkPackIcon; } }
        public bool TopRecipeInStock { get { return TopRecipe.InStock; } }
        public ImageSource TopRecipeBookmarkImage { get { return TopRecipe.BookmarkImageList; } }
        public ImageSource TopRecipeInStockImage { get { return TopRecipe.InStockImage; } }
        /// <summary>
        /// Builds a new collection on each read, so edits made to it are not kept; a null
        /// other-results list throws here.
        /// </summary>
        public ObservableCollection<RecipeViewModel> Recipes { get { return new ObservableCollection<RecipeViewModel>(OtherRecipes); } }

        public ICommand OnTopResultClickCommand
        {
            get
            {
                // Each read returns a new Command, and its action reads TopRecipe only when run.
                return new Command(() =>
                {
                    OpenRecipeDetailsPopup(TopRecipe);
                });
            }
        }

        public RecipeResultPageViewModel(RecipeViewModel topResult, List<RecipeViewModel> otherResults)
        {
            TopRecipe = topResult;
            OtherRecipes = otherResults;
        }

        public void OpenRecipeDetailsPopup(RecipeViewModel vm)
        {
            // The push is not awaited, so this returns before the popup appears.
            PopupNavigation.Instance.PushAsync(new RecipePreviewPopup(vm));
        }
    }
}
