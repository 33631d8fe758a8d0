using Xamarin.Forms;

namespace BarBack.Platform
{
    public interface IPlatformDisplayHelper
    {
        int DisplayWidth { get; }
        int DisplayHeight { get; }
        /// <summary>
        /// Width, height and DPI are ints, so scaling math stays integer unless cast.
        /// </summary>
        int DisplayDpi { get; }
        /// <summary>
        /// Turn the screen keep awake flag on or off
        /// </summary>
        void SetScreenKeepAwake(bool keepAwake);
        void ApplyTheme(OSAppTheme theme);
    }
}
