using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Storage.Database.Record;
using BarBack.Common.Interface;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Core.Context.Interface;
using BarBack.Laboratory;
using BarBack.Storage;

namespace BarBack.Core.Context.Base
{
    //Both UserDefInstructionContext and BarBackInstructionContext inherit from this class for their shared properties and methods

    //Includes a wide, but shallow, interface as a base for InstructionContext,
    //where it's mostly read functions

    //Such as UserDefinedInstruction wrapping access to a model, but the derived
    //*Context classes primarily working with models for the Glass, Ingredient,
    //Activity, and Quantity, instead of the UserDefInstruction's
    //Or how BarBackInstruction and BarBackInstruction are prescribed a similar hierarchy,
    //but their constructors are still slightly different and the nature of their reads vs. their writes differs
    public abstract class BaseInstructionContext : IContext<IModel>, IWithID, IDatabaseRecordLoadable, IDrinkInstruction, IUserCanCreate
    {
        #region Properties

        public abstract BarBackGlassContext Glass { get; }
        public abstract BarBackIngredientContext Ingredient { get; }

        public abstract BarBackActivity Activity { get; }
        public abstract BarBackQuantity Quantity { get; }

        /// <summary>
        /// Resolved through RelationLaboratory on every access. It can differ from Glass, and that
        /// difference is what counts as a substitution.
        /// </summary>
        public BarBackGlassContext BestGlass { get { return RelationLaboratory.GetBestGlass(this); } }
        public BarBackIngredientContext BestIngredient { get { return RelationLaboratory.GetBestIngredient(this); } }

        public bool GlassUserHasIgnored { get; private set; }
        public bool IngredientUserHasIgnored { get; private set; }

        #endregion

        #region Methods
        public abstract IFlyweight GetModelFlyweight();

        #region IUserCanCreate

        public bool UserCanCreate { get { return (MissingComponentsToCreate == 0); } }
        /// <summary>
        /// Recomputed on each read, never cached, and always between 0 and 2.
        /// </summary>
        public int MissingComponentsToCreate
        {
            get
            {
                int ret = 0;

                if ((!GlassUserHasIgnored) && (!BestGlass.IsOwnedByUser))
                {
                    ret++;
                }
                if ((!IngredientUserHasIgnored) && (!BestIngredient.IsOwnedByUser))
                {
                    ret++;
                }

                return ret;
            }
        }

        #endregion
        #endregion

        #region Privates

        protected IModel InnerModel { get; set; }

        #endregion

        #region Common Methods

        #region IDrinkInstruction

        IContext<IModel> IDrinkInstruction.Context { get { return this; } }
        IModel IDrinkInstruction.Model { get { return InnerModel; } }

        #endregion

        #region IWithID

        public int ID { get { return InnerModel.ID; } }

        #endregion

        #region IContext

        IModel IContext<IModel>.Model { get { return InnerModel; } }

        #endregion

        #region IDatabaseRecordLoadable
        /// <summary>
        /// The model must be set before DetermineHasIgnored, which reads Activity and Ingredient
        /// from it.
        /// </summary>
        public void LoadFromDatabaseRecord(IDatabaseRecord dbr)
        {
            InnerModel = (IModel)dbr;

            DetermineHasIgnored();
        }

        /// <summary>
        /// The flags are snapshots taken at load or construction. Preference changes after that are
        /// not seen until this runs again.
        /// </summary>
        protected void DetermineHasIgnored()
        {
            GlassUserHasIgnored = PreferenceManager.DoesInStockIgnoreGlasses;

            string activityTag = (Activity.Tag);
            // The ingredient is ignored if it is hidden in the manager, or if garnishes are
            // ignored and the step's activity is a rim or garnish.
            IngredientUserHasIgnored = (!Ingredient.Model.IsVisibleInManager) || (PreferenceManager.DoesInStockIgnoreGarnishes && (activityTag.Equals(BarBackActivity.TAG_RIM) || activityTag.Equals(BarBackActivity.TAG_GARNISH)));
        }
        #endregion
        #endregion

        #region Constructors

        protected BaseInstructionContext() : base() { }

        #endregion

    }
}
