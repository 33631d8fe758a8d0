/*
 * Reports screen size and density from the context's display metrics and changes the keep-awake
 * flag and theme of the activity. Both SetScreenKeepAwake and ApplyTheme cast the context to
 * Activity, so it must be one for those calls; the size properties work with any context.
 */
using Android.App;
using Android.Content;
using BarBack.Platform;
using Xamarin.Forms;

namespace BarBack.Droid.Platform
{
    public class AndroidDisplayHelper : IPlatformDisplayHelper
    {
        private Context Context { get; set; }

        public int DisplayWidth
        {
            get
            {
                // Physical pixels, not density-independent units; DisplayHeight below works the
                // same way.
                return Context.Resources.DisplayMetrics.WidthPixels;
            }
        }

        public int DisplayHeight
        {
            get
            {
                return Context.Resources.DisplayMetrics.HeightPixels;
            }
        }

        public int DisplayDpi
        {
            get
            {
                // DensityDpi is an enum here, and the cast yields its numeric dots-per-inch value.
                return (int)Context.Resources.DisplayMetrics.DensityDpi;
            }
        }

        public AndroidDisplayHelper(Context c)
        {
            Context = c;
        }

        public void SetScreenKeepAwake(bool keepAwake)
        {
            // While KeepScreenOn is set the screen stays on as long as this window is visible;
            // clearing it restores the normal timeout.
            if (keepAwake)
            {
                ((Activity)Context).Window.AddFlags(Android.Views.WindowManagerFlags.KeepScreenOn);
            }
            else
            {
                ((Activity)Context).Window.ClearFlags(Android.Views.WindowManagerFlags.KeepScreenOn);
            }
        }

        public void ApplyTheme(OSAppTheme theme)
        {
            // Every value other than Light, including an unspecified theme, selects the dark
            // style.
            if (theme == OSAppTheme.Light)
            {
                ((Activity)Context).SetTheme(Resource.Style.AppTheme_Light);
            }
            else
            {
                ((Activity)Context).SetTheme(Resource.Style.AppTheme_Dark);
            }
        }
    }
}
