/*
 * Represents a user-defined drink pack as an IDrinkPack, wrapping a UserDefDrinkPack record loaded
 * through LoadFromDatabaseRecord. Its pack metadata is fixed: always Custom, never a store item,
 * always released and always owned by the user. User data is looked up by a context key made from
 * the "u" prefix and the model ID.
 */
using BarBack.Common.Interface;
using BarBack.Core.Context.Interface;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Storage.Database.Record;
using System;
using System.Diagnostics;
using BarBack.Common.Enum;

namespace BarBack.Core.Context.UserDefContext
{
    //This is the UserDefDrinkPack's context (model controller!)
    //All parsing and access of a UserDefDrinkPack or its UserDefinedDrink + UserDefInstruction object should funnel through this class
    [DebuggerDisplay("{Model.Name} ({ContextKey})")]
    public class UserDefDrinkPackContext : IContext<IModel>, IWithID, IContext<IUserDefModel>, IUserDefContext<IUserDefModel>, IUserDefContext<UserDefDrinkPack>, IContext<UserDefDrinkPack>, IDatabaseRecordLoadable, IDrinkPack, IUserCanOwn, IWithName
    {
        #region Constants
        //Disambiguate keys between BarBack and UserDefined
        public new static string CONTEXTKEY_PREFIX = "u";
        #endregion

        #region Properties

        //Access associated UserDataDrink through flyweight
        public UserDataDrinkPack UserData { get { return FlyweightManager.GetUserDataFlyweight<UserDataDrinkPack>().GetByContextKey(ContextKey); } }

        #endregion

        //Define model accessibility
        public static implicit operator UserDefDrinkPack(UserDefDrinkPackContext d) { return d.Model; }

        #region Constructors

        /// <summary>
        /// Leaves Model null. LoadFromDatabaseRecord must run before ID, ContextKey, UserData or
        /// any interface member that reads Model.
        /// </summary>
        public UserDefDrinkPackContext() : base() { }

        #endregion

        #region IKeyable

        //Generates context key for model uniqueness
        public string ContextKey { get { return $"{CONTEXTKEY_PREFIX}{Model.ID}"; } }

        #endregion

        #region IDrinkPack
        /// <summary>
        /// The IDrinkPack members are explicit, so they can only be reached through an IDrinkPack
        /// reference.
        /// </summary>
        IContext<IModel> IDrinkPack.Context { get { return this; } }
        IModel IDrinkPack.Model { get { return Model; } }

        DateTime IDrinkPack.Timestamp { get { return Model.Timestamp; } }

        /// <summary>
        /// A user-defined pack always reports Custom, whatever the record holds.
        /// </summary>
        DrinkPackType IDrinkPack.Type { get { return DrinkPackType.Custom; } }

        string IDrinkPack.Description { get { return Model.Description; } }
        string IDrinkPack.Subdescription { get { return Model.Subdescription; } }

        /// <summary>
        /// Fixed flags: never a store item, never new or relevant, always released. ProductID below
        /// is always empty, since nothing here is bought.
        /// </summary>
        bool IDrinkPack.IsStoreItem { get { return false; } }
        bool IDrinkPack.IsNew { get { return false; } }
        bool IDrinkPack.IsReleased { get { return true; } }
        bool IDrinkPack.IsRelevant { get { return false; } }

        string IDrinkPack.ProductID { get { return ""; } }
        #endregion

        #region IWithName
        string IWithName.Name { get { return Model.Name; } }
        /// <summary>
        /// Adds a marker to the name, so a pack named "Sours" gets the AltName "Sours (custom)".
        /// </summary>
        string IWithName.AltName { get { return $"{Model.Name} (custom)"; } }
        #endregion

        #region IWithID
        public int ID
        {
            get
            {
                return Model.ID;
            }
        }
        #endregion

        #region IContext
        /// <summary>
        /// Set only by LoadFromDatabaseRecord. The three explicit views below all return this same
        /// record.
        /// </summary>
        public UserDefDrinkPack Model { get; private set; }
        IModel IContext<IModel>.Model
        {
            get
            {
                return Model;
            }
        }
        IUserDefModel IContext<IUserDefModel>.Model
        {
            get
            {
                return Model;
            }
        }
        UserDefDrinkPack IContext<UserDefDrinkPack>.Model
        {
            get
            {
                return Model;
            }
        }

        /// <summary>
        /// Names the user-defined flyweight that holds UserDefDrinkPack records.
        /// </summary>
        public IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetUserDefFlyweight<UserDefDrinkPack>();
        }
        #endregion

        #region IUserCanOwn
        //UserDefDrinkPacks represent things that users own
        public bool IsOwnedByUser { get { return true; } set { return; } }

        //We don't have an owned timestamp though
        public DateTime IsOwnedByUserTimestamp { get { return Model.Timestamp; } }
        #endregion

        #region IDatabaseRecordLoadable
        /// <summary>
        /// A record that is not a UserDefDrinkPack makes this cast throw InvalidCastException.
        /// </summary>
        void IDatabaseRecordLoadable.LoadFromDatabaseRecord(IDatabaseRecord dbr)
        {
            Model = (UserDefDrinkPack)dbr;
        }
        #endregion
    }
}
