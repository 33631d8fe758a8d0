// Stand-in for Mono.Android: Android.App.Activity.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A screen of the app. The host plays the system: it creates the activity and calls PerformCreate,
    /// which runs the activity's OnCreate.
    /// </summary>
    public class Activity : Context
    {
        #region Properties

        public Window Window { get; } = new Window();

        #endregion

        #region Methods

        /// <summary>
        /// What the system does to start the activity: runs OnCreate with the saved state (null on a first start).
        /// </summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// The back key
        /// </summary>
        public virtual void OnBackPressed()
        {
        }

        #endregion
    }
}
