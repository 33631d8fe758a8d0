/*
 * Builds the recipe list state by wrapping the given drink collection and filter in a RecipeSet,
 * whose observable collection the list binds to.
 */
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BarBack.Page.Recipe.List
{
    public class RecipeListPageViewModel
    {
        public RecipeSet RecipeCollection { get; private set; }
        public ObservableCollection<RecipeViewModel> Recipes => RecipeCollection.ObservableCollection;
        public RecipeListPageViewModel(DrinkCollection initialCollection, DrinkFilter initialFilter)
        {
            DrinkCollection src = initialCollection;
            RecipeCollection = new RecipeSet(src, initialFilter);

            // Filtering runs at construction only for a non-null filter that reports having any
            // criteria.
            if (initialFilter != null && initialFilter.HasFilterAny)
            {
                RecipeCollection.ExecuteFilter();
            }
        }
    }
}
