/*
 * Wraps an ingredient model loaded from a database record and exposes its ID, tag, names and a
 * context key. Ownership state is kept in a user-data record that a user-data flyweight finds by
 * that context key. Model is set only in LoadFromDatabaseRecord, so that call must come first,
 * because ContextKey, ID and UserData all read Model. Setting IsOwnedByUser reads the user-data
 * record, changes it and commits it back.
 */
using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Context.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Storage.Database.Record;

using System;
using System.Diagnostics;

namespace BarBack.Core.Context.BarBackContext
{
    [DebuggerDisplay("{Model.Name} ({ContextKey})")]
    public class BarBackIngredientContext : IContext<IBarBackModel>, IWithID, IBarBackContext<IBarBackModel>, IBarBackContext<BarBackIngredient>, IContext<BarBackIngredient>, IDatabaseRecordLoadable, IInventoryItem, IUserCanOwn
    {
        /// <summary>
        /// Public static and not readonly, so changing it changes every ContextKey and therefore
        /// which user-data record UserData finds.
        /// </summary>
        public static string CONTEXTKEY_PREFIX = "m";

        public UserDataIngredient UserData
        {
            get
            {
                // The lookup runs on every read; nothing is cached in this context.
                return FlyweightManager.GetUserDataFlyweight<UserDataIngredient>().GetByContextKey(ContextKey);
            }
        }

        /// <summary>
        /// Lets the context be used wherever a BarBackIngredient is expected; a null context throws
        /// NullReferenceException because i.Model is read.
        /// </summary>
        public static implicit operator BarBackIngredient(BarBackIngredientContext i)
        {
            return i.Model;
        }

        public BarBackIngredientContext()
        {
        }

        public string ContextKey
        {
            get
            {
                // For example, prefix "m" and Model.ID 42 give "m42"; this throws if no record has
                // been loaded yet.
                return string.Format("{0}{1}", CONTEXTKEY_PREFIX, Model.ID);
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

        public BarBackIngredient Model
        {
            get; private set;
        }

        IBarBackModel IContext<IBarBackModel>.Model
        {
            get
            {
                return Model as IBarBackModel;
            }
        }

        BarBackIngredient IContext<BarBackIngredient>.Model
        {
            get
            {
                return Model as BarBackIngredient;
            }
        }

        public IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackIngredient>();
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
                return UserData.IsOwnedByUser;
            }
            set
            {
                // The record is read once into a local so that the same object is both changed and
                // committed.
                var user_data = UserData;
                user_data.IsOwnedByUser = value;
                // Commit hands the changed record back to the user-data flyweight so the change is
                // stored there rather than only on the local object.
                FlyweightManager.GetUserDataFlyweight<UserDataIngredient>().Commit(user_data);
            }
        }

        public DateTime IsOwnedByUserTimestamp
        {
            get
            {
                // When the ingredient is not owned this returns DateTime.MinValue, whatever
                // timestamp the record holds.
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
            // This is the only place Model is set; the explicit cast throws InvalidCastException
            // if the record is not a BarBackIngredient.
            Model = (BarBackIngredient)dbr;
        }

        #endregion // IDatabaseRecordLoadable
    }
}
