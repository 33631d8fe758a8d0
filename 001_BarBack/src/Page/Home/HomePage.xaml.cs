/*
 * Xamarin.Forms home page that creates its own view model, sets it as the binding context before
 * loading the XAML, and passes refresh requests on to it.
 */
using BarBack.Common.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage, IRefreshable
    {
        private HomePageViewModel PageViewModel { get; }
        public HomePage()
        {
            PageViewModel = new HomePageViewModel();
            BindingContext = PageViewModel;
            InitializeComponent();
        }

        public void Refresh()
        {
            // Delegates entirely to the view model, so the page keeps no refresh state of its own.
            PageViewModel.Refresh();
        }
    }
}
