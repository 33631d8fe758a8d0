/*
 * Declares a read-only view of one drink instruction step. It exposes the glass and ingredient,
 * each in a best and a plain form, along with the activity and quantity. It also carries flags for
 * what the user has ignored and the underlying context and model.
 */
using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Domain.Context.BarBackContext;
using BarBack.Domain.Context.Interface;

namespace BarBack.Domain.Drink.Interface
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
