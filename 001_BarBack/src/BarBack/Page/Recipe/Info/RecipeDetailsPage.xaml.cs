using BarBack.Storage;
using BarBack.Utility;
using Syncfusion.SfChart.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Recipe.Info
{
    /// <summary>
    /// The page in charge of displaying all the details of the recipe.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeDetailsPage : ContentPage
    {
        /// <summary>
        /// The reference to the view model object.
        /// </summary>
        private RecipeViewModel RecipeViewModel { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public RecipeDetailsPage(RecipeViewModel vm)
        {
            RecipeViewModel = vm;
            BindingContext = vm;

            // The axis fields used below are created here, so the font setup must stay after this
            // call.
            InitializeComponent();

            // Set the font sizes for the charts based on whether we are using
            // a small display or a tablet.
            if (Application.Current.Resources.TryGetValue(
                "DOUBLE_SIZE_TEXT_SMALL", out var smallValue) && smallValue is double smallSize)
            {
                // If the resource is missing or not a double, the axes keep their default size.
                CharacterYAxis.FontSize = (float)smallSize;
                FlavorProfileYAxis.FontSize = (float)smallSize;
            }
            if (Application.Current.Resources.TryGetValue(
                "DOUBLE_SIZE_TEXT_XSMALL", out var xsmallValue) && xsmallValue is double xsmallSize)
            {
                CharacterXAxis.FontSize = (float)xsmallSize;
                FlavorProfileXAxis.FontSize = (float)xsmallSize;
            }

            return;
        }

        /// <summary>
        /// Handler for when the page is visible on the front of the device.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // If the user has specified, keep the device awake as long as
            // this page is in focus.
            if (PreferenceManager.LockScreenWhenViewingRecipes)
            {
                DisplayLaboratory.KeepAwake = true;
            }

            // Mark this recipes as recently viewed.
            PersistentUtility.PushRecentlyViewed(RecipeViewModel.Key);

            return;
        }

        /// <summary>
        /// Handler for when the page is no longer in focus.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Cleared on every exit, whatever the preference, so the device is never left awake
            // after this page is gone.
            DisplayLaboratory.KeepAwake = false;
            return;
        }

        /// <summary>
        /// Handler for when the user has chosen to bookmark this recipe from
        /// the Pancake View click event.
        /// </summary>
        private void OnBookmark(object sender, EventArgs e)
        {
            RecipeViewModel.IsBookmarked = !RecipeViewModel.IsBookmarked;
            return;
        }

        /// <summary>
        /// Handler for when a chart label is created.
        /// </summary>
        private void CharacterLabelCreated(object sender, ChartAxisLabelEventArgs e)
        {
            // This throws if the label text is not numeric. Below zero reads "Less", zero reads
            // "Avg" and exactly 5 reads "More".
            double value = Convert.ToDouble(e.LabelContent);
            if (value < 0)
            {
                e.LabelContent = "Less";
            }
            else if (value == 0)
            {
                e.LabelContent = "Avg";
            }
            else if (value == 5)
            {
                e.LabelContent = "More";
            }
            else
            {
                e.LabelContent = "Most";
            }
            return;
        }

        /// <summary>
        /// Handler for when a chart label is created.
        /// </summary>
        private void FlavorProfileLabelCreated(object sender, ChartAxisLabelEventArgs e)
        {
            double value = Convert.ToDouble(e.LabelContent);
            // Zero and below read "None", 2 to 4 reads "Low", above 4 up to 7 reads "Med", and
            // above 7 reads "High".
            if (value <= 0)
            {
                e.LabelContent = "None";
            }
            else if (value >= 2 && value <= 4)
            {
                e.LabelContent = "Low";
            }
            else if (value > 4 && value <= 7)
            {
                e.LabelContent = "Med";
            }
            else
            {
                e.LabelContent = "High";
            }
            return;
        }
    }
}
