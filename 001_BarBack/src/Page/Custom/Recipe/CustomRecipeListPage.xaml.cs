/*
 * Lists the custom recipes of one drink pack and lets the user add more. The page is its own
 * binding context, so the XAML binds to the pack's pass-through properties and to Recipes. Reload
 * fetches the pack's drinks, sorts them and replaces the collection; it runs at construction and
 * again whenever the editor page closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using BarBack.Utility;

using Core = BarBack.Core;
using Flyweights = BarBack.Core.Flyweight;
using Models = BarBack.Core.Model;

using BarBack.Page.Custom.Recipe.Editor;
using BarBack.Page.Custom.Pack;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Custom.Recipe
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomRecipeListPage : ContentPage
	{
		/// <summary>
		/// Per-pack cap, compared against the Recipes count from the last Reload.
		/// </summary>
		public static int MAX_RECIPES = 20;

		private CustomPackViewModel DrinkPack { get; }
		public ImageSource IconImage => DrinkPack.IconImage;
		public string Name => DrinkPack.Name;
		public string Subdescription => DrinkPack.Subdescription;
		public string Description => DrinkPack.Description;

		public bool HasSubdescription => !string.IsNullOrEmpty(Subdescription);
		public bool HasDescription => !string.IsNullOrEmpty(Description);

		public System.Collections.ObjectModel.ObservableCollection<CustomRecipeViewModel> Recipes { get; private set; }
		
		public CustomRecipeListPage(CustomPackViewModel pack)
		{
			DrinkPack = pack;
			
			BindingContext = this;
			InitializeComponent();
			// On Android the first toolbar item gets an add icon matching the app theme, which
			// assumes the XAML defines at least one toolbar item.
			if (Device.RuntimePlatform == Device.Android)
			{
				(ToolbarItems[0] as MenuItem).IconImageSource = (
					Application.Current.UserAppTheme == OSAppTheme.Light ? "ic_add_lt.png" : "ic_add_dt.png");
			}


			Reload();
		}

		private async void OnAddClicked(object sender, EventArgs e)
		{
			if (Recipes.Count >= MAX_RECIPES)
			{
				MessageUtility.LongMessage($"Maximum custom recipes for pack ({MAX_RECIPES}) reached");
				return;
			}
			CustomRecipeEditorPage page = new CustomRecipeEditorPage(
				new Models.UserDefModel.UserDefDrink()
				{
					DrinkPackID = DrinkPack.Model.ID
				});
			// Reloading when the editor goes away makes saved changes show in the list.
			page.Disappearing += (object s, EventArgs a) =>
			{
				Reload();
			};
			await Navigation.PushAsync(page);
		}

		public void Reload()
		{
			var ingFlyweight = Flyweights.FlyweightManager.GetUserDefFlyweight<Models.UserDefModel.UserDefDrink>();
			// Query by example: a blank drink carrying only this pack's ID acts as the filter, and
			// results are sorted newest timestamp first, ties by name.
			List<Models.UserDefModel.UserDefDrink> listmodel = ingFlyweight.GetByObject(new Models.UserDefModel.UserDefDrink()
				{
					DrinkPackID = DrinkPack.Model.ID
				}
			).OrderByDescending(x=>x.Timestamp).ThenBy(x=>x.Name).ToList();
			var assocView = new List<CustomRecipeViewModel>();

			foreach (var i in listmodel)
			{
				assocView.Add(new CustomRecipeViewModel(i,this));
			}
			Recipes = new System.Collections.ObjectModel.ObservableCollection<CustomRecipeViewModel>(assocView);

			// Recipes is replaced by a new instance rather than modified, so the change must be
			// raised by name for bindings to pick it up.
			OnPropertyChanged("Recipes");
		}
	}
}
