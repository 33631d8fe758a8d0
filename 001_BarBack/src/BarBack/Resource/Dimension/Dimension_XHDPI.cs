/*
 * A Xamarin.Forms resource dictionary whose entries come from XAML compiled at build time, as the
 * XamlCompilation attribute requests.
 */
namespace BarBack.Resource.Dimension
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    /// <summary>
    /// DimensionXHDPI
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DimensionXHDPI : global::Xamarin.Forms.ResourceDictionary
    {
        public DimensionXHDPI()
        {
            // Fills this dictionary with its XAML-declared resources.
            InitializeComponent();
        }
    }
}
