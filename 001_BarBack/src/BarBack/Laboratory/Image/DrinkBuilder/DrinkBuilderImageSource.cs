using Xamarin.Forms;

namespace BarBack.Laboratory.Image.DrinkBuilder
{
    /// <summary>
    /// A drink picture the builder made, and the file it is kept in
    /// </summary>
    public class DrinkBuilderImageSource
    {
        public ImageSource ImageSource { get; set; }
        public string Folder { get; set; }
        public string FileName { get; set; }
    }
}
