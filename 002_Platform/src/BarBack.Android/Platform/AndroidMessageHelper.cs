/*
 * Shows messages as Android toasts, long or short, on the activity stored by Init. That activity
 * is static and shared by every instance, so Init must run before the first message.
 */
using Android.App;
using Android.Widget;

using BarBack.Platform;

namespace BarBack.Droid.Platform
{
    /// <summary>
    /// Shows the app's messages as toasts
    /// </summary>
    public class AndroidMessageHelper : IPlatformMessageHelper
    {
        private static Activity Activity { get; set; }

        public static void Init(Activity activity)
        {
            Activity = activity;
        }

        public void LongMessage(string message)
        {
            Toast.MakeText(Activity, message, ToastLength.Long).Show();
        }

        public void ShortMessage(string message)
        {
            Toast.MakeText(Activity, message, ToastLength.Short).Show();
        }
    }
}
