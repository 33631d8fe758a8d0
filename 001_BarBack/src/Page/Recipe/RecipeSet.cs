/*
 * Keeps an observable list of recipe view models in step with a filtered set of drinks, preserving
 * the drinks' original key order. ExecuteFilter and ExecuteFilterAsync apply the stored
 * DrinkFilter to the full collection and save the result as FilteredCollection.
 * ExecuteTemporaryFilter and OnNameSearch narrow that saved result further without storing it, so
 * the next ExecuteFilter brings it back. Each path ends in SyncObservableWithCollection, which
 * edits the observable list in place rather than replacing it.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using BarBack.Common.Adapter;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;

namespace BarBack.Page.Recipe
{
    public class RecipeSet
    {
        public List<string> DrinkCollectionOrder { get; private set; }
        public ObservableCollection<RecipeViewModel> ObservableCollection { get; private set; }

        public DrinkCollection DrinkCollection { get; private set; }
        public DrinkCollection FilteredCollection { get; private set; }
        public DrinkFilter DrinkFilter { get; set; }

        public RecipeSet(DrinkCollection drinkCollection, DrinkFilter drinkFilter)
        {
            DrinkFilter = drinkFilter;
            DrinkCollection = drinkCollection;
            // Key order captured at construction; it is the reference order used to place items
            // that are added back.
            DrinkCollectionOrder = drinkCollection.Keys;
            // Starts out showing every drink; nothing is filtered until one of the Execute methods
            // runs.
            ObservableCollection = new ObservableCollection<RecipeViewModel>(drinkCollection.ToViewModel());
        }

        public void OnNameSearch(string searchText)
        {
            DrinkFilter drinkFilter = new DrinkFilter();

            if (!string.IsNullOrEmpty(searchText))
            {
                drinkFilter.AddInclusiveName(searchText);
            }

            ExecuteTemporaryFilter(drinkFilter);
        }

        public void ExecuteTemporaryFilter(DrinkFilter filter)
        {
            // FilteredCollection is null until ExecuteFilter or ExecuteFilterAsync has run, so
            // before that the temporary filter works on the whole collection.
            var filteredCollection = filter.Filter(FilteredCollection ?? DrinkCollection);
            SyncObservableWithCollection(filteredCollection);
        }

        public void ExecuteFilter()
        {
            FilteredCollection = DrinkFilter.Filter(DrinkCollection);
            SyncObservableWithCollection(FilteredCollection);
        }

        public async void ExecuteFilterAsync()
        {
            FilteredCollection = await DrinkFilter.FilterAsync(DrinkCollection, null);

            if (Device.RuntimePlatform == Device.iOS)
            {
                // For some reason iOS will crach if removing items from list in list in not called on the main thread.
                Device.BeginInvokeOnMainThread(() => SyncObservableWithCollection(FilteredCollection));
            }
            else
            {
                SyncObservableWithCollection(FilteredCollection);
            }
        }

        private void SyncObservableWithCollection(DrinkCollection drinkCollection)
        {
            // Walks backwards so that removing at index i does not shift the items still to be
            // checked.
            for (int i = ObservableCollection.Count - 1; i >= 0; i--)
            {
                var drinkViewModel = ObservableCollection[i];

                if (!drinkCollection.Contains(drinkViewModel.Key))
                {
                    ObservableCollection.RemoveAt(i);
                }
            }

            var keysInCollection = new List<string>();
            ObservableCollection.ForEach(x => keysInCollection.Add(x.Key));

            // Each missing key is inserted in front of the first shown item whose place in
            // DrinkCollectionOrder is later. Example: with order A,B,C,D, A and D shown and B
            // newly included, at i=1 and j=1 the item before is A (index 0) and the item at j is D
            // (index 3), so B goes in at 1, giving A,B,D.
            for (int i = 0; i < DrinkCollectionOrder.Count; i++)
            {
                var key = DrinkCollectionOrder[i];
                if (!keysInCollection.Contains(key) && drinkCollection.Contains(key))
                {
                    var insertDrink = new RecipeViewModel(drinkCollection.Get(key));
                    bool inserted = false;

                    for (int j = 0; j < ObservableCollection.Count; j++)
                    {
                        var jIndexOfOrder = DrinkCollectionOrder.IndexOf(ObservableCollection[j].Key);
                        if (jIndexOfOrder > i && j == 0)
                        {
                            ObservableCollection.Insert(0, insertDrink);
                            inserted = true;
                        }
                        else if (j != 0 && DrinkCollectionOrder.IndexOf(ObservableCollection[j - 1].Key) < i && jIndexOfOrder > i)
                        {
                            ObservableCollection.Insert(j, insertDrink);
                            inserted = true;
                        }

                        if (inserted)
                        {
                            break;
                        }
                    }

                    // Reached when no shown item comes later in the order, or the list is empty,
                    // so the drink goes to the end.
                    if (!inserted)
                    {
                        ObservableCollection.Add(insertDrink);
                    }
                }
            }
        }
    }
}
