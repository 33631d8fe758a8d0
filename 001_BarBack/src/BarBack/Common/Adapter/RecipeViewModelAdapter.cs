/*
 * Turns single drinks, drink collections and personal collections into recipe view models, mapping
 * each item in order.
 */
using System.Collections.Generic;
using System.Linq;

using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Laboratory.Personal;
using BarBack.Page.Recipe;

namespace BarBack.Common.Adapter
{
    /// <summary>
    /// Makes the view models of drinks and drink collections
    /// </summary>
    public static class RecipeViewModelAdapter
    {
        public static RecipeViewModel ToViewModel(IDrink drink)
        {
            return new RecipeViewModel(drink);
        }

        public static List<RecipeViewModel> ToViewModel(this DrinkCollection drinkCollection)
        {
            // Each drink goes through the single-drink overload, so both overloads build
            // RecipeViewModel the same way.
            return drinkCollection.Select(x => ToViewModel(x)).ToList();
        }

        public static List<RecipeCollectionViewModel> ToViewModel(List<PersonalDrinkCollection> personalCollections)
        {
            // A collection without a Text gets a null title instead of throwing.
            return personalCollections.Select(x => new RecipeCollectionViewModel(x.Text?.Text, x.Recipes)).ToList();
        }
    }
}
