using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Android.App;

using BarBack.Core.Flyweight;
using BarBack.Droid;
using BarBack.Laboratory.Description;
using BarBack.Laboratory.Recommend;
using BarBack.Page.Load;

using Rg.Plugins.Popup.Services;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BarBack.Tests
{
    /// <summary>
    /// Plays the phone for the job tests: installs the app in a fresh data folder, starts it through MainActivity
    /// as the launcher does, reads the screen and taps what it shows. Restart ends the app's "process" (its
    /// connections and caches) and starts it again on the same data.
    /// </summary>
    public sealed class Phone
    {
        private static readonly TimeSpan START_TIMEOUT = TimeSpan.FromSeconds(60);

        public string DataFolder { get; }

        public MainActivity Activity { get; private set; }

        private Phone(string dataFolder)
        {
            DataFolder = dataFolder;
        }

        /// <summary>
        /// A fresh install, started; the app shows Home
        /// </summary>
        public static Phone Install()
        {
            // A new Guid folder under the temp path for each install, so no two installs share a
            // database or preferences.
            var phone = new Phone(Path.Combine(Path.GetTempPath(), "BarBack.Tests", Guid.NewGuid().ToString("N")));
            phone.Start();
            return phone;
        }

        public void Start()
        {
            // A Start on a running app first tears its process down, so the data folder is opened
            // anew each time.
            EndProcess();
            DeviceStorage.DataFolder = DataFolder;
            // Preferences live under the files folder of this install, so they move with its data
            // folder.
            Preferences.DataFolder = Path.Combine(DeviceStorage.FilesFolder, "BarBack");

            Activity = new MainActivity();
            Activity.PerformCreate(null);
            // Started means the flyout root has a detail page that is no longer the loading page.
            bool started = MainLoop.RunUntil(() => Application.Current?.MainPage is FlyoutPage root
                && root.Detail != null && !(PageText.ShownPage(root) is LoadingPage), START_TIMEOUT);
            if (!started)
            {
                // The screen text goes into the message to show where the app got stuck.
                throw new TimeoutException("The app did not leave its loading page:\n" + ScreenText);
            }
            Settle();
        }

        /// <summary>
        /// The app is killed and started again, as after a reboot
        /// </summary>
        public void Restart()
        {
            // Queued work finishes before the process ends, so writes it started are not cut off.
            Settle();
            Start();
        }

        /// <summary>
        /// Lets the main thread run what the last action queued (timers, awaits, page pushes)
        /// </summary>
        public void Settle(int quietMs = 300)
        {
            MainLoop.RunUntilIdle(TimeSpan.FromMilliseconds(quietMs), TimeSpan.FromSeconds(20));
        }

        public bool WaitFor(Func<bool> condition, int timeoutMs = 15000)
        {
            return MainLoop.RunUntil(condition, TimeSpan.FromMilliseconds(timeoutMs));
        }

        public IReadOnlyList<string> Screen => PageText.Render();

        public string ScreenText => string.Join("\n", PageText.Render());

        public bool Shows(string text) => Screen.Any(x => x.Contains(text));

        public Xamarin.Forms.Page ShownPage => PageText.TopPage();

        /// <summary>
        /// Taps what the screen shows with that text, and lets the app answer
        /// </summary>
        public void Tap(string text)
        {
            PageText.Tap(text);
            Settle();
        }

        /// <summary>
        /// Opens the flyout menu and picks an item
        /// </summary>
        public void OpenMenu(string item)
        {
            var root = (FlyoutPage)Application.Current.MainPage;
            root.IsPresented = true;
            // A short settle so the flyout is open and its items are on screen before the tap.
            Settle(50);
            Tap(item);
        }

        public void Back()
        {
            Activity.OnBackPressed();
            Settle();
        }

        /// <summary>
        /// The app's process ends: its database connections close and its memory (caches, popups, the main loop) goes
        /// </summary>
        private static void EndProcess()
        {
            MainLoop.Clear();
            // The database manager is reached by reflection through the assembly that holds
            // FlyweightManager.
            Type manager = typeof(FlyweightManager).Assembly.GetType("BarBack.Storage.Database.DatabaseManager");
            var adapters = (IDictionary)manager.GetProperty("DatabaseAdapters", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (adapters)
            {
                // Every adapter is closed before the dictionary is emptied, so the next start
                // opens new connections to the same files.
                foreach (object adapter in adapters.Values)
                {
                    adapter.GetType().GetMethod("Close").Invoke(adapter, null);
                }
                adapters.Clear();
            }
            FlyweightManager.ClearCache();
            BarBack.Laboratory.RelationLaboratory.ClearCache();
            RecommendLaboratory.ClearCache();
            DescriptionLaboratory.ClearDrinksCache();
            Type preferences = typeof(BarBack.Storage.PreferenceManager);
            // With the first-run flags cleared, a restart runs as a later run of the same version,
            // not as a first run.
            preferences.GetProperty("IsFirstRunEver", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            preferences.GetProperty("IsFirstRunOfVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            while (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // Popups are taken from the top of the stack, without animation.
                PopupNavigation.Instance.RemovePageAsync(PopupNavigation.Instance.PopupStack.Last(), false);
            }
            // Cleared again to drop work that the teardown itself queued.
            MainLoop.Clear();
        }
    }
}
