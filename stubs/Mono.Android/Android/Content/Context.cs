// Stand-in for Mono.Android: Android.Content.Context.
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    /// <summary>
    /// The app's view of the device: its assets, resources and theme.
    /// </summary>
    public abstract class Context
    {
        #region Fields

        private AssetManager m_Assets;

        #endregion

        #region Constructors

        protected Context()
        {
            DeviceStorage.Prepare();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The APK's assets.
        /// </summary>
        public virtual AssetManager Assets => m_Assets ?? (m_Assets = new AssetManager(DeviceStorage.AssetsFolder));

        /// <summary>
        /// The app's resources (the device's display).
        /// </summary>
        public virtual Resources Resources => Resources.System;

        public virtual PackageManager PackageManager { get; } = new PackageManager();

        public virtual string PackageName => PackageManager.GetPackageInfo(null, 0).PackageName;

        /// <summary>
        /// The style resource id last set with SetTheme, 0 when none was set.
        /// </summary>
        public int ThemeResId { get; private set; }

        #endregion

        #region Methods

        public virtual void SetTheme(int resid)
        {
            ThemeResId = resid;
        }

        #endregion
    }
}
