// Stand-in for Xamarin.Essentials (package Xamarin.Essentials): Battery.
// The host is no phone: it runs on mains power and never saves energy.
namespace Xamarin.Essentials
{
    public enum EnergySaverStatus
    {
        Unknown,
        On,
        Off
    }

    public static class Battery
    {
        public static EnergySaverStatus EnergySaverStatus => EnergySaverStatus.Off;
    }
}
