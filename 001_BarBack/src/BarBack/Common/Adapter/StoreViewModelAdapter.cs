using System.Collections.Generic;
using System.Linq;

using BarBack.Core.Context.BarBackContext;
using BarBack.Page.Store;

namespace BarBack.Common.Adapter
{
    /// <summary>
    /// Makes the view models of the drink packs a store front shows
    /// </summary>
    public static class StoreViewModelAdapter
    {
        public static List<PackViewModel> ToViewModel(IDrinkPackStoreFront storeFront, List<BarBackDrinkPackContext> drinkPacks)
        {
            return drinkPacks.Select(x => new PackViewModel(storeFront, x)).ToList();
        }
    }
}
