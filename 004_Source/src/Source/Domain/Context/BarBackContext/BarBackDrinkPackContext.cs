/*
 * Wraps one loaded drink pack record and adds per-user and time-based state on top of it.
 * LoadFromDatabaseRecord sets Model, and nearly every other member reads through it. Ownership is
 * not kept here. It lives in UserDataDrinkPack, which is looked up from the user-data flyweight by
 * ContextKey and written back with Commit. IsRelevant scans relevance-date records from another
 * flyweight and caches the answer. IsNew compares the pack's timestamp against a 21-day window.
 */
using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Domain.Context.Interface;
using BarBack.Domain.Drink.Interface;
using BarBack.Domain.Flyweight;
using BarBack.Domain.Flyweight.Interface;
using BarBack.Infrastructure.Interface;

using System;
using System.Diagnostics;
using System.Linq;

namespace BarBack.Domain.Context.BarBackContext
{
    /// <summary>
    /// The debugger shows the pack name and context key, and both read Model, so they only display
    /// meaningfully once the context is loaded.
    /// </summary>
    [DebuggerDisplay("{Model.Name} ({ContextKey})")]
    public class BarBackDrinkPackContext : IContext<IModel>, IBarBackContext<BarBackDrinkPack>, IDrinkPack
    {
        /// <summary>
        /// Width, in days, of the window IsNew uses to call a pack recently added.
        /// </summary>
        private static int RECENTLY_ADDED_MAX_DAYS = 21;

        /// <summary>
        /// Cached result of IsRelevant: null until the first read, then fixed at true or false for
        /// the life of this instance, so later clock changes don't alter it.
        /// </summary>
        private bool? m_IsRelevant = null;

        /// <summary>
        /// Looked up from the user-data flyweight by ContextKey on every access rather than held in
        /// a field.
        /// </summary>
        public UserDataDrinkPack UserData
        {
            get
            {
                return FlyweightManager.GetUserDataFlyweight<UserDataDrinkPack>().GetByContextKey(ContextKey);
            }
        }

        public bool IsRelevant
        {
            get
            {
                // If we already have determined relevance, return it

                if (m_IsRelevant != null)
                {
                    return m_IsRelevant.Value;
                }

                // Otherwise iterate the list of relevance dates.
                // If this pack is relevant right now, we're finished

                foreach (BarBackDrinkPackRelevanceDate rd in FlyweightManager.GetBarBackFlyweight<BarBackDrinkPackRelevanceDate>().GetAll().Where(x => x.DrinkPackID == Model.ID).ToList())
                {
                    var n = DateTime.Now;
                    // Both bounds are exclusive, so at exactly StartDate or EndDate the window
                    // does not count.
                    if (n > rd.StartDate && n < rd.EndDate)
                    {
                        m_IsRelevant = true;
                        break;
                    }
                }

                // Otherwise it can't be relevant right now

                if (m_IsRelevant == null)
                {
                    // Reached when no window matched, including when the pack has no relevance
                    // dates at all; caching false stops the scan from being repeated.
                    m_IsRelevant = false;
                }

                return m_IsRelevant.Value;
            }
        }

        public bool IsNew
        {
            get
            {
                // The cutoff is now minus 21 days, so a pack stamped 20 days ago is new and one
                // stamped 22 days ago is not.
                return Model.Timestamp > DateTime.Now.AddDays(-RECENTLY_ADDED_MAX_DAYS);
            }
        }

        /// <summary>
        /// Lets a context be passed where the raw model is expected; a null context throws
        /// NullReferenceException here.
        /// </summary>
        public static implicit operator BarBackDrinkPack(BarBackDrinkPackContext d)
        {
            return d.Model;
        }

        public BarBackDrinkPackContext()
        {
        }

        public string ContextKey
        {
            get
            {
                // An ID of 42 yields the shared prefix followed by "42"; the glass context builds
                // its key the same way.
                return string.Format("{0}{1}", Constants.CONTEXT_KEY_BARBACK_PREFIX, Model.ID);
            }
        }

        #region IDrinkPack

        IContext<IModel> IDrinkPack.Context
        {
            get
            {
                return this;
            }
        }

        IModel IDrinkPack.Model
        {
            get
            {
                return Model;
            }
        }

        DateTime IDrinkPack.Timestamp
        {
            get
            {
                return Model.Timestamp;
            }
        }

        Common.Enum.DrinkPackType IDrinkPack.Type
        {
            get
            {
                return Model.Type;
            }
        }

        string IDrinkPack.Description
        {
            get
            {
                return Model.Description;
            }
        }

        string IDrinkPack.Subdescription
        {
            get
            {
                return Model.Subdescription;
            }
        }

        bool IDrinkPack.IsStoreItem
        {
            get
            {
                return Model.IsStoreItem;
            }
        }

        bool IDrinkPack.IsReleased
        {
            get
            {
                return Model.IsReleased;
            }
        }

        string IDrinkPack.Tag
        {
            get
            {
                return Model.Tag;
            }
        }

        #endregion // IDrinkPack

        #region IWithName

        string IWithName.Name
        {
            get
            {
                return Model.Name;
            }
        }

        string IWithName.AltName
        {
            get
            {
                return Model.AltName;
            }
        }

        #endregion

        #region IBarBackContext

        public int ID
        {
            get
            {
                return Model.ID;
            }
        }

        /// <summary>
        /// Null until LoadFromDatabaseRecord runs, and most other members dereference it, so a
        /// context must be loaded before use.
        /// </summary>
        public BarBackDrinkPack Model
        {
            get; private set;
        }

        /// <summary>
        /// This and the next two explicit implementations return the same object, typed for each
        /// context interface.
        /// </summary>
        IModel IContext<IModel>.Model
        {
            get
            {
                return Model as IModel;
            }
        }

        IBarBackModel IContext<IBarBackModel>.Model
        {
            get
            {
                return Model as IBarBackModel;
            }
        }

        BarBackDrinkPack IContext<BarBackDrinkPack>.Model
        {
            get
            {
                return Model as BarBackDrinkPack;
            }
        }

        public IFlyweight GetModelFlyweight()
        {
            return FlyweightManager.GetBarBackFlyweight<BarBackDrinkPack>();
        }

        #endregion // IBarBackContext

        #region IUserCanOwn

        public bool IsOwnedByUser
        {
            get
            {
                // An unreleased pack always reads as not owned, whatever its user data says.
                if (!Model.IsReleased)
                {
                    return false;
                }

                return UserData.IsOwnedByUser;
            }
            set
            {
                // A single user-data instance is fetched, changed and committed back through the
                // flyweight. The setter skips the IsReleased check, so a stored true on an
                // unreleased pack still reads as false.
                var user_data = UserData;
                user_data.IsOwnedByUser = value;
                FlyweightManager.GetUserDataFlyweight<UserDataDrinkPack>().Commit(user_data);
            }
        }

        public DateTime IsOwnedByUserTimestamp
        {
            get
            {
                // Packs that are not owned, including unreleased ones, report DateTime.MinValue.
                if (IsOwnedByUser)
                {
                    return UserData.IsOwnedByUserTimestamp;
                }

                return DateTime.MinValue;
            }
        }

        #endregion // IUserCanOwn

        #region IDatabaseRecordLoadable

        void IDatabaseRecordLoadable.LoadFromDatabaseRecord(IDatabaseRecord dbr)
        {
            // Throws InvalidCastException if the record is not a BarBackDrinkPack.
            Model = (BarBackDrinkPack)dbr;
        }

        #endregion // IDatabaseRecordLoadable
    }
}
