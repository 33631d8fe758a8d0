/*
 * Wraps a user-defined drink model in the drink context API that BaseDrinkContext defines, so user
 * drinks can be handled alongside other drink contexts. The lookup properties resolve the model's
 * type, color, temperature and drink pack IDs through FlyweightManager flyweights on every read.
 * The instruction list is built from the user-defined instruction flyweight once and then cached
 * in a field. The context key joins a prefix with the model ID, and an implicit conversion hands
 * back the underlying UserDefDrink.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BarBack.Core.Context.Base;
using BarBack.Core.Context.Interface;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;

namespace BarBack.Core.Context.UserDefContext
{
    /// <summary>
    /// Context class for managing a BarBack User Defined Drink
    /// </summary>
    [DebuggerDisplay("{Model.Name} ({ContextKey})")]
    public class UserDefDrinkContext : BaseDrinkContext, IUserDefContext<IUserDefModel>, IUserDefContext<UserDefDrink>
    {
        #region PROPERTIES

        public static string CONTEXTKEY_PREFIX = "u";
        /// <summary>
        /// Cached instruction list. It stays null until the first read of Instructions builds it,
        /// unless the constructor was given a list.
        /// </summary>
        private DrinkInstructions m_Instructions;
        public override DrinkInstructions Instructions
        {
            get
            {

                // Built only once: later reads return the cached object, so instructions stored
                // for this drink after the first read are not seen through this context.
                if (m_Instructions == null)
                {
                    List<UserDefInstruction> unsorted = null;

                    var flyweight = FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();

                    // The flyweight is queried with an instruction built from this drink's ID.
                    var obj = new UserDefInstruction(ID);

                    unsorted = flyweight.GetByObject(obj);

                    // Sorted by each instruction's Order so the steps come out in sequence; for
                    // example, Orders 3, 1, 2 become 1, 2, 3.
                    unsorted = unsorted.OrderBy(x => x.Order).ToList();

                    if (unsorted == null)
                        unsorted = flyweight.GetByID(unsorted.Select(x => x.ID).ToList());

                    List<IDrinkInstruction> result = new List<IDrinkInstruction>();

                    // Each model is wrapped in its own instruction context, keeping the sorted
                    // order.
                    foreach (var m in unsorted)
                    {
                        result.Add(new UserDefInstructionContext(m));
                    }

                    m_Instructions = new DrinkInstructions(result);
                }

                return m_Instructions;
            }
        }

        /// <summary>
        /// The date a user drink was added comes from the model's Timestamp.
        /// </summary>
        public override DateTime DateAdded => Model.Timestamp;
        #endregion

        #region OPERATORS

        /// <summary>
        /// Lets a context be used wherever a UserDefDrink is expected by returning the model behind
        /// it.
        /// </summary>
        public static implicit operator UserDefDrink(UserDefDrinkContext d)
        {
            return d.Model;
        }

        #endregion

        #region CONSTRUCTORS

        public UserDefDrinkContext() { }

        public UserDefDrinkContext(UserDefDrink d, DrinkInstructions instr = null)
        {
            // Instructions passed here skip the flyweight lookup in Instructions; passing null
            // leaves that lookup to run on the first read.
            InnerModel = d;
            m_Instructions = instr;
        }

        #endregion

        #region BACKING PROPERTIES

        public override string AltNames => Model.AltName;
        /// <summary>
        /// Unlike Instructions, these lookups query the flyweight on every read and are not cached.
        /// </summary>
        public override BarBackDrinkType Type => FlyweightManager.GetBarBackFlyweight<BarBackDrinkType>().GetByID(Model.DrinkTypeID);
        public override BarBackDrinkColor Color => FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>().GetByID(Model.DrinkColorID);
        public override BarBackDrinkTemp Temperature => FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>().GetByID(Model.DrinkTempID);
        public override IDrinkPack DrinkPack => FlyweightManager.GetContextFlyweight<UserDefDrinkPackContext, UserDefDrinkPack>().GetByID(Model.DrinkPackID);
        /// <summary>
        /// The key is the prefix followed by the model ID; with prefix u and ID 42 it gives u42.
        /// </summary>
        public override string ContextKey => $"{CONTEXTKEY_PREFIX}{InnerModel.ID}";


        #endregion

        #region IUSERDEFCONTEXT BACKING

        /// <summary>
        /// Both interface views below return this same typed model, which is InnerModel cast to
        /// UserDefDrink.
        /// </summary>
        public UserDefDrink Model { get => (UserDefDrink)InnerModel; private set => InnerModel = value; }
        IUserDefModel IContext<IUserDefModel>.Model => Model;
        UserDefDrink IContext<UserDefDrink>.Model => Model;

        #endregion

        #region METHODS

        /// <summary>
        /// Points callers at the flyweight holding user-defined drink models.
        /// </summary>
        public override IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetUserDefFlyweight<UserDefDrink>();
        }
        #endregion
    }
}
