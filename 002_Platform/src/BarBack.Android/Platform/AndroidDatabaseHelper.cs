/*
 * Supplies SQLite connections to a database file in the app's local data folder, seeding that file
 * from a packaged Android asset whenever it is missing. CreateConnection builds the file name and
 * path with the two helpers, calls CopyFromAssets only if no file is there, then opens the
 * connection on that path. Called directly, CopyFromAssets deletes any existing file and rewrites
 * it from the asset. The asset must carry exactly the built file name, so "bar" with "db" reads
 * the asset "bar.db".
 */
using System;
using System.IO;
using BarBack.Platform;
using SQLite;
using Android.Content;

namespace BarBack.Droid.Platform
{
    public class AndroidDatabaseHelper : IPlatformDatabaseHelper
    {
        static string DATABASE_DIRECTORY => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        private Context Context { get; set; }

        /// <summary>
        /// One lock object per instance, so copies are serialised only among callers sharing this
        /// helper; the existence checks and delete before the lock are not covered.
        /// </summary>
        private object Lock { get; set; }

        public AndroidDatabaseHelper(Context c)
        {
            Context = c;
            Lock = new object();
        }

        public SQLiteConnection CreateConnection(string databaseName, string databaseExtension)
        {
            var fileName = CreateFileName(databaseName, databaseExtension);
            var filePath = CreateFilePath(fileName);

            // copy the database file if it doesn't exist
            if (!File.Exists(filePath))
            {
                // Seeding happens only when the file is absent; an existing file, even an older
                // one, is kept as is.
                CopyFromAssets(databaseName, databaseExtension);
            }

            // return the database connection
            return new SQLiteConnection(filePath);
        }

        /// <summary>
        /// Copys from assets.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="databaseExtension">Database extension.</param>
        public void CopyFromAssets(string databaseName, string databaseExtension)
        {
            // ensure the directory it is going to be saved to exists
            if (!Directory.Exists(DATABASE_DIRECTORY))
            {
                // FileStream with FileMode.Create does not create missing folders, so the
                // directory must exist before the copy below.
                Directory.CreateDirectory(DATABASE_DIRECTORY);
            }
            
            var fileName = CreateFileName(databaseName, databaseExtension);
            var filePath = CreateFilePath(fileName);

            // if database exists -> delete
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            // write the file
            lock (Lock)
            {
                // open a filestream to the database asset and write it to the path
                using (var dbInputStream = Context.Assets.Open(fileName))
                    using (var br = new BinaryReader(dbInputStream))
                        using (var fs = new FileStream(filePath, FileMode.Create))
                            using (var bw = new BinaryWriter(fs))
                            {
                                // Copies in 2048-byte chunks until Read returns 0, writing only
                                // the bytes read each time; a 5000-byte asset is written as 2048,
                                // 2048 and then 904 bytes.
                                byte[] buffer = new byte[2048];
                                int length = 0;

                                while ((length = br.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    bw.Write(buffer, 0, length);
                                }
                            }
            }
        }

        #region Helpers

        string CreateFileName(string databaseName, string databaseExtension)
        {
            // A dot is added only when the extension lacks one: ("bar", "db") and ("bar", ".db")
            // both give "bar.db", while an empty extension gives "bar.".
            return databaseName + (databaseExtension.StartsWith(".") ? "" : ".") + databaseExtension;
        }

        string CreateFilePath(string fileName)
        {
            return Path.Combine(DATABASE_DIRECTORY, fileName);
        }

        #endregion
    }
}
