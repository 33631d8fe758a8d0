/*
 * Wraps one BarBack drink record and answers the drink interfaces by looking up its related data
 * through FlyweightManager flyweights, using IDs stored on the model. Those related values are its
 * type, color, temperature, pack and instructions. The model is set by the base class's
 * LoadFromDatabaseRecord, so every property here needs that load to have happened first.
 * Instructions are fetched on first read, sorted by step order, wrapped as
 * BarBackInstructionContext objects and cached. The context key, built from the "m" prefix and the
 * model ID, is the string the base class uses to find this drink's user data.
 */
using BarBack.Common.Interface;
using BarBack.Core.Context.Base;
using BarBack.Core.Context.Interface;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Storage.Database.Record;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BarBack.Core.Context.BarBackContext
{
    //This is the BarBackDrink's context (model controller!)
    //All parsing and access of a BarBackDrink or its children should funnel through this class
    [DebuggerDisplay("{Model.Name} ({ContextKey})")]
    public class BarBackDrinkContext : BaseDrinkContext, IContext<IBarBackModel>, IBarBackContext<IBarBackModel>, IBarBackContext<BarBackDrink>, IContext<BarBackDrink>
    {
        #region Constants
        /// <summary>
        /// Prefix for ContextKey: a model with ID 42 gets the key "m42". The base class looks up
        /// UserData by this key, so a different prefix would search under different keys.
        /// </summary>
        public new static string CONTEXTKEY_PREFIX = "m";
        #endregion

        #region IDrinkPack
        /// <summary>
        /// Cache for Instructions; it stays null until the first read builds it.
        /// </summary>
        private DrinkInstructions m_Instructions = null;
        public override DrinkInstructions Instructions
        {
            get
            {
                // The list is built only once per context object. Later reads return the cached
                // list without querying the flyweight again, so it shows the instruction records
                // as they were at first access.
                if(m_Instructions == null)
                {
                    //Currently the purpose of this layer is to connect the database models representing the instruction components
                    //and build instruction contexts from those. It could be cool to eventually integrate the interaction of the
                    //actual relation models into this layer and have the database/flyweight/model context hierarchy below the DrinkPack
                    //and its Instructions

                    //List all associated instructions
                    List<BarBackInstruction> instructionRecords = null;
                    BarBackFlyweight<BarBackInstruction> im = FlyweightManager.GetBarBackFlyweight<BarBackInstruction>();
                    // A lookup record carrying only this drink's ID is handed to GetByObject, and
                    // the records it returns become this drink's instructions.
                    BarBackInstruction ir = new BarBackInstruction(this.ID);
                    instructionRecords = im.GetByObject(ir);

                    // Sorting by Order puts the steps in recipe sequence. The base class treats
                    // the last instruction as the serving step, so this order decides which glass
                    // ServingGlass reports.
                    instructionRecords = instructionRecords.OrderBy(x => x.Order).ToList();

                    if (instructionRecords == null)
                    {
                        instructionRecords = im.GetByID(instructionRecords.Select(x => x.ID).ToList());
                    }

                    List<IDrinkInstruction> instructions = new List<IDrinkInstruction>();
                    foreach (var instruction in instructionRecords)
                    {
                        // Each record gets its own BarBackInstructionContext, which resolves that
                        // step's glass, ingredient, activity and quantity.
                        instructions.Add(new BarBackInstructionContext(instruction));
                    }
                    m_Instructions = new DrinkInstructions(instructions);
                }
                return m_Instructions;
            }
        }
        #endregion

        #region IDrink

        public override DateTime DateAdded
        {
            get
            {
                DateTime timestamp = this.Model.Timestamp;

                // Only a store pack the user owns replaces the date, with the time the pack became
                // owned. Every other case keeps the drink record's own timestamp.
                if (DrinkPack.IsStoreItem && DrinkPack.IsOwnedByUser)
                {
                    timestamp = DrinkPack.UserData.IsOwnedByUserTimestamp;
                }

                return timestamp;
            }
        }
        #endregion

        #region Operators

        //Define model accessibility
        public static implicit operator BarBackDrink(BarBackDrinkContext d) { return d.Model; }

        #endregion

        #region Constructors

        public BarBackDrinkContext() : base() { }

        #endregion

        #region IDrink
        public override string AltNames { get { return Model.AltNamesFlattened; } }

        #region Types

        /// <summary>
        /// Each of these is looked up by ID on every read rather than cached on this object.
        /// </summary>
        public override BarBackDrinkType Type { get { return FlyweightManager.GetBarBackFlyweight<BarBackDrinkType>().GetByID(Model.DrinkTypeID); } }
        public override BarBackDrinkColor Color { get { return FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>().GetByID(Model.DrinkColorID); } }
        public override BarBackDrinkTemp Temperature { get { return FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>().GetByID(Model.DrinkTempID); } }

        #endregion
        #endregion
        #region IDrinkPack

        //Controlled by where this drink was sourced from
        public override IDrinkPack DrinkPack { get { return FlyweightManager.GetContextFlyweight<BarBackDrinkPackContext, BarBackDrinkPack>().GetByID(Model.DrinkPackID); } }

        #endregion

        #region IKeyable
        //Generates context key for model uniqueness
        public override string ContextKey { get { return $"{CONTEXTKEY_PREFIX}{InnerModel.ID}"; } }
        #endregion

        #region IContext

        /// <summary>
        /// Typed view of the base class's InnerModel. The cast throws InvalidCastException if the
        /// loaded record is not a BarBackDrink.
        /// </summary>
        public new BarBackDrink Model
        {
            get
            {
                return (BarBackDrink)InnerModel;
            }
            private set
            {
                InnerModel = value;
            }
        }

        /// <summary>
        /// The explicit interface views all return the same typed Model, so callers get one object
        /// whichever interface they use.
        /// </summary>
        IBarBackModel IContext<IBarBackModel>.Model
        {
            get
            {
                return Model;
            }
        }
        BarBackDrink IContext<BarBackDrink>.Model
        {
            get
            {
                return Model;
            }
        }

        /// <summary>
        /// Names the flyweight that holds BarBackDrink records, the store this context's model
        /// belongs to.
        /// </summary>
        public override IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackDrink>();
        }
        #endregion
    }
}
