using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Resource.DataTemplate 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeDataTemplates : ResourceDictionary 
    {
        public RecipeDataTemplates()
        {
            InitializeComponent();
        }
    }
}
