/*
 * Tabbed store page whose compiled XAML layout binds to a new view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Store
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePage : Xamarin.Forms.TabbedPage
    {
        public StorePage()
        {
            // Set before InitializeComponent, so XAML bindings have a context as they are created.
            BindingContext = new StorePageViewModel();
            InitializeComponent();
        }
    }
}
