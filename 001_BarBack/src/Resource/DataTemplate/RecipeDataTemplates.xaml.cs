/*
 * Builds a resource dictionary holding seven keyed DataTemplates for recipe lists, previews,
 * collections, ingredients, instructions and filter items, each creating a fresh view through its
 * lambda whenever an item is rendered.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Resource.DataTemplate 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeDataTemplates : ResourceDictionary 
    {
        public RecipeDataTemplates()
        {
            // Loads the XAML-declared resources first, so the code-built templates are added
            // alongside them.
            InitializeComponent();

            // Passing this dictionary as root and parent value lets the list and ingredient views
            // reach its resources.
            Add("DATA_TEMPLATE_RECIPE_LIST", new Xamarin.Forms.DataTemplate(() => new RecipeListItemTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate()));
            Add("DATA_TEMPLATE_RECIPE_PREVIEW", new Xamarin.Forms.DataTemplate(() => new RecipePreviewTemplate().LoadDataTemplate()));
            Add("DATA_TEMPLATE_RECIPE_COLLECTION", new Xamarin.Forms.DataTemplate(() => new RecipeCollectionItemTemplate().LoadDataTemplate()));
            Add("DATA_TEMPLATE_RECIPE_COMPONENT", new Xamarin.Forms.DataTemplate(() => new IngredientItemTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate()));
            Add("DATA_TEMPLATE_RECIPE_INSTRUCTION", new Xamarin.Forms.DataTemplate(() => new InstructionItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate()));
            Add("DATA_TEMPLATE_FILTER_PILL", new Xamarin.Forms.DataTemplate(() => new PillTemplate().LoadDataTemplate()));
            Add("DATA_TEMPLATE_FILTER_ITEM", new Xamarin.Forms.DataTemplate(() => new FilterItemTemplate().LoadDataTemplate()));
        }

    }
}
