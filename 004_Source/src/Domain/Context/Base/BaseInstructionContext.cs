/*
 * Shared base for instruction contexts. Subclasses resolve the recipe's glass, ingredient,
 * activity and quantity, and this class adds the best-match glass and ingredient from
 * RelationLaboratory plus per-step ignore flags. DetermineHasIgnored must run after the model is
 * available, because it reads Activity and Ingredient. LoadFromDatabaseRecord calls it after
 * setting InnerModel. Unlike the drink-level count, MissingComponentsToCreate is recomputed on
 * every read.
 */
using System;

using BarBack.Core.Model.BarBackModel;
using BarBack.Domain.Drink.Interface;
using BarBack.Domain.Context.Interface;
using BarBack.Infrastructure;
using BarBack.Infrastructure.Interface;
using BarBack.Domain.Context.UserDefContext;
using BarBack.Domain.Context.BarBackContext;
using BarBack.Domain.Flyweight.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Domain.Laboratory;
using BarBack.Common;
using BarBack.Common.Interface;

namespace BarBack.Domain.Context.Base
{
    public abstract class BaseInstructionContext : IContext<IModel>, IWithID, IDatabaseRecordLoadable, IDrinkInstruction, IUserCanCreate
    {
        #region Abstract properties

        public abstract BarBackGlassContext Glass { get; }

        public abstract BarBackIngredientContext Ingredient { get; }

        public abstract BarBackActivity Activity { get; }

        public abstract BarBackQuantity Quantity { get; }

        #endregion

        public abstract IFlyweight GetModelFlyweight();


        /// <summary>
        /// Recomputed on every read, and may return a substitute for Glass.
        /// </summary>
        public BarBackGlassContext BestGlass => RelationLaboratory.GetBestGlass(this);

        public BarBackIngredientContext BestIngredient => RelationLaboratory.GetBestIngredient(this);


        protected IModel InnerModel { get; set; }


        /// <summary>
        /// Set only by DetermineHasIgnored, so both flags stay false until it runs.
        /// </summary>
        public bool GlassUserHasIgnored { get; private set; }

        public bool IngredientUserHasIgnored { get; private set; }


        #region IDrinkInstruction properties

        IContext<IModel> IDrinkInstruction.Context => this;

        IModel IDrinkInstruction.Model => InnerModel;

        #endregion

        protected BaseInstructionContext()
            : base()
        {
        }

        public bool UserCanCreate => MissingComponentsToCreate == 0;

        public int MissingComponentsToCreate
        {
            get
            {
                int r = 0;
                // Glass and ingredient each add at most one, so the result is 0, 1 or 2.
                if (GlassUserHasIgnored == false && BestGlass.IsOwnedByUser == false) r++;
                if (IngredientUserHasIgnored == false && BestIngredient.IsOwnedByUser == false) r++;
                return r;
            }
        }

        #region IContext, IWithID members

        public int ID => ((IWithID)InnerModel).ID;

        IModel IContext<IModel>.Model => InnerModel;

        public void LoadFromDatabaseRecord(IDatabaseRecord dbr)
        {
            InnerModel = (IModel)dbr;
            DetermineHasIgnored();
        }
        #endregion

        protected void DetermineHasIgnored()
        {
            // Glass ignoring follows the preference value at the moment of this call.
            GlassUserHasIgnored = PreferenceManager.DoesInStockIgnoreGlasses;

            string tag = Activity.Tag;
            // The ingredient is ignored if it is hidden from the manager, or if garnish ignoring
            // is on and the step is a rim or a garnish. Equals compares ordinally and is
            // case-sensitive.
            IngredientUserHasIgnored = ((!Ingredient.Model.IsVisibleInManager) ||
                (PreferenceManager.DoesInStockIgnoreGarnishes && (tag.Equals(BarBackActivity.TAG_RIM) || tag.Equals(BarBackActivity.TAG_GARNISH))));
        }
    }
}
