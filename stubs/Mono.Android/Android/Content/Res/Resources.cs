// Stand-in for Mono.Android: Android.Content.Res.Resources.
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>
    /// The resources of the device; their display metrics are the screen's.
    /// </summary>
    public class Resources
    {
        #region Properties

        /// <summary>
        /// The system's resources: the device itself.
        /// </summary>
        public static Resources System { get; } = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        #endregion
    }
}
