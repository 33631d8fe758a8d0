/*
 * View model for the category popup that copies the given items into a new observable collection
 * and sets the title, handing the collection view to its base class.
 */
using System.Collections.Generic;
using BarBack.Common.ViewModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BarBack.Page.Recipe.List.Filter
{
    public class RecipeFilterCategoryPopupViewModel : PopupViewModel
    {
        public RecipeFilterCategoryPopupViewModel(string title, List<BaseViewModel> items, CollectionView collectionView) : base(collectionView)
        {
            ObservableCollection = new System.Collections.ObjectModel.ObservableCollection<BaseViewModel>(items);

            Title = title;
        }
    }
}
