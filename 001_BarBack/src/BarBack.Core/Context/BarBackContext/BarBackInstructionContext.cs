/*
 * Wraps an instruction model, keeps it in the base class's InnerModel, and resolves the
 * instruction's glass, ingredient, activity and quantity by ID on each property read. Glass and
 * ingredient come back as contexts from context flyweights. Activity and quantity come back as
 * bare models from model flyweights. The internal constructor stores the model before calling
 * DetermineHasIgnored.
 */
using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Context.Base;
using BarBack.Core.Context.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;

using System.Diagnostics;

namespace BarBack.Core.Context.BarBackContext
{
    [DebuggerDisplay("{Model.ID}: {Glass.Name} - {Activity.Name} {Quantity.Name} {Ingredient.Name} (Model.Order)")]
    public class BarBackInstructionContext : BaseInstructionContext, IContext<IBarBackModel>, IBarBackContext<IBarBackModel>, IBarBackContext<BarBackInstruction>, IContext<BarBackInstruction>
    {
        public override BarBackGlassContext Glass
        {
            get
            {
                // Looked up on every read; a new flyweight call is made each time, with nothing
                // stored on this context.
                var f = FlyweightManager.GetContextFlyweight<BarBackGlassContext, BarBackGlass>();
                return f.GetByID(Model.GlassID);
            }
        }

        public override BarBackIngredientContext Ingredient
        {
            get
            {
                var f = FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>();
                return f.GetByID(Model.IngredientID);
            }
        }

        public override BarBackActivity Activity
        {
            get
            {
                // Unlike Glass and Ingredient, this returns a plain model rather than a context.
                var f = FlyweightManager.GetBarBackFlyweight<BarBackActivity>();
                return f.GetByID(Model.ActivityID);
            }
        }

        public override BarBackQuantity Quantity
        {
            get
            {
                var f = FlyweightManager.GetBarBackFlyweight<BarBackQuantity>();
                return f.GetByID(Model.QuantityID);
            }
        }

        /// <summary>
        /// Lets the context be passed where a BarBackInstruction is expected; a null context throws
        /// because i.Model is read.
        /// </summary>
        public static implicit operator BarBackInstruction(BarBackInstructionContext i)
        {
            return i.Model;
        }

        public BarBackInstructionContext()
        {
        }

        internal BarBackInstructionContext(BarBackInstruction i)
        {
            // The model is assigned first so that DetermineHasIgnored runs with it in place.
            InnerModel = i;

            DetermineHasIgnored();
        }

        #region IBarBackContext

        public BarBackInstruction Model
        {
            get
            {
                // Throws InvalidCastException if InnerModel holds anything other than a
                // BarBackInstruction.
                return (BarBackInstruction)InnerModel;
            }
            private set
            {
                InnerModel = value;
            }
        }

        IBarBackModel IContext<IBarBackModel>.Model
        {
            get
            {
                return Model as IBarBackModel;
            }
        }

        BarBackInstruction IContext<BarBackInstruction>.Model
        {
            get
            {
                return Model as BarBackInstruction;
            }
        }

        /// <summary>
        /// Overrides the base so that callers get the flyweight that stores instruction models.
        /// </summary>
        public override IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackInstruction>();
        }

        #endregion // IBarBackContext
    }
}
