// Stand-in for Mono.Android: the device's storage as the app sees it (no such class on Android; the host sets it).
using System;
using System.IO;

namespace Android.App
{
    /// <summary>
    /// The folders a phone gives the app: its private data folder (/data/data/&lt;package&gt;) and the APK's assets.
    /// The host (the launcher or a test) sets them before the activity starts.
    /// </summary>
    public static class DeviceStorage
    {
        #region Fields

        private static readonly object m_Lock = new object();
        private static string m_DataFolder;
        private static string m_AssetsFolder;
        private static string m_PreparedFolder;

        #endregion

        #region Properties

        /// <summary>
        /// The app's private data folder; by default a folder under the temp folder.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                lock (m_Lock)
                {
                    return m_DataFolder ?? (m_DataFolder = Path.Combine(Path.GetTempPath(), "BarBack.Android", "data"));
                }
            }
            set
            {
                lock (m_Lock)
                {
                    m_DataFolder = string.IsNullOrEmpty(value) ? null : Path.GetFullPath(value);
                    m_PreparedFolder = null;
                }
                Prepare();
            }
        }

        /// <summary>
        /// The app's files folder (Context.FilesDir): where Mono on Android points LocalApplicationData.
        /// </summary>
        public static string FilesFolder => Path.Combine(DataFolder, "files");

        /// <summary>
        /// The folder holding the APK's assets; by default the Assets folder beside the running program.
        /// </summary>
        public static string AssetsFolder
        {
            get
            {
                lock (m_Lock)
                {
                    return m_AssetsFolder ?? Path.Combine(AppContext.BaseDirectory, "Assets");
                }
            }
            set
            {
                lock (m_Lock)
                {
                    m_AssetsFolder = string.IsNullOrEmpty(value) ? null : Path.GetFullPath(value);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lays out the data folder and, as Mono does on a phone, makes the LocalApplicationData special folder
        /// (XDG_DATA_HOME on Linux) the app's files folder.
        /// </summary>
        public static void Prepare()
        {
            lock (m_Lock)
            {
                string dataFolder = DataFolder;
                if (dataFolder == m_PreparedFolder && Directory.Exists(FilesFolder))
                {
                    return;
                }

                Directory.CreateDirectory(FilesFolder);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", FilesFolder);
                m_PreparedFolder = dataFolder;
            }
        }

        #endregion
    }
}
