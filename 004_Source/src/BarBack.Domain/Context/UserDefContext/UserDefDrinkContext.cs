/*
 * Wraps a user-defined drink record as a drink context and resolves its related data through
 * shared flyweight stores. Type, color, temperature and pack are looked up by ID from those stores
 * on every read. The ordered instruction list is built once and cached. The same object exposes
 * its record through two IContext interfaces and an implicit conversion, and reports which
 * flyweight holds records of its kind.
 */
using BarBack.Common;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Domain.Context.Base;
using BarBack.Domain.Context.Interface;
using BarBack.Domain.Drink;
using BarBack.Domain.Drink.Interface;
using BarBack.Domain.Flyweight;
using BarBack.Domain.Flyweight.Definition;
using BarBack.Domain.Flyweight.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BarBack.Domain.Context.UserDefContext
{
    /// <summary>
    /// In the debugger each instance shows as the record's Name followed by its ContextKey.
    /// </summary>
    [DebuggerDisplay("{Model.Name} ({ContextKey})")]
    public class UserDefDrinkContext : BaseDrinkContext, IContext<IUserDefModel>, IUserDefContext<IUserDefModel>, IUserDefContext<UserDefDrink>, IContext<UserDefDrink>
    {
        #region ## Members
        /// <summary>
        /// Cached instruction list; null means it has not been loaded yet, and it is then built on
        /// the first read of Instructions. The second constructor can preset it.
        /// </summary>
        private DrinkInstructions m_Instructions;
        #endregion

        #region ## IContext

        public override DrinkInstructions Instructions
        {
            get
            {
                // Load the instructions
                if (m_Instructions == null)
                {
                    List<UserDefInstruction> instructions = null;

                    // Try to get instructions by its UserDefDrink object.
                    UserDefFlyweight<UserDefInstruction> flyweight = FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();
                    // A UserDefInstruction built from this context's ID serves as the lookup
                    // object for the flyweight's GetByObject search.
                    UserDefInstruction query = new UserDefInstruction(ID);
                    instructions = flyweight.GetByObject(query);
                    // Sorted ascending by Order so the steps come out in sequence, and OrderBy is
                    // stable, so equal Order values keep the store's order. Example: Orders 3, 1,
                    // 2 become 1, 2, 3.
                    instructions = instructions.OrderBy(x => x.Order).ToList();

                    // Build a list of DrinkInstructions from a list of UserDefInstruction.
                    List<IDrinkInstruction> list = new List<IDrinkInstruction>();
                    foreach (UserDefInstruction n in instructions)
                    {
                        // Each record is wrapped in its own context so the result holds
                        // IDrinkInstruction objects.
                        list.Add(new UserDefInstructionContext(n));
                    }

                    // Once cached, later changes in the instruction store are not seen by this
                    // instance.
                    m_Instructions = new DrinkInstructions(list);
                }

                return m_Instructions;
            }
        }

        public override DateTime DateAdded
        {
            get
            {
                return Model.Timestamp;
            }
        }
        #endregion

        #region ## Cast Operator

        /// <summary>
        /// Implicitly converts an instance of UserDefDrinkContext to UserDefDrink
        /// </summary>
        public static implicit operator UserDefDrink(UserDefDrinkContext d)
        {
            return d.Model;
        }
        #endregion

        #region ## Constructor

        public UserDefDrinkContext() :
            base()
        { }

        public UserDefDrinkContext(UserDefDrink d, DrinkInstructions instr = null) :
            base()
        {
            // The drink is stored in the base InnerModel, which Model and ContextKey read back.
            InnerModel = d;
            // A null instr leaves the list to be loaded lazily on first access.
            m_Instructions = instr;
        }
        #endregion

        #region ## Data

        public override string AltNames
        {
            get
            {
                return Model.AltName;
            }
        }

        public override BarBackDrinkType Type
        {
            get
            {
                /* *
                 * If type == null, user defined drink type, id == -1
                 * */
                return FlyweightManager.GetBarBackFlyweight<BarBackDrinkType>().GetByID(Model.DrinkTypeID);
            }
        }

        public override BarBackDrinkColor Color
        {
            get
            {
                // Resolved by ID from the shared color store on every read; nothing is cached on
                // this object, and the same holds for Temperature.
                return FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>().GetByID(Model.DrinkColorID);
            }
        }

        public override BarBackDrinkTemp Temperature
        {
            get
            {
                return FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>().GetByID(Model.DrinkTempID);
            }
        }

        public override IDrinkPack DrinkPack
        {
            get
            {
                // The pack comes from the context flyweight, so callers get a
                // UserDefDrinkPackContext rather than a raw pack record.
                return FlyweightManager.GetContextFlyweight<UserDefDrinkPackContext, UserDefDrinkPack>().GetByID(Model.DrinkPackID);
            }
        }

        /// <summary>
        /// Gets the context key
        /// </summary>
        public override string ContextKey
        {
            get
            {
                // Example: with model ID 42 the key is the user-defined prefix constant followed
                // by 42.
                return string.Format("{0}{1}", Constants.CONTEXT_KEY_USERDEF_PREFIX, InnerModel.ID);
            }
        }
        #endregion

        #region IContent

        public UserDefDrink Model
        {
            get
            {
                // The base class holds InnerModel as a general model; this cast returns it as a
                // UserDefDrink.
                return (UserDefDrink)InnerModel;
            }
            private set
            {
                InnerModel = value;
            }
        }

        /// <summary>
        /// The explicit interface members let the same instance satisfy both generic IContext
        /// shapes, each returning the same Model.
        /// </summary>
        IUserDefModel IContext<IUserDefModel>.Model
        {
            get
            {
                return Model;
            }
        }
        #endregion

        #region IContext
        UserDefDrink IContext<UserDefDrink>.Model
        {
            get
            {
                return Model;
            }
        }
        #endregion
        #region IUserDefContext

        public override IFlyweight GetModelFlyweight()
        {
            // Names the flyweight that stores UserDefDrink records, which is separate from the
            // UserDefInstruction store used for instructions.
            return FlyweightManager.GetUserDefFlyweight<UserDefDrink>();
        }
        #endregion
    }
}
