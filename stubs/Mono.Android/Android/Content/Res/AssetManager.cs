// Stand-in for Mono.Android: Android.Content.Res.AssetManager.
using System.IO;

namespace Android.Content.Res
{
    /// <summary>
    /// Reads the files the app ships in its Assets folder.
    /// </summary>
    public sealed class AssetManager
    {
        #region Fields

        private readonly string m_Root;

        #endregion

        #region Constructors

        internal AssetManager(string root)
        {
            m_Root = root;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens an asset for reading; throws FileNotFoundException when the app ships no such asset.
        /// </summary>
        public Stream Open(string fileName)
        {
            string path = Path.Combine(m_Root, fileName);
            // A missing asset throws System.IO.FileNotFoundException here; on Android it is
            // Java.IO.FileNotFoundException.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No asset " + fileName + " in " + m_Root, fileName);
            }

            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        #endregion
    }
}
