// Stand-in for Xamarin.Forms.Platform.Android (the Forms activity base of the Xamarin.Forms package), on the Mono.Android stand-in.
using Android.App;
using Android.OS;

using Rg.Plugins.Popup;

using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The activity that shows a Forms application: it runs the application's start once it is loaded,
    /// and hands the back key to the popups, then to the pages.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        public Application Application { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application = application;
            application.SendStart();
        }

        public override void OnBackPressed()
        {
            Popup.SendBackPressed(() => PageText.SendBackButtonPressed());
        }
    }
}

namespace Xamarin.Forms
{
    /// <summary>
    /// Forms on Android: the main thread is the thread that creates the activity
    /// </summary>
    public static class Forms
    {
        public static void Init(Activity activity, Bundle bundle)
        {
            MainLoop.Install();
        }
    }
}
