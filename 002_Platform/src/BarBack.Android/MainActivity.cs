/*
 * On creation, this starts the popup library and Forms, then registers the toast helper as the
 * message service. It next gathers platform data: the package's version code, the region's
 * two-letter code and helpers tied to this activity. It then builds App with that data through
 * LoadApplication.
 */
using System.Globalization;

using Android.OS;

using BarBack.Droid.Platform;
using BarBack.Platform;

using Xamarin.Forms;

namespace BarBack.Droid
{
    /// <summary>
    /// The app's start on Android: hands the platform's helpers to the app and loads it
    /// </summary>
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Rg.Plugins.Popup.Popup.Init();
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // The helper keeps this activity statically, so it is set before the helper can be
            // resolved and used.
            AndroidMessageHelper.Init(this);
            DependencyService.Register<IPlatformMessageHelper, AndroidMessageHelper>();

            PlatformData platformData = new PlatformData
            {
                PlatformOS = PlatformOS.Android,
                AppVersion = PackageManager.GetPackageInfo(PackageName, 0).LongVersionCode,
                DatabaseHelper = new AndroidDatabaseHelper(this),
                DisplayHelper = new AndroidDisplayHelper(this),
                ImageHelper = new AndroidImageHelper(),
                CountryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName
            };

            // Last, because App receives everything it needs through platformData.
            LoadApplication(new App(platformData));
        }
    }
}
