/*
 * Builds the store screen's pack lists from the released drink packs and keeps them current as
 * packs are acquired. The constructor splits the store items the user does not own by type. It
 * further splits premium packs into relevant, popular and remaining groups, and wraps each list,
 * plus the owned packs, in an observable collection. OnPackAcquired then moves a pack from its
 * market collection into the owned one. It also raises change notices for the computed premium
 * flags, which depend on those collection counts.
 */
using BarBack.Common.Adapter;
using BarBack.Common.Enum;
using BarBack.Common.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BarBack.Page.Store
{
    public class StorePageViewModel : BaseViewModel, IDrinkPackStoreFront
    {
        public bool HasPremiumRelevantPacks => PremiumRelevantPacks.Count > 0;
        public bool HasPremiumPopularPacks => PremiumPopularPacks.Count > 0;
        public bool HasOtherPremiumPacks => OtherPremiumPacks.Count > 0;
        /// <summary>
        /// True when at least two of the three premium groups are non-empty; e.g. two relevant,
        /// zero popular and one other gives true, while only relevant packs gives false.
        /// </summary>
        public bool DoPremiumCategoriesNeedLabels => HasPremiumRelevantPacks && HasPremiumPopularPacks || HasPremiumRelevantPacks && HasOtherPremiumPacks || HasPremiumPopularPacks && HasOtherPremiumPacks;
        public bool ShowPremiumEmptyView => !HasPremiumRelevantPacks && !HasPremiumPopularPacks && !HasOtherPremiumPacks;

        public ObservableCollection<PackViewModel> PremiumRelevantPacks { get; private set; }
        public ObservableCollection<PackViewModel> PremiumPopularPacks { get; private set; }
        public ObservableCollection<PackViewModel> OtherPremiumPacks { get; private set; }
        public ObservableCollection<PackViewModel> ExpansionPacks { get; private set; }
        public ObservableCollection<PackViewModel> FreePacks { get; private set; }
        public ObservableCollection<PackViewModel> OwnedPacks { get; private set; }

        public StorePageViewModel()
        {
            var displayableDrinkPacks = BarBack.Core.Flyweight.FlyweightManager.GetContextFlyweight<BarBack.Core.Context.BarBackContext.BarBackDrinkPackContext, BarBack.Core.Model.BarBackModel.BarBackDrinkPack>().GetAll()
                .Where(x => x.Model.IsReleased).ToList();
            // Owned packs show most recently acquired first; market packs exclude owned ones and
            // show newest first by model timestamp.
            var ownedDrinkPacks = displayableDrinkPacks.Where(x => x.IsOwnedByUser).OrderByDescending(x => x.IsOwnedByUserTimestamp).ToList();
            var marketDrinkPacks = displayableDrinkPacks.Where(x => x.Model.IsStoreItem && !x.IsOwnedByUser).OrderByDescending(x => x.Model.Timestamp).ToList();

            var premiumDrinkPacks = marketDrinkPacks.Where(x => x.Model.Type == DrinkPackType.Premium).ToList();
            // Packs flagged new count as relevant too.
            var relevantPremiumDrinkPacks = premiumDrinkPacks.Where(x => x.IsRelevant || x.IsNew).ToList();

            var popularTags = new List<string>(new[] { "POP_CULTURE", "CANDY", "FRAT_PARTY" });
            // Popular packs follow the order of popularTags, so packs tagged CANDY, FRAT_PARTY and
            // POP_CULTURE sort as POP_CULTURE, CANDY, FRAT_PARTY; OrderBy is stable, so packs
            // sharing a tag keep the newest-first order.
            var popularPremiumDrinkPacks = premiumDrinkPacks.Where(x => popularTags.Contains(x.Model.Tag)).OrderBy(x => popularTags.IndexOf(x.Model.Tag)).ToList();
            // Strips packs already taken by the relevant or popular groups, so what remains
            // becomes the other premium group; this runs only after both groups were copied out
            // with ToList.
            premiumDrinkPacks.RemoveAll(x => x.IsRelevant || x.IsNew || popularTags.Contains(x.Model.Tag));

            var expansionDrinkPacks = marketDrinkPacks.Where(x => x.Model.Type == DrinkPackType.Expansion).ToList();
            var freeDrinkPacks = marketDrinkPacks.Where(x => x.Model.Type == DrinkPackType.Free).ToList();

            // Each adapter call receives this view model as the store front for the pack view
            // models it creates.
            PremiumRelevantPacks = new ObservableCollection<PackViewModel>(StoreViewModelAdapter.ToViewModel(this, relevantPremiumDrinkPacks));
            PremiumPopularPacks = new ObservableCollection<PackViewModel>(StoreViewModelAdapter.ToViewModel(this, popularPremiumDrinkPacks));
            OtherPremiumPacks = new ObservableCollection<PackViewModel>(StoreViewModelAdapter.ToViewModel(this, premiumDrinkPacks));
            ExpansionPacks = new ObservableCollection<PackViewModel>(StoreViewModelAdapter.ToViewModel(this, expansionDrinkPacks));
            FreePacks = new ObservableCollection<PackViewModel>(StoreViewModelAdapter.ToViewModel(this, freeDrinkPacks));
            OwnedPacks = new ObservableCollection<PackViewModel>(StoreViewModelAdapter.ToViewModel(this, ownedDrinkPacks));
        }

        public void OnPackAcquired(PackViewModel drinkPack)
        {
            if (drinkPack == null)
                return;

            if (drinkPack.DrinkPack.Type == DrinkPackType.Premium)
            {
                // Relevant is checked before popular; if neither holds the pack, Remove on the
                // other group just returns false and nothing changes.
                if (PremiumRelevantPacks.Contains(drinkPack))
                {
                    PremiumRelevantPacks.Remove(drinkPack);
                    // The Has* and derived flags are computed from counts, so they need explicit
                    // notices; the collections only report their own changes.
                    OnPropertyChanged(nameof(HasPremiumRelevantPacks));
                }
                else if (PremiumPopularPacks.Contains(drinkPack))
                {
                    PremiumPopularPacks.Remove(drinkPack);
                    OnPropertyChanged(nameof(HasPremiumPopularPacks));
                }
                else
                {
                    OtherPremiumPacks.Remove(drinkPack);
                    OnPropertyChanged(nameof(HasOtherPremiumPacks));
                }

                OnPropertyChanged(nameof(DoPremiumCategoriesNeedLabels));
                OnPropertyChanged(nameof(ShowPremiumEmptyView));
            }
            else if (drinkPack.DrinkPack.Type == DrinkPackType.Expansion)
            {
                // Expansion and free groups have no computed flags, so only the removal is needed.
                ExpansionPacks.Remove(drinkPack);
            }
            else if (drinkPack.DrinkPack.Type == DrinkPackType.Free)
            {
                FreePacks.Remove(drinkPack);
            }

            // Packs of any other type also reach here and are appended to the end of OwnedPacks.
            OwnedPacks.Add(drinkPack);
        }
    }
}
