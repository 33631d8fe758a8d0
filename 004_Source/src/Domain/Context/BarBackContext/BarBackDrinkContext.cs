/*
 * Wraps a loaded BarBackDrink record as a drink context. Its type, color, temperature and drink
 * pack are resolved by ID through FlyweightManager lookups each time they are read. Instructions
 * are built once: instruction records matched on this drink's ID are sorted by Order, wrapped in
 * BarBackInstructionContext objects and cached. BaseDrinkContext reads those instructions for the
 * serving glass, score set and component counts, so the first of those reads also triggers the
 * instruction lookup. Model only casts back the record held in the base's InnerModel.
 */
using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Domain.Context.Base;
using BarBack.Domain.Context.Interface;
using BarBack.Domain.Drink;
using BarBack.Domain.Drink.Interface;
using BarBack.Domain.Flyweight;
using BarBack.Domain.Flyweight.Definition;
using BarBack.Domain.Flyweight.Interface;
using BarBack.Infrastructure.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BarBack.Domain.Context.BarBackContext
{
    [DebuggerDisplay("{Model.Name} ({ContextKey})")]
    public class BarBackDrinkContext : BaseDrinkContext, IContext<IBarBackModel>, IWithID, IBarBackContext<IBarBackModel>, IBarBackContext<BarBackDrink>, IContext<BarBackDrink>
    {
        #region Fields

        /// <summary>
        /// Cache for the built instruction list. It is null until Instructions is first read and is
        /// not cleared anywhere in this class.
        /// </summary>
        private DrinkInstructions m_Instructions;

        #endregion

        #region Abstract properties implementations


        public override DrinkInstructions Instructions
        {
            get
            {
                if (m_Instructions == null)
                {
                    List<BarBackInstruction> instructions = null;
                    BarBackFlyweight<BarBackInstruction> fw = FlyweightManager.GetBarBackFlyweight<BarBackInstruction>();

                    // A lookup key built from this drink's ID, which GetByObject uses to find the
                    // instruction records belonging to the drink.
                    BarBackInstruction lk = new BarBackInstruction(ID);
                    instructions = fw.GetByObject(lk);
                    // Sorting by Order puts the final step last, which is the instruction
                    // BaseDrinkContext reads for the serving glass. The null-conditional keeps a
                    // null lookup result null, so the next check can replace it.
                    instructions = instructions?.OrderBy(x => x.Order).ToList();

                    // When no instructions match, an empty DrinkInstructions is cached rather than
                    // null, so callers can still enumerate it.
                    if (instructions == null)
                    {
                        instructions = new List<BarBackInstruction>();
                    }

                    var list = new List<IDrinkInstruction>();

                    foreach (BarBackInstruction i in instructions)
                    {
                        list.Add(new BarBackInstructionContext(i));
                    }

                    m_Instructions = new DrinkInstructions(list);
                }
                return m_Instructions;
            }
        }

        public override DateTime DateAdded
        {
            get
            {
                var result = Model.Timestamp;
                // For a store pack the user owns, the date returned is the pack's ownership
                // timestamp instead of the drink record's own timestamp. The cast requires
                // store-item packs to implement IUserCanOwn.
                if (DrinkPack.IsStoreItem && ((IUserCanOwn)DrinkPack).IsOwnedByUser) result = DrinkPack.UserData.IsOwnedByUserTimestamp;
                return result;
            }
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Lets the context be passed wherever a BarBackDrink is expected. A null d throws here.
        /// </summary>
        public static implicit operator BarBackDrink(BarBackDrinkContext d)
        {
            return d.Model;
        }

        #endregion

        #region Constructors

        public BarBackDrinkContext()
            : base()
        {
        }

        #endregion

        #region Interface implementations

        public override string AltNames => Model.AltNamesFlattened;
        /// <summary>
        /// Type, Color and Temperature are not cached. Each read looks up the flyweight by the
        /// matching ID on the model.
        /// </summary>
        public override BarBackDrinkType Type => FlyweightManager.GetBarBackFlyweight<BarBackDrinkType>().GetByID(Model.DrinkTypeID);
        public override BarBackDrinkColor Color => FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>().GetByID(Model.DrinkColorID);
        public override BarBackDrinkTemp Temperature => FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>().GetByID(Model.DrinkTempID);

        #region IDrink properties

        /// <summary>
        /// DateAdded reads IsStoreItem and UserData from this pack.
        /// </summary>
        public override IDrinkPack DrinkPack => FlyweightManager.GetContextFlyweight<BarBackDrinkPackContext, BarBackDrinkPack>().GetByID(Model.DrinkPackID);

        #endregion

        #region IContext, IWithID members

        /// <summary>
        /// Built from the BarBack prefix and the numeric ID. The base class uses this key to look
        /// up UserData.
        /// </summary>
        public override string ContextKey => $"{Constants.CONTEXT_KEY_BARBACK_PREFIX}{base.ID}";

        public BarBackDrink Model
        {
            get { return (BarBackDrink)InnerModel; }
            private set { InnerModel = value; }
        }


        /// <summary>
        /// The explicit interface views all return the same typed Model.
        /// </summary>
        IBarBackModel IContext<IBarBackModel>.Model => Model;

        BarBackDrink IContext<BarBackDrink>.Model => Model;

        public override IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackDrink>();
        }
        #endregion

        #endregion
    }
}
