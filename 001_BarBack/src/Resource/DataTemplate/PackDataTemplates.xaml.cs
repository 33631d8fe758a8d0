/*
 * Registers pack data templates under string keys: both store list keys reuse one XAML-defined
 * list template, and the card key builds its content on each use.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Resource.DataTemplate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackDataTemplates : ResourceDictionary
    {
        public PackDataTemplates()
        {
            // Must run first, since the lookups below read "PackDataTemplateListView" from the
            // loaded XAML.
            InitializeComponent();

            Add("DATA_TEMPLATE_PACK_LIST_STORE_EXP_FREE", this["PackDataTemplateListView"]);
            Add("DATA_TEMPLATE_PACK_LIST_STORE_OWNED", this["PackDataTemplateListView"]);
            // Each instantiation creates a fresh PackCardTemplate and hands it this dictionary
            // through parentValues.
            Add("DATA_TEMPLATE_PACK_CARD", new Xamarin.Forms.DataTemplate(() => new PackCardTemplate { parentValues = new object[] { this } }.LoadDataTemplate()));
        }
    }
}
