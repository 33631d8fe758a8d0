/*
 * Describes one drink instruction: an activity with a quantity, an ingredient and a glass, the
 * best ingredient and best glass, flags for whether the user ignored the glass or the ingredient,
 * and the context and model behind it.
 */
using BarBack.Core.Context.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Context;
using BarBack.Common.Interface;

namespace BarBack.Core.Drink.Interface
{
    public interface IDrinkInstruction : IUserCanCreate
    {
        BarBackGlassContext BestGlass { get; }
        BarBackGlassContext Glass { get; }
        BarBackIngredientContext BestIngredient { get; }
        BarBackIngredientContext Ingredient { get; }
        BarBackActivity Activity { get; }
        BarBackQuantity Quantity { get; }
        bool GlassUserHasIgnored { get; }
        bool IngredientUserHasIgnored { get; }
        IContext<IModel> Context { get; }
        IModel Model { get; }
    }
}
