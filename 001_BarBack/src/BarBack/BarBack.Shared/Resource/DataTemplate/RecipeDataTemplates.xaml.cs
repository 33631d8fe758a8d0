/*
 * Resource dictionary whose recipe data templates are declared in its paired XAML, which is
 * compiled at build time.
 */
using BarBack.Sqlite;
using BarBack.Views.Popup;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Resource.DataTemplate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeDataTemplates : ResourceDictionary
    {
        public RecipeDataTemplates()
        {
            // Without this call the dictionary holds none of its XAML-declared templates.
            InitializeComponent();
        }
    }
}
