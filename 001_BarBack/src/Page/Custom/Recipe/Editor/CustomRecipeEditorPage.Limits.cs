/*
 * Declares three static integer limits on the partial CustomRecipeEditorPage class, shared by all
 * its instances.
 */
using BarBack.Common.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Custom.Recipe.Editor
{
    public partial class CustomRecipeEditorPage : ContentPage
    {
        /// <summary>
        /// These fields are not readonly, so any assignment affects every page.
        /// </summary>
        private static int MAX_INGREDIENTS = 12;
        private static int MAX_INSTRUCTIONS = 15;
        private static int MAX_COMPLETE_FILL = 2;
    }
}
