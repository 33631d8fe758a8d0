/*
 * Builds the navigation menu as a fixed list of eight entries and wraps it in an
 * ObservableCollection. Each entry gives a title, the page type to open, an icon name and a
 * true/false flag.
 */
using BarBack.Page.Conversation;
using BarBack.Page.Home;
using BarBack.Page.Inventory;
using BarBack.Page.Recipe;
using BarBack.Page.Recipe.List;
using BarBack.Page.Setting;
using BarBack.Page.Store;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BarBack.Page.Other;

namespace BarBack.Page.Root
{
    public class RootPageNavigationViewModel
    {
        public ObservableCollection<RootMenuItemViewModel> MenuItems { get; set; }

        public RootPageNavigationViewModel()
        {
            // Entries are kept in the order listed here. The final true/false argument is true
            // only on the Settings and Support BarBack entries.
            var menuItems = new List<RootMenuItemViewModel>
                {
                    new RootMenuItemViewModel ("Home", typeof (HomePage),"ic_home", false),
                    new RootMenuItemViewModel ("Recipe Book", typeof (RecipeTableOfContentsPage),"ic_recipe_book", false),
                    new RootMenuItemViewModel ("Inventory", typeof (InventoryPage),"ic_inventory", false),
                    new RootMenuItemViewModel ("Ask The BarBack", typeof (ConversationPage), "ic_chat", false),
                    new RootMenuItemViewModel ("Drink Pack Market", typeof (StorePage),"ic_drink_pack_closed_hollow", false),
                    new RootMenuItemViewModel ("Settings", typeof (SettingsPage),"ic_settings", true),
                    new RootMenuItemViewModel ("Support BarBack", typeof (SupportPopup), "ic_star", true),
                    new RootMenuItemViewModel ("Disclaimer", typeof (DisclaimerPopup),"ic_info", false),
                };
            // The list is copied into the collection once, so any later menu change has to go
            // through MenuItems itself.
            MenuItems = new ObservableCollection<RootMenuItemViewModel>(menuItems);
        }
    }
}
