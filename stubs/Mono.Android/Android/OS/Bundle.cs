// Stand-in for Mono.Android: Android.OS.Bundle.
namespace Android.OS
{
    /// <summary>
    /// The saved state handed to an activity when it is created again (the app keeps none).
    /// </summary>
    public class Bundle
    {
    }
}
