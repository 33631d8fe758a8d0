/*
 * Target operating systems, where Android is 0 and iOS is 1.
 */
namespace BarBack.Platform
{
    public enum PlatformOS
    {
        Android,
        iOS
    }

}
