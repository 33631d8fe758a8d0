/*
 * Presents a user-defined instruction record as an instruction context. The record's glass,
 * ingredient, activity and quantity IDs are resolved through FlyweightManager each time they are
 * read. The base class derives the best components, ignore flags and missing count from these.
 * Both ways of setting the model also compute the ignore flags.
 */
using BarBack.Common.Interface;
using BarBack.Core.Context.Base;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDefModel;
using BarBack.Storage.Database.Record;
using System.Diagnostics;

namespace BarBack.Core.Context.UserDefContext
{
    //This is the UserDefInstruction's context (model controller!)
    //All parsing and access of a UserDefInstruction or its children should funnel through this class
    [DebuggerDisplay("{Model.ID}: {Glass.Name} - {Activity.Name} {Quantity.Name} {Ingredient.Name} (Model.Order)")]
    public class UserDefInstructionContext : BaseInstructionContext, IContext<IUserDefModel>, IUserDefContext<UserDefInstruction>
    {
        #region IDrinkInstruction

        //Pull associated components from flyweight
        public override BarBackGlassContext Glass { get { return FlyweightManager.GetContextFlyweight<BarBackGlassContext, BarBackGlass>().GetByID(Model.GlassID); } }
        /// <summary>
        /// Each read fetches the component again by the record's ID, so nothing is cached on this
        /// object.
        /// </summary>
        public override BarBackIngredientContext Ingredient { get { return FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>().GetByID(Model.IngredientID); } }

        public override BarBackActivity Activity { get { return FlyweightManager.GetBarBackFlyweight<BarBackActivity>().GetByID(Model.ActivityID); } }
        public override BarBackQuantity Quantity { get { return FlyweightManager.GetBarBackFlyweight<BarBackQuantity>().GetByID(Model.QuantityID); } }

        #endregion
        #region Operators

        //Define model accessibility
        public static implicit operator UserDefInstruction(UserDefInstructionContext i) { return i.Model; }

        #endregion
           
        #region Constructors

        /// <summary>
        /// Model stays null until LoadFromDatabaseRecord assigns it, and that method also sets the
        /// ignore flags.
        /// </summary>
        public UserDefInstructionContext() : base() { }

        internal UserDefInstructionContext(UserDefInstruction i) : base()
        {
            // Model must be assigned first, because DetermineHasIgnored reads Activity and
            // Ingredient, which look up their IDs on Model.
            Model = i;
            DetermineHasIgnored();
        }

        #endregion

        #region IContext
        /// <summary>
        /// Typed view of the base class's InnerModel. The cast throws InvalidCastException if the
        /// loaded record is some other model.
        /// </summary>
        public new UserDefInstruction Model
        {
            get
            {
                return (UserDefInstruction)InnerModel;
            }
            private set
            {
                InnerModel = value;
            }
        }
        IUserDefModel IContext<IUserDefModel>.Model
        {
            get
            {
                return Model;
            }
        }
        UserDefInstruction IContext<UserDefInstruction>.Model
        {
            get
            {
                return Model;
            }
        }
        /// <summary>
        /// Names the user-defined flyweight that holds UserDefInstruction records.
        /// </summary>
        public override IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();
        }
        #endregion
    }
}
