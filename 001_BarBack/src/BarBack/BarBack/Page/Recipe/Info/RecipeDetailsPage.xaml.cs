/*
 * Shows a recipe's details as a Xamarin.Forms page by building its XAML-defined layout and then
 * binding that layout to the recipe view model passed to the constructor.
 */
using BarBack.BarsCore;
using BarBack.Implementation.Picker;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using BarBack.Data.Table;
using BarBack.Implementation.DataBase;
using BarBack.Implementation.Popup;
using BarBack.Implementation.Settings;
using BarBack.Huh;
using BarBack.Page.Settings.Crud;
using BarBack.Page.Settings.Template;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Page = Xamarin.Forms.Page;
using BarBack.Implementation.Page;
using BarBack.Implementation.Color;

namespace BarBack.Page.Recipe.Info
{
	public partial class RecipeDetailsPage : ContentPage
	{
		public RecipeDetailsPage (RecipeViewModel viewModel)
		{
			InitializeComponent ();

			// The same view model object becomes both the binding context inherited by the
			// XAML-built elements and the value of RecipeViewModel.
			BindingContext = RecipeViewModel = viewModel;
		}
    }
}
