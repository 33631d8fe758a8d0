/*
 * Wraps packs, BarBack models and descriptions in FilterItemViewModel objects, one per item in
 * source order. Each item is paired with a key: a pack's ContextKey, a model's ID or a
 * description's Tag.
 */
using System.Collections.Generic;
using System.Linq;

using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Laboratory.Description;
using BarBack.Page.Recipe.List.Filter;

namespace BarBack.Common.Adapter
{
    /// <summary>
    /// Makes the filter chips; each chip's UID is what the DrinkFilter is given when it is checked
    /// </summary>
    public static class FilterViewModelAdapter
    {
        public static List<FilterItemViewModel<IDrinkPack>> ToViewModel(this List<IDrinkPack> drinkPacks)
        {
            // The ContextKey is the form DrinkFilter.AddInclusivePack(IEnumerable<string>) takes.
            return drinkPacks.Select(x => new FilterItemViewModel<IDrinkPack>(x.ContextKey, x)).ToList();
        }

        public static List<FilterItemViewModel<IBarBackModel>> ToViewModel(this List<IBarBackModel> models)
        {
            // The ID matches DrinkFilter's int-ID adders, such as AddInclusiveType and
            // AddInclusiveColor.
            return models.Select(x => new FilterItemViewModel<IBarBackModel>(x.ID, x)).ToList();
        }

        public static List<FilterItemViewModel<RangedDescription>> ToViewModel(this List<RangedDescription> descriptions)
        {
            // Ranged and scored descriptions are both keyed by Tag.
            return descriptions.Select(x => new FilterItemViewModel<RangedDescription>(x.Tag, x)).ToList();
        }

        public static List<FilterItemViewModel<ScoredDescription>> ToViewModel(this List<ScoredDescription> descriptions)
        {
            return descriptions.Select(x => new FilterItemViewModel<ScoredDescription>(x.Tag, x)).ToList();
        }
    }
}
