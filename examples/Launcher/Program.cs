// The host's part: plays the Android device that starts BarBack, then prints what the screen shows.
using System;
using System.IO;

using Android.App;

using BarBack.Droid;
using BarBack.Page.Load;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // the app's private data folder (kept between runs, as on a phone); the first argument may name another
            DeviceStorage.DataFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "BarBack.Launcher", "data");
            Console.WriteLine($"Data folder: {DeviceStorage.DataFolder}");

            var activity = new MainActivity();
            activity.PerformCreate(null);

            Page shown = null;
            string loadingText = null;
            bool started = MainLoop.RunUntil(() =>
            {
                if (Application.Current?.MainPage is FlyoutPage root && root.Detail != null)
                {
                    shown = PageText.ShownPage(root);
                    string text = string.Join(" ", PageText.Render(shown));
                    if (shown is LoadingPage && text != loadingText)
                    {
                        Console.WriteLine(loadingText = text);
                    }
                }
                return shown != null && !(shown is LoadingPage);
            }, TimeSpan.FromSeconds(60));
            MainLoop.RunUntilIdle(TimeSpan.FromMilliseconds(500), TimeSpan.FromSeconds(10));

            foreach (string line in PageText.Render())
            {
                Console.WriteLine(line);
            }
            return started ? 0 : 1;
        }
    }
}
