// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): the platform-configuration namespaces the app imports (nothing in them is used from C#).
namespace Xamarin.Forms.PlatformConfiguration
{
    public interface IConfigPlatform
    {
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum ToolbarPlacement
    {
        Default,
        Top,
        Bottom,
    }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public enum SearchBarStyle
    {
        Default,
        Prominent,
        Minimal,
    }
}

namespace Xamarin.Forms.Shapes
{
    public enum PenLineCap
    {
        Flat,
        Square,
        Round,
    }
}
