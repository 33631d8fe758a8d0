/*
 * A Xamarin.Forms resource dictionary built the same way, with its XAML compiled at build time
 * rather than parsed at runtime.
 */
namespace BarBack.Resource.Dimension
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    /// <summary>
    /// DimensionXXHDPI
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DimensionXXHDPI : global::Xamarin.Forms.ResourceDictionary
    {
        public DimensionXXHDPI()
        {
            // Must run before any of its resources are read.
            InitializeComponent();
        }
    }
}
