using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Store
{
    /// <summary>
    /// The details of a drink pack: banner, descriptions and recipes, with the buttons to get it
    /// and to go to its recipes (the owned ones among them).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePackDetailsPopup : PopupPage
    {
        private PackViewModel PackViewModel { get; }

        public StorePackDetailsPopup(PackViewModel packViewModel)
        {
            PackViewModel = packViewModel;
            BindingContext = packViewModel;
            InitializeComponent();
        }

        private async void OnGoToRecipes(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAllAsync();
            }

            PackViewModel.OnGoToRecipesCommand.Execute(null);
        }

        private async void OnClose(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
