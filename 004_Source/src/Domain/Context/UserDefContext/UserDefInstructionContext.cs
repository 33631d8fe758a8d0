/*
 * Wraps a user-defined instruction model so it can serve wherever the base instruction context is
 * expected. The model lives in the base class's InnerModel and is exposed through several
 * interface views. Glass, ingredient, activity and quantity are not stored here but looked up by
 * ID from shared flyweights on every read.
 */
using BarBack.Common;
using BarBack.Common.Enum;
using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Domain.Context.Base;
using BarBack.Domain.Context.BarBackContext;
using BarBack.Domain.Context.Interface;
using BarBack.Domain.Flyweight;
using BarBack.Domain.Flyweight.Interface;
using BarBack.Infrastructure;
using BarBack.Infrastructure.Interface;
using System.Diagnostics;

namespace BarBack.Domain.Context.UserDefContext
{
    [DebuggerDisplay("{Model.ID}: {Glass.Name} - {Activity.Name} {Quantity.Name} {Ingredient.Name} (Model.Order)")]
    public class UserDefInstructionContext : BaseInstructionContext, IContext<IUserDefModel>, IWithID, IUserDefContext<IUserDefModel>, IUserDefContext<UserDefInstruction>, IContext<UserDefInstruction>
    {
        #region BaseInstructionContext abstract property implementations

        /// <summary>
        /// Looks up GlassID afresh on each access with no caching, so the result follows whatever
        /// ID the model holds at read time.
        /// </summary>
        public override BarBackGlassContext Glass => FlyweightManager.GetContextFlyweight<BarBackGlassContext, BarBackGlass>().GetByID(Model.GlassID);

        public override BarBackIngredientContext Ingredient => FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>().GetByID(Model.IngredientID);

        /// <summary>
        /// Activity and quantity come from the plain BarBack flyweights as bare models, unlike
        /// glass and ingredient, which come back wrapped in contexts.
        /// </summary>
        public override BarBackActivity Activity => FlyweightManager.GetBarBackFlyweight<BarBackActivity>().GetByID(Model.ActivityID);

        public override BarBackQuantity Quantity => FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByID(Model.QuantityID);

        #endregion

        #region Conversion

        /// <summary>
        /// Lets this context be passed where a UserDefInstruction is required, handing back the
        /// wrapped model itself.
        /// </summary>
        public static implicit operator UserDefInstruction(UserDefInstructionContext i)
        {
            return i.Model;
        }

        #endregion

        #region Constructor

        public UserDefInstructionContext()
            : base()
        {
        }

        public UserDefInstructionContext(UserDefInstruction i)
            : this()
        {
            Model = i;

            // Runs after Model is assigned, so it works against the supplied instruction; the
            // parameterless constructor skips it.
            DetermineHasIgnored();
        }

        #endregion

        #region Interface implementations

        #region IContext

        /// <summary>
        /// The private setter means only the constructor assigns it.
        /// </summary>
        public UserDefInstruction Model { get => (UserDefInstruction)InnerModel; private set => InnerModel = value; }

        IUserDefModel IContext<IUserDefModel>.Model => Model;

        UserDefInstruction IContext<UserDefInstruction>.Model => Model;

        /// <summary>
        /// Returns the user-defined instruction flyweight, not the BarBack ones used above.
        /// </summary>
        public override IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();
        }
        #endregion

        #endregion
    }
}
