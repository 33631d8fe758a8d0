/*
 * Builds the app's style dictionary by merging dimension and color resources, then loading its
 * XAML-defined entries.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Resource
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            this.MergedDictionaries.Add(Utility.DisplayLaboratory.GetDimensionResource());
            this.MergedDictionaries.Add(new Colors());

            // Runs after both merges, so lookups made while the XAML loads can reach their keys.
            InitializeComponent();
        }
    }
}
