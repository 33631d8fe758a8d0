/*
 * Shows the settings page bound to a SettingsPageViewModel and, when the page is left after the
 * alt or ignore settings changed, clears the cached drink, glass and ingredient contexts plus the
 * relation and recommendation caches. On Android it covers the work with a loading page and clears
 * on a background task. On iOS it clears directly on the calling thread. Other platforms clear
 * nothing.
 */
using System;
using System.Threading.Tasks;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.BarBackModel;
using BarBack.Laboratory;
using BarBack.Laboratory.Recommend;
using BarBack.Page.Load;
using BarBack.Page.Root;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            // The view model is set as BindingContext before InitializeComponent, so the XAML
            // bindings resolve against it as soon as they load.
            PageViewModel = new SettingsPageViewModel();
            BindingContext = PageViewModel;
            InitializeComponent();
        }
        
        private SettingsPageViewModel PageViewModel { get; set; }

        protected override async void OnDisappearing()
        {
            await ValidateCache();
        }

        private async Task<bool> ValidateCache()
        {
            // Nothing is cleared unless one of the two settings flags was set, and the method
            // returns true on every path.
            if (!PageViewModel.WasAltSettingsUpdated && !PageViewModel.WasIgnoreSettingsUpdated) return true;

            if (Device.RuntimePlatform == Device.Android)
            {
                var masterPage = (RootPage)Application.Current.MainPage;
                await masterPage.Detail.Navigation.PushAsync(new LoadingPage("Refreshing drinks...", true), false);
                var updateStart = DateTime.Now;
                await Task.Run(() => ClearCaches());
                
                // The loading page stays up for at least two seconds: if clearing took 0.5 s, the
                // delay is 2000 − 500 = 1500 ms.
                var minTimespan = TimeSpan.FromSeconds(2);
                if (DateTime.Now - updateStart < minTimespan)
                {
                    await Task.Delay((int)(minTimespan.TotalMilliseconds -
                                          (DateTime.Now - updateStart).TotalMilliseconds));
                }
                
                // The page is popped only when the navigation stack still holds entries.
                if(masterPage.Detail.Navigation.NavigationStack.Count > 0)
                    await masterPage.Detail.Navigation.PopAsync(false);
                
                return true;
            }
            
            if (Device.RuntimePlatform == Device.iOS)
            {
                // No loading page is shown here, and the caller waits for the clearing to finish.
                ClearCaches();
            }

            return true;
        }

        private void ClearCaches()
        {
            var drinkContext = FlyweightManager.GetContextFlyweight<BarBackDrinkContext, BarBackDrink>();
            var glassContext = FlyweightManager.GetContextFlyweight<BarBackGlassContext, BarBackGlass>();
            var ingredientContext = FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>();

            drinkContext.ClearCache();
            glassContext.ClearCache();
            ingredientContext.ClearCache();
            RelationLaboratory.ClearCache();
            RecommendLaboratory.ClearCache();
        }
    }
}
