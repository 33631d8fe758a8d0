/*
 * Holds the platform display helper and derives screen, theme and dimension settings from it.
 * SetHelper must run first: it stores the helper and copies its height once, and KeepAwake,
 * GetDimensionResource and ApplyTheme all call through DisplayHelper. Themes are applied both to
 * Application.Current.UserAppTheme and to the helper.
 */
using BarBack.Common.Enum;
using BarBack.Platform;
using BarBack.Storage;
using Xamarin.Forms;

namespace BarBack.Utility
{
    public static class DisplayLaboratory
    {
        public static IPlatformDisplayHelper DisplayHelper { get; private set; }

        public static int ScreenHeight { get; private set; }
        
        public static bool KeepAwake
        {
            set { DisplayHelper.SetScreenKeepAwake(value); }
        }

        /// <summary>
        /// Any UserAppTheme other than Light, including Unspecified, reports Dark, so Auto is never
        /// returned.
        /// </summary>
        public static ApplicationTheme CurrentTheme => Application.Current.UserAppTheme == OSAppTheme.Light ? ApplicationTheme.Light : ApplicationTheme.Dark;

        public static void SetHelper(IPlatformDisplayHelper helper)
        {
            DisplayHelper = helper;
            ScreenHeight = helper.DisplayHeight;
        }

        public static ResourceDictionary GetDimensionResource()
        {
            // Android ladder: 240 dpi or less gives HDPI, 241 to 330 gives XHDPI, anything higher
            // falls through to XXHDPI; for example 320 gives XHDPI and 480 gives XXHDPI.
            if (Device.RuntimePlatform == Device.Android)
            {
                var dpi = DisplayHelper.DisplayDpi;
                if (dpi <= 240)
                {
                    return new Resource.Dimension.DimensionHDPI();
                }
                else if (dpi <= 330)
                {
                    return new Resource.Dimension.DimensionXHDPI();
                }
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the same ladder uses 1 and 2, so a value of 3 falls through to XXHDPI, as
                // do all other platforms.
                var dpi = DisplayHelper.DisplayDpi;
                if (dpi <= 1)
                {
                    return new Resource.Dimension.DimensionHDPI();
                }
                else if (dpi <= 2)
                {
                    return new Resource.Dimension.DimensionXHDPI();
                }
            }

            return new Resource.Dimension.DimensionXXHDPI();
        }

        public static void ApplyTheme()
        {
            ApplyTheme(PreferenceManager.ApplicationTheme);
        }

        public static void ApplyTheme(ApplicationTheme theme)
        {
            var appTheme = GetOSAppTheme(theme);
            // An unchanged theme returns early, so the platform helper is not asked to reapply it.
            if (appTheme == Application.Current.UserAppTheme)
            {
                return;
            }

            Application.Current.UserAppTheme = appTheme;
            DisplayHelper.ApplyTheme(appTheme);
        }

        private static OSAppTheme GetOSAppTheme(ApplicationTheme theme)
        {
            OSAppTheme result;

            // Auto is resolved once from the local time of this call; the theme does not change
            // later unless ApplyTheme runs again.
            if (theme == ApplicationTheme.Auto)
            {
                // if its day time, turn to light mode, else dark mode
                result = DateUtility.IsMorning(System.DateTime.Now) || DateUtility.IsAfternoon(System.DateTime.Now) ? OSAppTheme.Light : OSAppTheme.Dark;
            }
            else
            {
                result = theme == ApplicationTheme.Light ? OSAppTheme.Light : OSAppTheme.Dark;
            }

            return result;
        }
    }
}
