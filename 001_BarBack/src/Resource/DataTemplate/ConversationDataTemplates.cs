/*
 * A resource dictionary whose contents are defined in markup and compiled ahead of time rather
 * than parsed at runtime.
 */
using BarBack.Resource.Element;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace BarBack.Resource.DataTemplate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationDataTemplates : ResourceDictionary
    {
        public ConversationDataTemplates()
        {
            // This call loads the paired XAML into the dictionary; without it no entries are
            // added.
            InitializeComponent();
        }
    }
}
