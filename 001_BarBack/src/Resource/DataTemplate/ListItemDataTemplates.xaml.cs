using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Resource.DataTemplate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackDataTemplates : ResourceDictionary
    {
        public PackDataTemplates()
        {
            InitializeComponent();
        }
    }
}
