/*
 * Stores image bytes as files in a named subfolder of the app's local data folder, and checks for,
 * deletes or clears them. SaveImage creates the base folder and subfolder as needed, removes any
 * old file through DeleteImage, then writes the bytes, returning success as a bool and the path
 * through an out value. DoesImageExist and DeleteImage build the same path but return early
 * without creating anything when either folder is missing. DeleteAllImages removes each file in
 * the subfolder and then the subfolder.
 */
using System;
using System.IO;
using BarBack.Laboratory.Image;

namespace BarBack.Droid.Platform
{
    public class AndroidImageHelper : IPlatformImageHelper
    {
        static string IMAGE_DIRECTORY => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public bool SaveImage(byte[] data, string folder, string fileName, out string filePath)
        {
            // Stays empty if a failure comes before the path is built; if the write itself throws,
            // it already holds the full path while false is returned.
            filePath = string.Empty;

            // Any exception from folder creation, deletion or writing is swallowed and reported
            // only as false.
            try
            {
                // ensure the directory it is going to be saved to exists
                if(!Directory.Exists(IMAGE_DIRECTORY))
                {
                    Directory.CreateDirectory(IMAGE_DIRECTORY);
                }

                var directory = Path.Combine(IMAGE_DIRECTORY, folder);
                if(!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // delete existing file
                DeleteImage(folder, fileName);

                // save the image
                filePath = Path.Combine(directory, fileName);
                // OpenOrCreate does not truncate, so the DeleteImage call above is what keeps
                // bytes of a longer old file from remaining after the new data.
                using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
                    fs.Write(data, 0, data.Length);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool DoesImageExist(string folder, string fileName, out string filePath)
        {
            // Empty when a folder is missing; otherwise it is set to the full path even if the
            // file itself is absent.
            filePath = string.Empty;

            // ensure the directory the image will be in actually exists
            if (!Directory.Exists(IMAGE_DIRECTORY))
            {
                return false;
            }

            var directory = Path.Combine(IMAGE_DIRECTORY, folder);
            if (!Directory.Exists(directory))
            {
                return false;
            }

            // try and get a path to the image
            filePath = Path.Combine(directory, fileName);
            return File.Exists(filePath);
        }

        public void DeleteImage(string folder, string fileName)
        {
            // ensure the directory the file will be deleted is in actually exists
            if (!Directory.Exists(IMAGE_DIRECTORY))
            {
                // A missing folder or file counts as already deleted, so nothing is thrown.
                return;
            }

            var directory = Path.Combine(IMAGE_DIRECTORY, folder);
            if (!Directory.Exists(directory))
            {
                return;
            }

            var file = Path.Combine(directory, fileName);

            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        public void DeleteAllImages(string folder)
        {
            if(!Directory.Exists(IMAGE_DIRECTORY))
            {
                return;
            }

            var directory = Path.Combine(IMAGE_DIRECTORY, folder);
            if (!Directory.Exists(directory))
            {
                return;
            }

            // remove any readonly attributes
            var filePaths = Directory.GetFiles(directory);
            // Only files directly in the folder are removed, which is what lets the non-recursive
            // folder delete below succeed.
            foreach(var fp in filePaths)
            {
                // Resetting attributes first lets read-only files be deleted.
                File.SetAttributes(fp, FileAttributes.Normal);
                File.Delete(fp);
            }

            // delete the folder itself
            Directory.Delete(directory, false);
        }
    }
}
