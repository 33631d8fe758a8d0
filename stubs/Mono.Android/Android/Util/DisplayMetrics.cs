// Stand-in for Mono.Android: Android.Util.DisplayMetrics and DisplayMetricsDensity.
namespace Android.Util
{
    /// <summary>
    /// The size and density of the screen; a 1080 x 1920 phone at 480 dpi unless the host sets others.
    /// </summary>
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;

        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Xxhigh;
    }

    public enum DisplayMetricsDensity
    {
        Low = 120,
        Medium = 160,
        Tv = 213,
        High = 240,
        Xhigh = 320,
        Xxhigh = 480,
        Xxxhigh = 640
    }
}
