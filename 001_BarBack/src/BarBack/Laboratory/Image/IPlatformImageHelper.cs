/*
 * Saves, finds and deletes image files by folder and name, and the two calls that return bool also
 * give back the file path through an out parameter.
 */
namespace BarBack.Laboratory.Image
{
    public interface IPlatformImageHelper
    {
        bool SaveImage(byte[] data, string folder, string fileName, out string filePath);
        bool DoesImageExist(string folder, string fileName, out string filePath);
        void DeleteImage(string folder, string fileName);
        void DeleteAllImages(string folder);
    }
}
