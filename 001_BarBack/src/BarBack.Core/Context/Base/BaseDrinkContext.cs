/*
 * Holds the drink behaviour shared by the BarBack and user-defined drink contexts. Derived classes
 * supply the instructions, pack, dates and lookup types, and this base derives the serving glass,
 * score set, user data and export code from them. A single pass over the instructions,
 * EvaluateInstructions, fills two counts at once: how many owned components are still missing and
 * how many substitutions were made. That pass runs on the first read of either count and is cached
 * for the life of the object. The inner model is set by LoadFromDatabaseRecord or by a derived
 * setter, and nearly every member reads it.
 */
using BarBack.Common.Interface;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.Interface;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Core.Score;
using BarBack.Storage;
using BarBack.Storage.Database.Record;
using System;
using System.Collections.Generic;

namespace BarBack.Core.Context.Base
{
    //Both UserDefDrinkContext and BarBackDrinkContext inherit from this class for their shared properties and methods

    //This has a bit of a lower,but wide, interface than the other contexts as a base for DrinkContext,
    //where most of this core data is more scoped to the particular derived types

    //Such as UserDefinedDrink wrapping access to a model, but the derived
    //*Context classes primarily working with UserDefDrinkPack, UserDefInstruction, and their children
    //(while still having a properties and method for working directly with the UserDefDrink model)
    //Or how BarBackDrink and BarBackDrink are prescribed a similar hierarchy,
    //but their constructors are still slightly different and the nature of their reads vs. their writes differ
    public abstract class BaseDrinkContext : IContext<IModel>, IWithID, IDatabaseRecordLoadable, IDrink, IUserCanCreate
    {
        #region Properties

        #region Required
        /// <summary>
        /// Derived contexts must supply these. Nearly everything computed below starts from
        /// Instructions.
        /// </summary>
        public abstract DrinkInstructions Instructions { get; }
        public abstract IDrinkPack DrinkPack { get; }

        public abstract DateTime DateAdded { get; }

        #endregion

        #region Optional

        public abstract string ContextKey { get; }
        public abstract string AltNames { get; }

        #region Types
        public abstract BarBackDrinkType Type { get; }
        public abstract BarBackDrinkColor Color { get; }
        public abstract BarBackDrinkTemp Temperature { get; }
        #endregion

        #endregion

        #endregion
        #region Methods

        #region IDrink

        /// <summary>
        /// ServingGlass is the final step's best glass after substitution, and OriginalServingGlass
        /// is the glass that step names. Both index Count - 1, so they depend on the instructions
        /// having at least one step in step order.
        /// </summary>
        public BarBackGlassContext ServingGlass { get { return Instructions[Instructions.Count - 1].BestGlass; } }
        public BarBackGlassContext OriginalServingGlass { get { return Instructions[Instructions.Count - 1].Glass; } }

        public abstract IFlyweight GetModelFlyweight();

        /// <summary>
        /// Scoring is passed straight through to the instruction set.
        /// </summary>
        public ScoreSet ScoreSet { get { return Instructions.ScoreSet; } }

        //Pull associated UserDataDrink from flyweight
        public UserDataDrink UserData { get { return FlyweightManager.GetUserDataFlyweight<UserDataDrink>().GetByContextKey(ContextKey); } }

        /// <summary>
        /// The explicit IDrink members read straight from InnerModel, so they need the model to be
        /// loaded.
        /// </summary>
        string IDrink.Name { get { return InnerModel.Name; } }
        IContext<IModel> IDrink.Context { get { return this; } }
        IModel IDrink.Model { get { return InnerModel; } }
        #endregion
        #region Substitutions

        /// <summary>
        /// Computed together with MissingComponentsToCreate. The first read of either fills both
        /// through EvaluateInstructions, so the cast after it never sees null.
        /// </summary>
        public int SubstitutionsCount
        {
            get
            {
                if (m_SubstitutionsCount == null)
                {
                    EvaluateInstructions();
                }
                return (int)m_SubstitutionsCount;
            }
        }

        #endregion
        #region Export

        /// <summary>
        /// Export encoding is handed off entirely to DrinkDecoder.ToCode, with this drink as input.
        /// </summary>
        public string ToExportCode()
        {
            return DrinkDecoder.ToCode(this);
        }

        #endregion

        #endregion
        #region Privates

        /// <summary>
        /// Null until LoadFromDatabaseRecord or a derived Model setter assigns it.
        /// </summary>
        protected IModel InnerModel { get; set; }
        /// <summary>
        /// Null means the instructions have not been evaluated yet. Nothing resets these fields, so
        /// results computed once stay fixed for this instance even if ownership or preferences
        /// change later.
        /// </summary>
        private int? m_MissingComponentsToCreate = null;
        private int? m_SubstitutionsCount = null;

        #endregion

        #region Common Methods

