/*
 * Wraps glass and ingredient contexts in InventoryItemViewModel objects, one per context in list
 * order; a null list makes Select throw.
 */
using System.Collections.Generic;
using System.Linq;

using BarBack.Core.Context.BarBackContext;
using BarBack.Page.Inventory;

namespace BarBack.Common.Adapter
{
    /// <summary>
    /// Makes the inventory's item view models
    /// </summary>
    public static class InventoryViewModelAdapter
    {
        public static List<InventoryItemViewModel> ToViewModel(this List<BarBackGlassContext> glasses)
        {
            return glasses.Select(x => new InventoryItemViewModel(x)).ToList();
        }

        public static List<InventoryItemViewModel> ToViewModel(this List<BarBackIngredientContext> ingredients)
        {
            return ingredients.Select(x => new InventoryItemViewModel(x)).ToList();
        }
    }
}
