/*
 * Builds a page of drink recommendations from a request. Drinks are limited to owned ones plus any
 * filter in the request, and a result count is chosen. The recommendation laboratory is then asked
 * for that many, with a random pick from the filtered drinks when it returns none. The first
 * result becomes the menu item and the rest fill the other list, both held by the page view model
 * that serves as binding context. Selecting an item in that list opens its details popup and
 * clears the selection.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Laboratory.Recommend;
using BarBack.Common.Adapter;
using BarBack.Utility;

namespace BarBack.Page.Recipe.Result
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeResultPage : ContentPage
    {
        private RecipeResultPageViewModel PageViewModel { get; set; }

        public RecipeResultPage(RecommendRequest request)
        {
            DrinkFilter filter = new DrinkFilter();
            filter.AddInclusiveOwned();

            if (request.Filter != null)
            {
                filter.AddFilter(request.Filter);
            }

            DrinkCollection filteredDrinks = filter.Filter(DrinkCollection.All());

            int resultSize;

            // With fewer matches than RESULT_MIN_SIZE, every match is used. Otherwise the count is
            // drawn at random from RESULT_MIN_SIZE up to the smaller of RESULT_MAX_SIZE and the
            // match count, so it never exceeds the available drinks.
            if (filteredDrinks.Count < RESULT_MIN_SIZE)
            {
                resultSize = filteredDrinks.Count;
            }
            else
            {
                resultSize = MathUtility.GetRandomInt(RESULT_MIN_SIZE, Math.Min(RESULT_MAX_SIZE, filteredDrinks.Count));
            }

            RecommendParams parameter = new RecommendParams(filteredDrinks, request.Flavor);
            parameter.SetResultsSize(resultSize);
            parameter.NormalizeFlavors = true;

            DrinkCollection recommendations = RecommendLaboratory.GetRecommendations(parameter);

            if (recommendations.Count == 0)
            {
                // Falls back to a random pick of the same size from the filtered drinks.
                recommendations = filteredDrinks.GetRandom(resultSize);
            }

            List<RecipeViewModel> viewModels = RecipeViewModelAdapter.ToViewModel(recommendations);

            // first Item goes to menu
            RecipeViewModel menuViewModel = null;
            // With no results, menuViewModel stays null and the other list is empty.
            if (viewModels.Count > 0)
            {
                menuViewModel = viewModels[0];
                viewModels.RemoveAt(0);
            }

            this.PageViewModel = new RecipeResultPageViewModel(menuViewModel, viewModels);
            // This is set before InitializeComponent, so the XAML bindings find the view model as
            // they are created.
            this.BindingContext = this.PageViewModel;

            InitializeComponent();
        }

        private void OnSelectOther(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection below fires this handler again with an empty selection, which
            // returns here.
            if (e.CurrentSelection.Count == 0 || !(e.CurrentSelection[0] is RecipeViewModel))
            {
                return;
            }

            RecipeViewModel selectedItem = e.CurrentSelection[0] as RecipeViewModel;

            this.PageViewModel.OpenRecipeDetailsPopup(selectedItem);

            // reset selection
            ((CollectionView)sender).SelectedItem = null;
        }
    }
}
