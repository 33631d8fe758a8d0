/*
 * Backs a popup that lists one inventory category's items under a title. Its close command
 * dismisses every popup on the navigation stack, not only this one.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace BarBack.Page.Inventory
{
    public class InventoryCategoryPopupViewModel
    {
        public String Title { get; set; }
        public ObservableCollection<InventoryItemViewModel> Items { get; set; }
        public ICommand OnCloseCommand { get; }

        public InventoryCategoryPopupViewModel()
        {
            OnCloseCommand = new Command(Close);
        }

        private void Close()
        {
            // With an empty stack there is nothing to pop. The returned task is not awaited.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync();
            }
        }
    }
}
