/*
 * Shows the inventory screen. Search text goes to the view model after a short pause, and when the
 * user leaves the page after changing the inventory, drink-related caches are cleared if the
 * change matters. Each keystroke cancels the pending search and schedules a new one. Leaving the
 * page resets both search boxes and the list, records the update time, and clears caches only when
 * new glasses or ingredients meet an alternative-matching preference. On Android, clearing runs
 * behind a loading page shown for a minimum time; on iOS it runs directly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.BarBackModel;
using BarBack.Laboratory;
using BarBack.Laboratory.Image;
using BarBack.Page.Load;
using BarBack.Storage;
using BarBack.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryPage : ContentPage
    {

        /// <summary>
        /// Holds the source for the pending delayed search; each text change replaces it and
        /// cancels the previous one.
        /// </summary>
        private CancellationTokenSource SearchToken;
        

        private InventoryPageViewModel PageViewModel { get; set; }
        /// <summary>
        /// Debounce window: a search runs only if no further text change arrives within this many
        /// milliseconds.
        /// </summary>
        private int SEARCH_DELAY_MS = 500;

        public InventoryPage()
        {
            PageViewModel = new InventoryPageViewModel();
            SearchToken = new CancellationTokenSource();
            BindingContext = PageViewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Both platform search boxes are emptied and the list is reset first, so the page reopens
        /// unfiltered whether or not anything changed.
        /// </summary>
        protected override async void OnDisappearing()
        {
            AndroidSearch.Text = string.Empty;
            iOSSearch.Text = string.Empty;
            PerformSearch(string.Empty);

            if (!PageViewModel.WasInventoryChanged)
            {
                return;
            }

            await OnInventoryUpdate();
        }

        private void OnSearch(object sender, TextChangedEventArgs e)
        {
            // Exchange installs a fresh source and returns the old one, which is cancelled so its
            // pending delay never reaches the continuation.
            Interlocked.Exchange(ref SearchToken, new CancellationTokenSource()).Cancel();
            // OnlyOnRanToCompletion skips cancelled delays; typing "gin" quickly cancels the
            // delays for "g" and "gi", so only "gin" is searched 500 ms after the last keystroke.
            Task.Delay(TimeSpan.FromMilliseconds(SEARCH_DELAY_MS), SearchToken.Token).ContinueWith(_ =>
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PerformSearch(e.NewTextValue);
                    });
                }
                else
                {
                    PerformSearch(e.NewTextValue);
                }
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void PerformSearch(string text)
        {
            PageViewModel.PerformSearch(text);
            // Returns the list to its top so new results are seen from their first item.
            InventoryList.ScrollToAsync(0, 0, false);
        }

        private async Task<bool> OnInventoryUpdate()
        {
            PersistentUtility.SetLastInventoryUpdate(DateTime.Now);

            var NewGlasses = new List<BarBackGlassContext>();
            var NewIngredients = new List<BarBackIngredientContext>();

            // Splits the updated items by type so each kind can be checked against its own
            // preference.
            foreach (var i in PageViewModel.UpdatedInventoryItems)
            {
                if (i is BarBackGlassContext gc) NewGlasses.Add(gc);
                else if (i is BarBackIngredientContext ic) NewIngredients.Add(ic);
            }

            bool ShouldClearCaches = false;

            // Clearing is needed only when a changed kind is one the preferences use for
            // alternatives; new glasses with UseAlternativeGlasses off clear nothing.
            if ((NewGlasses.Count > 0 && PreferenceManager.UseAlternativeGlasses) || 
                (NewIngredients.Count > 0 && PreferenceManager.UseAlternativeIngredients)) ShouldClearCaches = true;

            if (ShouldClearCaches)
            {
                // On Android, clearing caches is a slow operation and freezes the UI.
                // To combat this, we display a loading screen during the operation.
                if (Device.RuntimePlatform == Device.Android)
                {
                    var masterPage = (Page.Root.RootPage)Application.Current.MainPage;

                    await masterPage.Detail.Navigation.PushAsync(new LoadingPage("Refreshing drinks...", true));
                    
                    var updateStart = DateTime.Now;

                    await Task.Run(() => ClearCaches());

                    // Artifical delay other wise the UI finishes loading too fast
                    TimeSpan MinUpdateDuration = TimeSpan.FromSeconds(4);
                    // Keeps the loading page up for at least four seconds; if clearing took 1.5 s,
                    // a further 2500 ms delay follows.
                    if (DateTime.Now - updateStart < MinUpdateDuration)
                    {
                        await Task.Delay((int)(MinUpdateDuration.TotalMilliseconds - (DateTime.Now - updateStart).TotalMilliseconds));
                    }

                    // Pops the loading page only when the navigation stack is not empty.
                    if(masterPage.Detail.Navigation.NavigationStack.Count > 0)
                    {
                        await masterPage.Detail.Navigation.PopAsync();
                    }
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    ClearCaches();
                }
            }

            return true;
        }

        private void ClearCaches()
        {
            FlyweightManager.ClearCache();
            RelationLaboratory.ClearCache();
            Laboratory.Recommend.RecommendLaboratory.ClearCache();
            Laboratory.Description.DescriptionLaboratory.ClearDrinksCache();
            ImageLaboratory.DeleteAllDrinkImages(false);

            // Reloads every drink image on a background task after the deletion above, without the
            // caller waiting for it.
            Task.Run(() =>
            {
                foreach (var d in FlyweightManager.GetContextFlyweight<BarBackDrinkContext, BarBackDrink>().GetAll())
                {
                    ImageLaboratory.GetDrink(d, false);
                }
            });
            Task.Delay(250);
        }
    }
}
