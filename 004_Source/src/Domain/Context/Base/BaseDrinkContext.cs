/*
 * Holds the behaviour shared by drink contexts, while subclasses supply the instructions, pack,
 * descriptive lookups and context key. The wrapped record lives in InnerModel, set by
 * LoadFromDatabaseRecord or by a subclass, and ID and the IDrink name are cast from it. The
 * serving glass and score set come from Instructions. A single pass over the instructions fills
 * both the missing-component count and the substitution count, and both are cached together on
 * whichever is read first. UserData is looked up by ContextKey on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BarBack.Common;
using BarBack.Common.Enum;
using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Score;
using BarBack.Domain.Context.BarBackContext;
using BarBack.Domain.Context.Interface;
using BarBack.Domain.Drink.Interface;
using BarBack.Domain.Drink;
using BarBack.Domain.Flyweight;
using BarBack.Domain.Flyweight.Definition;
using BarBack.Domain.Flyweight.Interface;
using BarBack.Domain.Laboratory;
using BarBack.Infrastructure;
using BarBack.Infrastructure.Interface;

namespace BarBack.Domain.Context.Base
{
    public abstract class BaseDrinkContext : IContext<IModel>, IWithID, IDatabaseRecordLoadable, IDrink, IUserCanCreate
    {
        #region Abstract properties

        public abstract DrinkInstructions Instructions { get; }

        public abstract IDrinkPack DrinkPack { get; }

        public abstract DateTime DateAdded { get; }

        public abstract string ContextKey { get; }

        public abstract string AltNames { get; }

        public abstract BarBackDrinkType Type { get; }

        public abstract BarBackDrinkColor Color { get; }

        public abstract BarBackDrinkTemp Temperature { get; }

        public abstract IFlyweight GetModelFlyweight();

        #endregion

        #region Fields

        /// <summary>
        /// Null means not yet computed. EvaluateInstructions sets both fields in the same call.
        /// </summary>
        private int? m_MissingComponentsToCreate;
        private int? m_SubstitutionsCount;

        #endregion

        #region IDrink properties

        /// <summary>
        /// The model must implement IWithName, or the cast throws InvalidCastException.
        /// </summary>
        string IDrink.Name => ((IWithName)InnerModel).Name;


        IContext<IModel> IDrink.Context => this;

        IModel IDrink.Model => InnerModel;

        public int SubstitutionsCount
        {
            get
            {
                // Reading either count evaluates both, so a later read of the other count reuses
                // the cached value.
                if (m_SubstitutionsCount == null) EvaluateInstructions();
                return (int)m_SubstitutionsCount;
            }
        }

        public string ToExportCode()
        {
            return DrinkDecoder.ToCode(this);
        }

        #endregion

        protected BaseDrinkContext()
            : base()
        {
        }

        protected IModel InnerModel { get; set; }

        /// <summary>
        /// Uses the last instruction, which in BarBackDrinkContext is the step with the highest
        /// Order. BestGlass comes from RelationLaboratory and can be a substitute.
        /// </summary>
        public BarBackGlassContext ServingGlass => Instructions[Instructions.Count - 1].BestGlass;

        /// <summary>
        /// Same final instruction, but returns the glass the recipe itself names.
        /// </summary>
        public BarBackGlassContext OriginalServingGlass => Instructions[Instructions.Count - 1].Glass;

        public ScoreSet ScoreSet => Instructions.ScoreSet;

        public UserDataDrink UserData
        {
            get
            {
                return FlyweightManager.GetUserDataFlyweight<UserDataDrink>().GetByContextKey(ContextKey);
            }
        }

        #region IWithID, IUserCanCreate, IDatabaseRecordLoadable members

        public int ID => ((IWithID)InnerModel).ID;

        IModel IContext<IModel>.Model => InnerModel;

        /// <summary>
        /// True only when every counted glass, ingredient and mixing tool is owned or ignored.
        /// </summary>
        public bool UserCanCreate => MissingComponentsToCreate == 0;

        public int MissingComponentsToCreate
        {
            get
            {
                if (m_MissingComponentsToCreate == null) EvaluateInstructions();
                return (int)m_MissingComponentsToCreate;
            }
        }

        void IDatabaseRecordLoadable.LoadFromDatabaseRecord(IDatabaseRecord dbr)
        {
            InnerModel = (IModel)dbr;
        }

        /// <summary>
        /// Components are counted once per distinct ID across all steps, so a glass used in three
        /// steps counts once.
        /// </summary>
        private void EvaluateInstructions()
        {
            // Both counts start at zero here, which also marks them as computed for the getters.
            m_MissingComponentsToCreate = 0;
            m_SubstitutionsCount = 0;
            var glasses = new List<int>();
            var ingredients = new List<int>();
            var bestglasses = new List<int>();
            var bestingredients = new List<int>();

            DrinkInstructions ins = Instructions;
            foreach (IDrinkInstruction i in ins)
            {
                var g = i.BestGlass;
                // Example: if the best glasses across the steps are 5, 5 and 7 and the user owns
                // only 7, glass 5 adds one missing component. The count is taken on its first
                // appearance, using that step's ignore flag.
                if (glasses.Contains(g.ID) == false)
                {
                    if (i.GlassUserHasIgnored == false && g.IsOwnedByUser == false) m_MissingComponentsToCreate++;
                    glasses.Add(g.ID);
                }

                // Here bg holds the recipe's Glass and g the best glass. Each distinct recipe
                // glass adds one substitution when, on its first step, the best glass has a
                // different ID.
                var bg = i.Glass;
                if (bestglasses.Contains(bg.ID) == false)
                {
                    if (g.ID != bg.ID) m_SubstitutionsCount++;
                    bestglasses.Add(bg.ID);
                }

                // Best ingredients follow the glass pattern: each distinct one that is neither
                // owned nor ignored adds one missing component.
                var ing = i.BestIngredient;
                if (ingredients.Contains(ing.ID) == false)
                {
                    if (i.IngredientUserHasIgnored == false && ing.IsOwnedByUser == false) m_MissingComponentsToCreate++;
                    ingredients.Add(ing.ID);
                }

                var bing = i.Ingredient;
                if (bestingredients.Contains(bing.ID) == false)
                {
                    // One substitution is counted per distinct recipe ingredient whose best match
                    // differs on its first step.
                    if (ing.ID != bing.ID) m_SubstitutionsCount++;
                    bestingredients.Add(bing.ID);
                }
            }

            // Mixed drinks also need a mixing tin and a mixing glass, unless in-stock checks
            // ignore glasses. Each unowned tool adds one, so having neither adds 2.
            if (ins.IsMixed && PreferenceManager.DoesInStockIgnoreGlasses == false)
            {
                BarBackFlyweight<BarBackGlass> rawglassfw = FlyweightManager.GetBarBackFlyweight<BarBackGlass>();
                ContextFlyweight<BarBackGlassContext, BarBackGlass> contextglassfw = FlyweightManager.GetContextFlyweight<BarBackGlassContext, BarBackGlass>();
                BarBackGlass tin, mixingglass;
                // Both tools are found by tag in the raw glass flyweight, and ownership is then
                // read from their contexts by ID.
                tin = rawglassfw.GetByTag(BarBackGlass.TAG_MIXING_TIN);
                mixingglass = rawglassfw.GetByTag(BarBackGlass.TAG_MIXING_GLASS);

                if (contextglassfw.GetByID(tin.ID).IsOwnedByUser == false) m_MissingComponentsToCreate++;
                if (contextglassfw.GetByID(mixingglass.ID).IsOwnedByUser == false) m_MissingComponentsToCreate++;
            }
        }

        #endregion
    }
}
