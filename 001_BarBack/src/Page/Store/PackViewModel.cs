/*
 * Presents one drink pack in the store through bindable text, images, a sticker, a name-sorted
 * recipe list and four commands. Getting a pack first closes any open popups and stops if the pack
 * is already owned. For a non-free pack it then runs a purchase behind a loading popup. After that
 * it notifies the store front, marks the pack owned, records the time, shows an acquired popup and
 * clears the recommendation cache. Tapping the icon exactly nine times before getting the Android
 * classics pack swaps the root detail page for a debug page instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BarBack.Core.Drink;
using BarBack.Core.Model.BarBackModel;
using BarBack.Page.Load;
using BarBack.Page.Recipe;
using BarBack.Page.Recipe.List;
using BarBack.Page.Root;
using BarBack.Utility;
using Xamarin.Forms;
using BarBack.Common.Adapter;
using BarBack.Common.Enum;
using BarBack.Common.ViewModel;
using BarBack.Core.Drink.Filter;
using BarBack.Core.Drink.Interface;
using BarBack.Laboratory.Image;
using BarBack.Laboratory.Recommend;
using Xamarin.Forms.Internals;
using Rg.Plugins.Popup.Services;

namespace BarBack.Page.Store {
    public class PackViewModel : BaseViewModel { 
        private IDrinkPackStoreFront StoreFront { get; }

        public IDrinkPack DrinkPack { get; private set; }

        public string Name => DrinkPack.Model.Name;

        public string Description => DrinkPack.Description;

        public string Subdescription => DrinkPack.Subdescription;

        public bool HasSubdescription => !string.IsNullOrEmpty(Subdescription);

        public ImageSource BannerImage => ImageLaboratory.GetDrinkPackBanner(DrinkPack);

        public ImageSource IconImage => ImageLaboratory.GetDrinkPackIcon(DrinkPack);

        /// <summary>
        /// "New" wins over "free": a new free pack shows the new sticker, and a pack that is
        /// neither gets null, so no sticker.
        /// </summary>
        public ImageSource StickerImage {
            get {
                if (DrinkPack.IsNew)
                    return "ic_sticker_new.png";

                if (DrinkPack.Type == DrinkPackType.Free)
                    return "ic_sticker_free.png";

                return null;
            }
        }

        /// <summary>
        /// Only ever incremented by OnIconClick and read in OnGetPackClick, which acts only when it
        /// equals exactly 9; it is reset to zero only on that debug path.
        /// </summary>
        private int IconClickCount { get; set; }

        /// <summary>
        /// Each read goes through Recipes, which builds a fresh collection of view models just to
        /// take its count.
        /// </summary>
        public string PackRecipesLabel => $"Pack Recipes ({Recipes.Count})";

        public bool IsFirstInList { get; set; }

        private DrinkCollection m_DrinksInPack;
        public ObservableCollection<RecipeViewModel> Recipes {
            get
            {
                // The pack filter runs over all drinks only once; later reads reuse the cached,
                // name-ordered result.
                if (m_DrinksInPack == null)
                {
                    DrinkFilter packFilter = new DrinkFilter();
                    packFilter.AddInclusivePack(DrinkPack);
                    
                    m_DrinksInPack = packFilter.Filter(DrinkCollection.All());
                    m_DrinksInPack = m_DrinksInPack.OrderByName();
                }
                
                // A new collection of new RecipeViewModel objects is returned on every get, so
                // bound views never share instances between reads.
                return new ObservableCollection<RecipeViewModel>(
                    RecipeViewModelAdapter.ToViewModel(m_DrinksInPack)
                );
            }
        }

        public ICommand OnViewDetailsClickCommand { get; }

		public ICommand OnIconClickCommand { get; }

		public ICommand OnGetPackClickCommand { get; }
		
		public ICommand OnGoToRecipesCommand { get; }

		public PackViewModel( IDrinkPackStoreFront storeViewModel, IDrinkPack drinkPack ) : base()
		{
			StoreFront = storeViewModel;

			DrinkPack = drinkPack;

		    OnViewDetailsClickCommand = new Command(OnViewDetailsClick);
		    OnIconClickCommand        = new Command(OnIconClick);
            OnGetPackClickCommand     = new Command(OnGetPackClick);
            OnGoToRecipesCommand      = new Command(OnGoToRecipesClick);
		}

		private void OnViewDetailsClick()
		{
			PopupNavigation.Instance.PushAsync(new StorePackDetailsPopup(this));
		}
		
		private void OnIconClick()
		{
			IconClickCount++;
		}

        private async void OnGetPackClick() {

	        if (IconClickCount == 9) {
		        if (DrinkPack.Model is BarBackDrinkPack barBackDrinkPack) {
			        if (barBackDrinkPack.Tag.Equals(BarBackDrinkPack.TAG_CLASSICS_1) && Device.RuntimePlatform == Device.Android) {

				        await
					        Device.InvokeOnMainThreadAsync(
						        () => {
							        ((RootPage) Application.Current.MainPage).Detail = new NavigationPage(new Page.Other.DebugPage());
						        });

				        // The debug path closes popups itself and returns early, skipping
				        // ownership checks and purchase entirely.
				        if (PopupNavigation.Instance.PopupStack.Count > 0) {
					        await PopupNavigation.Instance.PopAllAsync(true);
				        }

				        IconClickCount = 0;
				        return;
			        }
		        }
	        }

	        if (PopupNavigation.Instance.PopupStack.Count > 0) {
		        await PopupNavigation.Instance.PopAllAsync(true);
	        }
			
            // Popups are already closed at this point, so an owned pack simply ends the command
            // with nothing bought or shown.
            if ( DrinkPack.IsOwnedByUser ) {
	            return;
            }

			if ( DrinkPack.Type != DrinkPackType.Free ) {

				// The loading popup is closed without animation whatever the purchase returns, and
				// a false result leaves the pack unowned with no further action.
				await PopupNavigation.Instance.PushAsync(new LoadingPopup(true));
				bool purchaseComplete = await BillingUtility.PurchasePackAsync( DrinkPack );
				
				if (PopupNavigation.Instance.PopupStack.Count > 0) {
					await PopupNavigation.Instance.PopAllAsync(false);
				}

				if ( !purchaseComplete ) {
					return;
				}
			}

			// Free packs and completed purchases both reach this point; the store front is told
			// before IsOwnedByUser is set.
			StoreFront?.OnPackAcquired( this );

            DrinkPack.IsOwnedByUser = true;

            PersistentUtility.SetLastDrinkPackAcquired(DateTime.Now);

            var popup = new StorePackAcquiredPopup( this );
            await PopupNavigation.Instance.PushAsync(popup);

            RecommendLaboratory.ClearCache();
            
            // Waits for the acquired popup's animation, then closes popups, animating only if the
            // popup was not clicked; a click then opens the pack's recipe list.
            await popup.AnimationComplete.Task;
            
            if (PopupNavigation.Instance.PopupStack.Count > 0) {
	            await PopupNavigation.Instance.PopAllAsync( !popup.WasClicked );
            }

            if ( popup.WasClicked ) {
                OnGoToRecipesClick();
            }
        }
		
		/// <summary>
		/// Builds the same pack filter as Recipes and pushes a filtered recipe list onto the root
		/// page's detail navigation on the main thread, without awaiting it.
		/// </summary>
		private void OnGoToRecipesClick() {
			DrinkFilter packFilter = new DrinkFilter();
			packFilter.AddInclusivePack(DrinkPack);
			
			Device.InvokeOnMainThreadAsync(() => {
				((RootPage) Application.Current.MainPage).Detail.Navigation.PushAsync(new RecipeListPage(packFilter));
			});
		}
	}
}
