/*
 * Exposes the app's settings to a bound settings page, with most properties reading and writing
 * PreferenceManager directly so each change is stored at once. The constructor snapshots the
 * alternative-glass, alternative-ingredient and in-stock-ignore preferences, and the two
 * Was…Updated properties compare the live values against that snapshot. Theme and measurement-unit
 * pickers work with plain strings that are mapped back onto their enums. A restore-purchases
 * command shows a loading popup around the billing call and then reports the result as a short
 * message.
 */
#nullable enable
using BarBack.Common.Enum;
using BarBack.Common.ViewModel;
using BarBack.Page.Load;
using BarBack.Storage;
using BarBack.Utility;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Setting
{
	public class SettingsPageViewModel : BaseViewModel
	{
		/// <summary>
		/// Backing field for ThemeReopenRequired, which goes through the base class's SetProperty
		/// unlike the pass-through preference properties.
		/// </summary>
		private bool m_ThemeReopenRequired;
		/// <summary>
		/// These four originals are set once in the constructor and never updated, so they hold the
		/// values in effect when the page opened.
		/// </summary>
		private bool OriginalAltGlassSetting { get; set; }
		private bool OriginalAltIngredientSetting { get; set; }
		private bool OriginalInStockIgnoreGlassSetting { get; set; }
		private bool OriginalInStockIgnoreGarnishSetting { get; set; }
		/// <summary>
		/// A new list of enum names is built on every read, in the enum's declaration order.
		/// </summary>
		public List<string> ApplicationThemes { get => GetApplicationThemes(); }
		public string SelectedApplicationTheme { get => PreferenceManager.ApplicationTheme.ToString(); set => SetApplicationTheme(value); }
		public bool ThemeReopenRequired { get => m_ThemeReopenRequired; set => SetProperty(ref m_ThemeReopenRequired, value); }
		public bool InStockIgnoreGlasses { get => PreferenceManager.DoesInStockIgnoreGlasses; set => PreferenceManager.DoesInStockIgnoreGlasses = value; }
		public bool InStockIgnoreGarnishes { get => PreferenceManager.DoesInStockIgnoreGarnishes; set => PreferenceManager.DoesInStockIgnoreGarnishes = value; }
		/// <summary>
		/// True when either in-stock-ignore preference differs from its value at construction;
		/// toggling one and back again yields false.
		/// </summary>
		public bool WasIgnoreSettingsUpdated { get => InStockIgnoreGlasses != OriginalInStockIgnoreGlassSetting || InStockIgnoreGarnishes != OriginalInStockIgnoreGarnishSetting; }
		public bool InStockFilterOnByDefault { get => PreferenceManager.IsInStockFilterOnByDefault; set => PreferenceManager.IsInStockFilterOnByDefault = value; }
		public bool UseAltGlasses { get => PreferenceManager.UseAlternativeGlasses; set => PreferenceManager.UseAlternativeGlasses = value; }
		public bool UseAltIngredients { get => PreferenceManager.UseAlternativeIngredients; set => PreferenceManager.UseAlternativeIngredients = value; }
		public bool WasAltSettingsUpdated { get => UseAltGlasses != OriginalAltGlassSetting || UseAltIngredients != OriginalAltIngredientSetting; }
		public bool KeepRecipeScreenAwake { get => PreferenceManager.LockScreenWhenViewingRecipes; set => PreferenceManager.LockScreenWhenViewingRecipes = value; }
		public bool ShowRecipeChart { get => PreferenceManager.ShowRecipeChart; set => PreferenceManager.ShowRecipeChart = value; }
		public List<string> MeasurementUnits { get => GetMeasurementUnit(); }
		public string SelectedMeasurementUnit { get => PreferenceManager.MeasurementUnit.ToString(); set => SetMeasurementUnit(value); }
		public bool RemindInventoryNeedsUpdate { get => PreferenceManager.RemindInventoryNeedsUpdate; set => PreferenceManager.RemindInventoryNeedsUpdate = value; }
		public bool RemindUseAskTheBarBack { get => PreferenceManager.RemindUseAskTheBarBack; set => PreferenceManager.RemindUseAskTheBarBack = value; }
		public bool RemindAcquireDrinkPack { get => PreferenceManager.RemindAcquireDrinkPack; set => PreferenceManager.RemindAcquireDrinkPack = value; }
		public ICommand OnRestorePurchasesClickCommand { get; }

		public SettingsPageViewModel()
		{
			OriginalAltGlassSetting = PreferenceManager.UseAlternativeGlasses;
			OriginalAltIngredientSetting = PreferenceManager.UseAlternativeIngredients;
			OriginalInStockIgnoreGlassSetting = PreferenceManager.DoesInStockIgnoreGlasses;
			OriginalInStockIgnoreGarnishSetting = PreferenceManager.DoesInStockIgnoreGarnishes;
			// The command wraps an async void handler, so the command returns before the restore
			// finishes.
			OnRestorePurchasesClickCommand = new Command(() => OnRestorePurchasesClick());
		}

		private async void OnRestorePurchasesClick()
		{
			await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);
			var restoredPurcahses = await BillingUtility.RestorePurchases();
			// Every popup is removed, not only the loading one, and only if the stack holds any.
			if (PopupNavigation.Instance.PopupStack.Count > 0) await PopupNavigation.Instance.PopAllAsync(false);
			// A null result ends without a message; zero or a negative count reports that nothing
			// was found, one gives the singular text, and any larger count, e.g. 3, gives "3
			// purchases restored!".
			if (restoredPurcahses == null) return;
			if (restoredPurcahses <= 0) MessageUtility.ShortMessage("No purchases found to restore");
			else if (restoredPurcahses == 1) MessageUtility.ShortMessage("1 purchase restored!");
			else MessageUtility.ShortMessage($"{restoredPurcahses} purchases restored!");
		}

		private void SetMeasurementUnit(string? value)
		{
			// Only the exact, case-sensitive strings "Imperial" and "Metric" change the
			// preference; any other value leaves it untouched.
			if (value == null) return;
			if (value.Equals("Imperial")) PreferenceManager.MeasurementUnit = MeasurementUnit.Imperial;
			else if (value.Equals("Metric")) PreferenceManager.MeasurementUnit = MeasurementUnit.Metric;
		}

		private List<string> GetMeasurementUnit()
		{
			// The currently stored unit is placed first, e.g. Metric gives ["Metric", "Imperial"].
			List<string> units = new List<string>();
			if (PreferenceManager.MeasurementUnit == MeasurementUnit.Imperial)
			{
				units.Add("Imperial");
				units.Add("Metric");
			}
			else
			{
				units.Add("Metric");
				units.Add("Imperial");
			}
			return units;
		}

		private void SetApplicationTheme(string? value)
		{
			if (value == null) return;
			// Any string other than "Light" or "Auto" selects Dark, so an unknown value still sets
			// a theme.
			ApplicationTheme newTheme = ApplicationTheme.Dark;
			if (value.Equals("Light")) newTheme = ApplicationTheme.Light;
			else if (value.Equals("Auto")) newTheme = ApplicationTheme.Auto;
			// Picking the theme already stored returns early and leaves ThemeReopenRequired at its
			// previous value.
			if (PreferenceManager.ApplicationTheme == newTheme) return;
			else PreferenceManager.ApplicationTheme = newTheme;
			// The preference is saved before the theme is applied, so if ApplyTheme throws, the
			// new choice is kept and the flag tells the page that reopening is needed.
			try
			{
				DisplayLaboratory.ApplyTheme();
				ThemeReopenRequired = false;
			}
			catch {
				ThemeReopenRequired = true;
			}
		}

		private List<string> GetApplicationThemes()
		{
			List<string> themes = new List<string>();
			foreach (ApplicationTheme enumValue in Enum.GetValues(typeof(ApplicationTheme)))
			{
				themes.Add(enumValue.ToString());
			}
			return themes;
		}
	}
}
