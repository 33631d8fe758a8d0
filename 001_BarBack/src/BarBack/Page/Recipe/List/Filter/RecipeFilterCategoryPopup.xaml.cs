/*
 * Shows a popup page built from compiled XAML and binds it to a view model that receives the
 * title, the items and the page's category collection view.
 */
using System.Collections.Generic;
using BarBack.Common.ViewModel;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BarBack.Page.Recipe.List.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeFilterCategoryPopup : PopupPage
    {
        public RecipeFilterCategoryPopup(string title, List<BaseViewModel> items)
        {
            // This must run first, because it assigns RecipeFilterCategoryItems, which is passed
            // on the next line.
            InitializeComponent();

            BindingContext = new RecipeFilterCategoryPopupViewModel(title, items, RecipeFilterCategoryItems);
        }
    }
}
