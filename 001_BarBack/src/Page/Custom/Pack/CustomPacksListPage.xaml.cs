/*
 * Shows the user's custom drink packs, sorted newest timestamp first and then by name, and lets
 * the user add new ones up to a fixed limit. Adding a pack opens an editor popup and waits for its
 * save result. If the pack was saved, the page opens the pack's details and then rebuilds the
 * list.
 */
using BarBack.Core.Flyweight;
using BarBack.Core.Model.UserDefModel;
using BarBack.Page.Custom.Pack.Editor;
using BarBack.Utility;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Custom.Pack {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPacksListPage : ContentPage {
        /// <summary>
        /// Only OnAddClicked checks this limit, comparing it with the number of packs currently
        /// loaded.
        /// </summary>
        public static int MAX_PACKS = 10; // maximum number of custom packs
        public ObservableCollection<CustomPackViewModel> Packs { get; private set; }

        public CustomPacksListPage() {
            // The page is its own binding source, set before the XAML loads.
            BindingContext = this;
            InitializeComponent();

            // On Android the first toolbar item gets a light or dark icon to match the app theme.
            if (Device.RuntimePlatform == Device.Android) {
                ((MenuItem) ToolbarItems[0]).IconImageSource = Application.Current.UserAppTheme == OSAppTheme.Light ? "ic_add_lt.png" : "ic_add_dt.png";
            }

            Reload();
        }

        private async void OnAddClicked(System.Object sender, System.EventArgs e) {
            if (Packs.Count >= MAX_PACKS) {
                MessageUtility.LongMessage($"Maximum custom packs ({MAX_PACKS}) reached");
                return;
            }

            // prompt the user to save the new pack
            var vm = new CustomPackViewModel(new UserDefDrinkPack(), this);
            var packEditor = new CustomPackEditorPopup(vm);
            await PopupNavigation.Instance.PushAsync(packEditor);

            // False means the popup closed without saving, so nothing changes.
            var saveResult = await packEditor.SavedResult.Task;

            if (!saveResult) {
                return;
            }

            // navigate to the new pack to edit the drinks in the pack
            vm.OnViewDetailsClickCommand.Execute(null);

            Reload();
        }

        public void Reload() {
            // get all packs and convert to view models
            var packsRaw = FlyweightManager.GetUserDefFlyweight<UserDefDrinkPack>().GetAll().OrderByDescending(x => x.Timestamp).ThenBy(x => x.Name).ToList();
            var packsVM = new List<CustomPackViewModel>();

            foreach (var p in packsRaw) {
                packsVM.Add(new CustomPackViewModel(p, this));
            }

            // Replacing the collection instead of editing it in place means bound views update
            // only because of the OnPropertyChanged call below.
            Packs = new ObservableCollection<CustomPackViewModel>(packsVM);

            OnPropertyChanged(nameof(Packs));
        }
    }
}
