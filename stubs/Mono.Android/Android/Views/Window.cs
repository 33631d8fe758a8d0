// Stand-in for Mono.Android: Android.Views.Window, WindowManagerLayoutParams and WindowManagerFlags.
using System;

namespace Android.Views
{
    /// <summary>
    /// The activity's window and its flags.
    /// </summary>
    public class Window
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        /// <summary>
        /// Only records the flag; unlike Android, the screen is not kept on.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags)
        {
            Attributes.Flags |= flags;
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
            Attributes.Flags &= ~flags;
        }
    }

    public class WindowManagerLayoutParams
    {
        public WindowManagerFlags Flags { get; set; }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80
    }
}
