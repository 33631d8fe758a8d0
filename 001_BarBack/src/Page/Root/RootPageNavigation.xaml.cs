/*
 * Builds the root menu page from compiled XAML, gives it a fresh view model, and exposes its menu
 * list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Root
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPageNavigation : ContentPage
    {
        public ListView ListView;

        public RootPageNavigation()
        {
            InitializeComponent();

            BindingContext = new RootPageNavigationViewModel();
            // Must follow InitializeComponent, which assigns MenuItemsListView; before it, the
            // field is null.
            ListView = MenuItemsListView;
        }
    }
}
