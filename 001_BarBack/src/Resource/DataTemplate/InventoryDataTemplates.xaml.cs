/*
 * Builds the compiled XAML resource dictionary of inventory templates; InitializeComponent loads
 * its contents.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Resource.DataTemplate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryDataTemplates : ResourceDictionary
    {
        public InventoryDataTemplates()
        {
            InitializeComponent();
        }
    }
}
