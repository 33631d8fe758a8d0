/*
 * Presents one named group of recipes as a tile. The recipe list is taken straight from a
 * RecipeSet, and up to three preview images are picked at random from that set's filtered drinks.
 * A click opens a recipe list page for the set's filter. Refresh runs once in the constructor and
 * can be called again to reshuffle the images.
 */
using BarBack.Common.ViewModel;
using BarBack.Page.Recipe.List;
using BarBack.Page.Root;
using BarBack.Core.Drink;
using System.Windows.Input;
using Xamarin.Forms;

namespace BarBack.Page.Recipe
{
    public class RecipeCollectionViewModel : BaseViewModel
    {
        private RecipeSet RecipeSet { get; set; }

        /// <summary>
        /// Returns the RecipeSet's own collection, so additions and removals made when the set
        /// re-filters show up here without a separate copy.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<RecipeViewModel> Recipes { get { return RecipeSet.ObservableCollection; } }

        public string Title { get; private set; }

        private ImageSource m_DrinkImage0;
        public ImageSource DrinkImage0
        {
            get => m_DrinkImage0;
            set => SetProperty(ref m_DrinkImage0, value);
        }
        private ImageSource m_DrinkImage1;
        public ImageSource DrinkImage1
        {
            get => m_DrinkImage1;
            set => SetProperty(ref m_DrinkImage1, value);
        }
        private ImageSource m_DrinkImage2;
        public ImageSource DrinkImage2
        {
            get => m_DrinkImage2;
            set => SetProperty(ref m_DrinkImage2, value);
        }

        public bool IsFirstInList { get; set; }

        public ICommand OnClickCommand { get; }

        public RecipeCollectionViewModel(string title, RecipeSet recipes)
        {
            RecipeSet = recipes;

            this.Title = title;
            OnClickCommand = new Command(OnClick);

            Refresh();
        }

        public override void Refresh()
        {
            // Works on a new DrinkCollection built from the filtered drinks, so shuffling and
            // popping leave the set itself unchanged. With only two drinks, DrinkImage0 and
            // DrinkImage1 are assigned and DrinkImage2 keeps its earlier value.
            var drinkCollection = new DrinkCollection(RecipeSet.FilteredCollection);
            drinkCollection.Shuffle();
            if (drinkCollection.Count > 0)
            {
                DrinkImage0 = new RecipeViewModel(drinkCollection.Pop()).DrinkImage;
            }
            if (drinkCollection.Count > 0)
            {
                DrinkImage1 = new RecipeViewModel(drinkCollection.Pop()).DrinkImage;
            }
            if (drinkCollection.Count > 0)
            {
                DrinkImage2 = new RecipeViewModel(drinkCollection.Pop()).DrinkImage;
            }
        }

        private void OnClick()
        {
            // The cast assumes the main page is a RootPage; the new page is pushed onto its Detail
            // navigation stack from the main thread.
            Device.InvokeOnMainThreadAsync(() =>
            {
                ((RootPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new RecipeListPage(RecipeSet.DrinkFilter));
            });
        }
    }
}
