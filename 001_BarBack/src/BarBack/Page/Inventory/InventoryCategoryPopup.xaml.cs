/*
 * Shows a popup of a category's inventory items under a title, binding the XAML to a view model
 * that holds its own observable copy of the passed list.
 */
using Rg.Plugins.Popup.Pages;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryCategoryPopup : PopupPage
    {
        public InventoryCategoryPopup(string title, List<InventoryItemViewModel> items)
        {
            // The new collection copies the list's elements, so later changes to the caller's list
            // do not reach the popup, and a null list throws here.
            this.BindingContext = new InventoryCategoryPopupViewModel()
            {
                Title = title,
                Items = new System.Collections.ObjectModel.ObservableCollection<InventoryItemViewModel>(items)
            };

            InitializeComponent();
        }

    }
}
