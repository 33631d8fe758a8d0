/*
 * Starts the app: platform services from PlatformData are handed to static managers, saved
 * preferences are synchronized with the running version, and a loading page is shown inside the
 * root page. OnStart waits for drink data, runs Load to apply first-run setup and prepare pages
 * and drink images, then switches to the home page.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.Licensing;

using BarBack.Common.Enum;
using BarBack.Core.Context;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Drink;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Flyweight;
using BarBack.Core.Model;
using BarBack.Core.Model.BarBackModel;
using BarBack.Laboratory;
using BarBack.Laboratory.Image;
using BarBack.Page.Load;
using BarBack.Page.Root;
using BarBack.Page.Home;
using BarBack.Platform;
using BarBack.Storage.Database;
using BarBack.Utility;
using BarBack.Storage;

namespace BarBack
{
    public partial class App : Application
    {
        private RootPage RootPage { get; }
        private LoadingPage LoadPage { get; }
        
        public App(PlatformData platFormData)
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            
            DatabaseManager.DatabaseHelper = platFormData.DatabaseHelper;
            // CurrentVersion has to be set before Synchronize below, which compares it to the
            // stored last version.
            PreferenceManager.CurrentVersion = (int)platFormData.AppVersion;
            GeographyLaboratory.CountryCode = platFormData.CountryCode;
            DisplayLaboratory.SetHelper(platFormData.DisplayHelper);
            ImageLaboratory.SetHelper(platFormData.ImageHelper);
            
            InitializeComponent();
            Dimension.MergedDictionaries.Add(DisplayLaboratory.GetDimensionResource());

            // Synchronize runs before ApplyTheme because, on a new version with no saved theme, it
            // stores Dark as the theme to apply.
            PreferenceManager.Synchronize();
            DisplayLaboratory.ApplyTheme();
            
            RootPage = new RootPage();
            LoadPage = new LoadingPage(animate: true);
            RootPage.Detail = new NavigationPage(LoadPage);
            MainPage = RootPage;
        }
        
        protected override async void OnStart()
        {
            // Polls every 500 ms for a non-empty drink collection and gives up after 10000 ms, so
            // there are at most about 20 retries; the same token, possibly already cancelled, is
            // then passed on to Load.
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(10000);

            var drinkCollection = DrinkCollection.All();

            while (drinkCollection.Count == 0 && !tokenSource.Token.IsCancellationRequested)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(500));
                drinkCollection = DrinkCollection.All();
            }

            await Load(tokenSource.Token);
            RootPage.RedirectToPage(typeof(HomePage), false);
        }
        
        protected override void OnSleep() { }
        
        protected override void OnResume()
        {
            DisplayLaboratory.ApplyTheme();
        }

        private async Task<bool> Load(CancellationToken token)
        {
            // On the very first run the reminder timestamps start at now; on a later run of a new
            // version, cached drink images are deleted instead.
            if (PreferenceManager.IsFirstRunEver)
            {
                PersistentUtility.SetLastInventoryUpdate(DateTime.Now);
                PersistentUtility.SetLastAskTheBarBack(DateTime.Now);
                PersistentUtility.SetLastDrinkPackAcquired(DateTime.Now);
            }
            else if (PreferenceManager.IsFirstRunOfVersion)
            {
                ImageLaboratory.DeleteAllDrinkImages(false);
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                LoadPage.Message = "Checking the menu...";
                // Blocks for at most 1.5 seconds while purchases are restored, then moves on
                // whether or not the restore finished.
                Task.WaitAny(BillingUtility.RestorePurchases(), Task.Delay(1500));
            }

            LoadPage.Message = "Cleaning the bottles...";
            await RootPage.LoadPages(token);
            
            LoadPage.Message = "Setting up the bar...";
            ContextFlyweight<BarBackDrinkContext, BarBackDrink> drinkContextFlyweight =
                FlyweightManager.GetContextFlyweight<BarBackDrinkContext, BarBackDrink>();
            List<BarBackDrinkContext> drinkContexts = drinkContextFlyweight.GetAll();
            // Image preparation for every drink context runs in the background and is not awaited,
            // so Load returns true before it finishes.
            Task.Run(() =>
            {
                foreach (BarBackDrinkContext drinkContext in drinkContexts)
                {
                    ImageLaboratory.GetDrink(drinkContext, false);
                }
            });

            return true;
        }
    }
}
