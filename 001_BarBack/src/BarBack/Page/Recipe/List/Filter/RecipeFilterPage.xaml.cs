/*
 * Lets the user edit a drink filter through a view model built from the recipe set's drink
 * collection and current filter. Applying copies the in-progress filter back to the recipe set,
 * runs the filter on a background task behind a loading popup kept up for at least one second,
 * then leaves the page. SyncFilter lets other code push a filter into the view model while the
 * page is open.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BarBack.Core.Drink.Filter;
using BarBack.Page.Load;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Recipe.List.Filter;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RecipeFilterPage : ContentPage
{
    private RecipeSet Recipes { get; }
    private RecipeFilterPageViewModel PageViewModel { get; }
    
    public RecipeFilterPage(RecipeSet recipes)
    {
        Recipes = recipes;
        PageViewModel = new(recipes.DrinkCollection, recipes.DrinkFilter);
        PageViewModel.Initialize();
        
        BindingContext = PageViewModel;
        InitializeComponent();
    }

    private async void OnApply(object sender, EventArgs e)
    {
        await ApplyFilter();

        await Navigation.PopAsync();
    }
    
    private void OnClear(object sender, EventArgs e)
    {
        PageViewModel.ClearFilter();
    }

    public void SyncFilter(DrinkFilter filter)
    {
        PageViewModel.UpdateFilter(filter);
    }
    
    private async Task<bool> ApplyFilter()
    {
        Recipes.DrinkFilter = PageViewModel.InProgressFilter;

        await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);
        
        var filterStart = DateTime.Now;
        // Filtering runs through Task.Run so the UI thread stays free to show the popup.
        await Task.Run(() => Recipes.ExecuteFilterAsync());
        var minLoading = TimeSpan.FromSeconds(1);
        // If filtering took 300 ms, the delay below adds 700 ms, so the popup is on screen for
        // about one second.
        if (DateTime.Now - filterStart < minLoading)
        {
            await Task.Delay((int)(minLoading.TotalMilliseconds - (DateTime.Now - filterStart).TotalMilliseconds));
        }

        // Pops only when a popup remains, closing every popup on the stack without animation.
        if (PopupNavigation.Instance.PopupStack.Count > 0)
        {
            await PopupNavigation.Instance.PopAllAsync(false);
        }

        return true;
    }
    
}
