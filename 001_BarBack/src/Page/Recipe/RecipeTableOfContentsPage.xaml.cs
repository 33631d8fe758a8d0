/*
 * Creates its view model, binds to it before the XAML is built, and has the view model refresh
 * each time the page appears or Refresh is called.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Recipe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeTableOfContentsPage : ContentPage
    {
        private RecipeTableOfContentsPageViewModel PageViewModel { get; set; }

        public RecipeTableOfContentsPage()
        {
            PageViewModel = new RecipeTableOfContentsPageViewModel();
            // Set before InitializeComponent, so the XAML bindings resolve against this view model
            // as they are built.
            BindingContext = PageViewModel;
            InitializeComponent();
        }

        public void Refresh()
        {
            PageViewModel.Refresh();
        }

        protected override void OnAppearing()
        {
            Refresh();
        }
    }
}
