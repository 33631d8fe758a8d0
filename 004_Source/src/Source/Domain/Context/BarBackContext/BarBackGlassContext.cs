/*
 * Wraps one loaded glass record and exposes its tag and names through IInventoryItem. Ownership
 * lives in UserDataGlass, which is fetched from the user-data flyweight by ContextKey and
 * committed back there. Model is set only by LoadFromDatabaseRecord, and the other members read
 * through it.
 */
using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Domain.Context.Interface;
using BarBack.Domain.Flyweight;
using BarBack.Domain.Flyweight.Interface;
using BarBack.Infrastructure.Interface;

using System;
using System.Diagnostics;

namespace BarBack.Domain.Context.BarBackContext
{
    [DebuggerDisplay("{Model.Name} ({ContextKey})")]
    public class BarBackGlassContext : IBarBackContext<BarBackGlass>, IInventoryItem
    {
        /// <summary>
        /// Fetched from the user-data flyweight on each access, not cached.
        /// </summary>
        public UserDataGlass UserData
        {
            get
            {
                return FlyweightManager.GetUserDataFlyweight<UserDataGlass>().GetByContextKey(ContextKey);
            }
        }

        /// <summary>
        /// A null context throws NullReferenceException when converted.
        /// </summary>
        public static implicit operator BarBackGlass(BarBackGlassContext g)
        {
            return g.Model;
        }

        public BarBackGlassContext()
        {
        }

        public string ContextKey
        {
            get
            {
                // Same prefix-plus-ID format as the drink pack context.
                return string.Format("{0}{1}", Constants.CONTEXT_KEY_BARBACK_PREFIX, Model.ID);
            }
        }

        #region IBarBackContext

        public int ID
        {
            get
            {
                return Model.ID;
            }
        }

        /// <summary>
        /// Null until LoadFromDatabaseRecord runs, so the context must be loaded before any member
        /// that reads it.
        /// </summary>
        public BarBackGlass Model
        {
            get; private set;
        }

        /// <summary>
        /// Both explicit views return the same object.
        /// </summary>
        IBarBackModel IContext<IBarBackModel>.Model
        {
            get
            {
                return Model as IBarBackModel;
            }
        }

        BarBackGlass IContext<BarBackGlass>.Model
        {
            get
            {
                return Model as BarBackGlass;
            }
        }

        public IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackGlass>();
        }

        #endregion

        #region IInventoryItem

        string IInventoryItem.Tag
        {
            get
            {
                return Model.Tag;
            }
        }

        string IInventoryItem.Name
        {
            get
            {
                return Model.Name;
            }
        }

        string IInventoryItem.AltName
        {
            get
            {
                return Model.AltName;
            }
        }

        public bool IsOwnedByUser
        {
            get
            {
                // Unlike the drink pack context, ownership comes straight from user data with no
                // release check.
                return UserData.IsOwnedByUser;
            }
            set
            {
                // The fetched instance is changed and then committed, so the change goes back
                // through the flyweight.
                var user_data = UserData;
                user_data.IsOwnedByUser = value;
                FlyweightManager.GetUserDataFlyweight<UserDataGlass>().Commit(user_data);
            }
        }

        public DateTime IsOwnedByUserTimestamp
        {
            get
            {
                // Unowned glasses report DateTime.MinValue.
                if (IsOwnedByUser)
                {
                    return UserData.IsOwnedByUserTimestamp;
                }

                return DateTime.MinValue;
            }
        }

        #endregion // IInventoryItem

        #region IDatabaseRecordLoadable

        void IDatabaseRecordLoadable.LoadFromDatabaseRecord(IDatabaseRecord dbr)
        {
            // Throws InvalidCastException if the record is not a BarBackGlass.
            Model = (BarBackGlass)dbr;
        }

        #endregion // IDatabaseRecordLoadable
    }
}
