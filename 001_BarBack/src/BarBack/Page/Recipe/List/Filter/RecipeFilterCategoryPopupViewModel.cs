/*
 * Holds what a filter-category popup binds to: a title, the unfiltered item list, a separate
 * observable collection, and search-bar flags that are true only when the search bar is enabled
 * and the runtime platform matches.
 */
using BarBack.Common.ViewModel;
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Command = Xamarin.Forms.Command;

namespace BarBack.Page.Recipe.List.Filter
{
    public class RecipeFilterCategoryPopupViewModel
    {
        public string Title { get; set; }
        public bool DisplaySearchBar { get; set; }
        public bool DisplaySearchBarAndroid => DisplaySearchBar && Device.RuntimePlatform == Device.Android;
        public bool DisplaySearchBariOS => DisplaySearchBar && Device.RuntimePlatform == Device.iOS;
        public List<BaseViewModel> OriginalItems { get; set; }

        public ObservableCollection<BaseViewModel> ObservableCollection { get; set; }

        public ICommand OnCloseCommand { get; }
        public RecipeFilterCategoryPopupViewModel()
        {

            OnCloseCommand = new Command(Close);
        }

        private void Close()
        {
            // Popups are popped only when at least one is open, and the returned task isn't
            // awaited, so Close returns before the animated pop ends.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
					PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