        #region IWithID

        public int ID { get { return InnerModel.ID; } }

        #endregion
        #region IContext

        IModel IContext<IModel>.Model { get { return InnerModel; } }

        #endregion
        #endregion

        #region Constructors

        protected BaseDrinkContext() : base() { }

        #endregion

        #region IUserCanCreate

        /// <summary>
        /// The drink counts as creatable only when no unignored component is missing, including the
        /// mixing tools for mixed drinks.
        /// </summary>
        public bool UserCanCreate { get { return (MissingComponentsToCreate == 0); } }
        public int MissingComponentsToCreate
        {
            get
            {
                if (m_MissingComponentsToCreate == null)
                {
                    EvaluateInstructions();
                }
                return (int)m_MissingComponentsToCreate;
            }
        }

        #endregion
        #region IDatabaseRecordLoadable
        /// <summary>
        /// Any record that does not implement IModel makes this cast throw InvalidCastException.
        /// </summary>
        void IDatabaseRecordLoadable.LoadFromDatabaseRecord(IDatabaseRecord dbr)
        {
            InnerModel = (IModel)dbr;
        }
        #endregion
        #region Helpers

        /// <summary>
        /// Counts a component as missing when it is neither owned nor ignored, and counts a
        /// substitution when the best component differs from the one the instruction names.
        /// </summary>
        private void EvaluateInstructions()
        {
            m_MissingComponentsToCreate = 0;
            m_SubstitutionsCount = 0;

            // The first two lists record best-component IDs already checked for ownership, and the
            // last two record named-component IDs already checked for substitution. This way a
            // component used in several steps is counted only once.
            List<int> glassIDs = new List<int>();
            List<int> ingredientIDs = new List<int>();
            List<int> glassesSubstituted = new List<int>();
            List<int> ingredientsSubstituted = new List<int>();

            DrinkInstructions instructions = Instructions;

            foreach (IDrinkInstruction instruction in instructions)
            {
                var genericGlass = instruction.BestGlass;
                // For example, if three steps all name glass 5 and the best glass for each is an
                // unowned glass 7, then missing rises by 1 once and substitutions rise by 1 once,
                // not three times each.
                if (!glassIDs.Contains(genericGlass.ID))
                {
                    if ((!instruction.GlassUserHasIgnored) && (!genericGlass.IsOwnedByUser))
                    {
                        m_MissingComponentsToCreate++;
                    }

                    glassIDs.Add(genericGlass.ID);
                }

                var instructionGlass = instruction.Glass;
                if(!glassesSubstituted.Contains(instructionGlass.ID))
                {
                    // A difference between the best glass and the named glass means a substitute
                    // is used.
                    if(genericGlass.ID != instructionGlass.ID)
                    {
                        m_SubstitutionsCount++;
                    }

                    glassesSubstituted.Add(instructionGlass.ID);
                }

                var genericIngrdient = instruction.BestIngredient;
                if (!ingredientIDs.Contains(genericIngrdient.ID))
                {
                    if ((!instruction.IngredientUserHasIgnored) && (!genericIngrdient.IsOwnedByUser))
                    {
                        m_MissingComponentsToCreate++;
                    }

                    ingredientIDs.Add(genericIngrdient.ID);
                }

                var instructionIngredient = instruction.Ingredient;
                if (!ingredientsSubstituted.Contains(instructionIngredient.ID))
                {
                    if (genericIngrdient.ID != instructionIngredient.ID)
                    {
                        m_SubstitutionsCount++;
                    }

                    ingredientsSubstituted.Add(instructionIngredient.ID);
                }
            }

            // Mixed drinks also need a mixing tin and a mixing glass, found by tag, unless
            // preferences ignore glasses. Each one the user lacks adds 1. For example, a mixed
            // drink missing one ingredient, whose user owns the tin but not the mixing glass, ends
            // with 2.
            if (instructions.IsMixed && !PreferenceManager.DoesInStockIgnoreGlasses)
            {
                BarBackFlyweight<BarBackGlass> bbgm = FlyweightManager.GetBarBackFlyweight<BarBackGlass>();
                ContextFlyweight<BarBackGlassContext, BarBackGlass> bbgcm = FlyweightManager.GetContextFlyweight<BarBackGlassContext, BarBackGlass>();

                BarBackGlass tin = bbgm.GetByTag(BarBackGlass.TAG_MIXING_TIN);
                BarBackGlass glass = bbgm.GetByTag(BarBackGlass.TAG_MIXING_GLASS);

                if (!bbgcm.GetByID(tin.ID).IsOwnedByUser)
                {
                    m_MissingComponentsToCreate++;
                }
                if (!bbgcm.GetByID(glass.ID).IsOwnedByUser)
                {
                    m_MissingComponentsToCreate++;
                }
            }
        }
        #endregion
    }
}
