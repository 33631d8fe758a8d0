/*
 * Popup page class that holds a read-only recipe view model.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Recipe.Info
{
    public partial class RecipePreviewPopup : PopupPage
    {
		/// <summary>
		/// Getter-only, so it can be assigned only during construction.
		/// </summary>
		private RecipeViewModel RecipeViewModel { get; }
    }
}
