/*
 * Wraps a user-defined drink pack record so it can serve as an IDrinkPack the user owns. Pack
 * metadata is cast from Model, which is set through LoadFromDatabaseRecord. Several flags are
 * fixed: the pack is not a store item, not new, released, not relevant and always owned. Its
 * ownership timestamp is the record's own Timestamp. Per-user data is looked up by the
 * user-defined context key on every read.
 */
using System;

using BarBack.Domain.Context.Interface;
using BarBack.Core.Model.UserDefModel;
using BarBack.Domain.Drink.Interface;
using BarBack.Common.Enum;
using BarBack.Domain.Flyweight;
using BarBack.Domain.Flyweight.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Infrastructure.Interface;
using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Core.Model.Interface;
using System.Diagnostics;

namespace BarBack.Domain.Context.UserDefContext
{
    [DebuggerDisplay("{Model.Name} ({ContextKey})")]
    public class UserDefDrinkPackContext : IContext<IModel>, IWithID, IContext<IUserDefModel>, IUserDefContext<IUserDefModel>, IUserDefContext<UserDefDrinkPack>, IContext<UserDefDrinkPack>, IDatabaseRecordLoadable, IDrinkPack, IUserCanOwn, IWithName
    {
        /// <summary>
        /// Looked up by ContextKey on every read, so it uses the user-defined prefix.
        /// </summary>
        public UserDataDrinkPack UserData => FlyweightManager.GetUserDataFlyweight<UserDataDrinkPack>().GetByContextKey(ContextKey);

        public static implicit operator UserDefDrinkPack(UserDefDrinkPackContext d)
        {
            return d.Model;
        }

        public UserDefDrinkPackContext()
            : base()
        {
        }

        #region IContext, IWithID, IDatabaseRecordLoadable properties

        /// <summary>
        /// Built from CONTEXT_KEY_USERDEF_PREFIX and ID. UserData reads this key.
        /// </summary>
        public string ContextKey => $"{Constants.CONTEXT_KEY_USERDEF_PREFIX}{ID}";

        #endregion

        #region IDrinkPack properties

        IContext<IModel> IDrinkPack.Context => this;

        IModel IDrinkPack.Model => Model;

        /// <summary>
        /// Model is already typed as UserDefDrinkPack, so these casts do not change the value.
        /// </summary>
        DateTime IDrinkPack.Timestamp => ((UserDefDrinkPack)Model).Timestamp;


        DrinkPackType IDrinkPack.Type => DrinkPackType.UserDefined;

        string IDrinkPack.Description => ((UserDefDrinkPack)Model).Description;

        string IDrinkPack.Subdescription => ((UserDefDrinkPack)Model).Subdescription;

        /// <summary>
        /// Fixed flags: false for store item and new, true for released.
        /// </summary>
        bool IDrinkPack.IsStoreItem => false;

        bool IDrinkPack.IsNew => false;

        bool IDrinkPack.IsReleased => true;

        bool IDrinkPack.IsRelevant => false;

        string IDrinkPack.Tag => ((UserDefDrinkPack)Model).Tag;

        #endregion

        #region IWithName, IUserCanOwn members

        string IWithName.Name => ((UserDefDrinkPack)Model).Name;

        /// <summary>
        /// Appends " (custom)" to the name, so "Sours" becomes "Sours (custom)".
        /// </summary>
        string IWithName.AltName => $"{((UserDefDrinkPack)Model).Name} (custom)";

        public int ID => ((UserDefDrinkPack)Model).ID;

        public UserDefDrinkPack Model { get; private set; }

        IModel IContext<IModel>.Model => Model;

        IUserDefModel IContext<IUserDefModel>.Model => Model;

        UserDefDrinkPack IContext<UserDefDrinkPack>.Model => Model;

        /// <summary>
        /// The setter discards any value and the getter always returns true.
        /// </summary>
        public bool IsOwnedByUser { get => true; set { } }

        /// <summary>
        /// Owned since creation: the ownership time is the record's Timestamp.
        /// </summary>
        public DateTime IsOwnedByUserTimestamp => ((UserDefDrinkPack)Model).Timestamp;

        /// <summary>
        /// Must run before other members are read, since ID, ContextKey and the pack properties all
        /// dereference Model.
        /// </summary>
        void IDatabaseRecordLoadable.LoadFromDatabaseRecord(IDatabaseRecord dbr)
        {
            Model = (UserDefDrinkPack)dbr;
        }

        public IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetUserDefFlyweight<UserDefDrinkPack>();
        }
        #endregion
    }
}
