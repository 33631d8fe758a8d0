/*
 * Wraps a drink pack record loaded from the database and exposes it through the model, naming,
 * ownership and drink-pack interfaces, all of which read the single Model property. Model is set
 * only by LoadFromDatabaseRecord, so that call must come first. Per-user state comes from the
 * user-data flyweight under a context key built from the model ID, and relevance comes from the
 * relevance-date flyweight.
 */
using System;
using System.Diagnostics;
using System.Linq;

using BarBack.Core.Context.Interface;
using BarBack.Common;
using BarBack.Common.Enum;
using BarBack.Common.Interface;
using BarBack.Core.Model;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Drink.Interface;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Context.BarBackContext
{
	[DebuggerDisplay("{Model.Name} ({ContextKey})")]
	public class BarBackDrinkPackContext
		: IContext<IModel>, IWithID, IContext<IBarBackModel>, IBarBackContext<IBarBackModel>, IBarBackContext<BarBackDrinkPack>,
		IContext<BarBackDrinkPack>, IDatabaseRecordLoadable, IDrinkPack, IUserCanOwn, IWithName
	{
		public static string CONTEXTKEY_PREFIX = "m";

		// Days it takes for a drink pack to stop being displayed as new
		static int RECENTLY_ADDED_MAX_DAYS = 21;

		/// <summary>
		/// Looked up again on every access by ContextKey, so Model must already be loaded.
		/// </summary>
		public UserDataDrinkPack UserData =>
			FlyweightManager.GetUserDataFlyweight<UserDataDrinkPack>().GetByContextKey(ContextKey);

		bool? m_IsRelevant = null;
		public bool IsRelevant
		{
			get
			{
				// Computed once per instance and then cached, so later passes of time do not
				// change the answer.
				if (m_IsRelevant==null)
				{
					foreach (var dr in FlyweightManager.GetBarBackFlyweight<BarBackDrinkPackRelevanceDate>().GetAll().Where(x => x.DrinkPackID == Model.ID).ToList())
					{
						// Both bounds are exclusive, so the pack is relevant only strictly inside
						// one of its ranges; the first match stops the scan.
						if (DateTime.Now > dr.StartDate && DateTime.Now < dr.EndDate)
						{
							m_IsRelevant = true;
							break;
						}
					}
					// No matching range, including no ranges at all, leaves false.
					m_IsRelevant = m_IsRelevant ?? false;
				}
				return (bool)m_IsRelevant;
			}
		}

		public bool IsNew
		{
			// With the 21-day window, a pack stamped 20 days ago counts as new and one stamped 22
			// days ago does not.
			get => Model.Timestamp > DateTime.Now.AddDays(-RECENTLY_ADDED_MAX_DAYS);
		}

		public static implicit operator BarBackDrinkPack(BarBackDrinkPackContext d) =>
			d.Model;

		#region Constructors
		public BarBackDrinkPackContext()
			: base()
		{}
		#endregion

		#region IContext<IModel> Members
		/// <summary>
		/// Model ID 42 gives "m42".
		/// </summary>
		public string ContextKey =>
			$"{CONTEXTKEY_PREFIX}{Model.ID}";
		#endregion

		#region IDrinkPack Members
		IContext<IModel> IDrinkPack.Context => this;
		IModel IDrinkPack.Model => Model;
		DateTime IDrinkPack.Timestamp => Model.Timestamp;
		DrinkPackType IDrinkPack.Type => Model.Type;
		string IDrinkPack.Description => Model.Description;
		string IDrinkPack.Subdescription => Model.Subdescription;
		bool IDrinkPack.IsStoreItem => Model.IsStoreItem;
		bool IDrinkPack.IsReleased => Model.IsReleased;
		string IDrinkPack.ProductID => Model.ProductID;
		#endregion

		#region IWithName Members
		string IWithName.Name =>
			Model.Name;
		string IWithName.AltName =>
			Model.AltName;
		#endregion

		#region IWithID Members
		public int ID =>
			Model.ID;
		#endregion

		#region IContext Members
		public BarBackDrinkPack Model { get; private set; }

		IModel IContext<IModel>.Model => Model;
		IBarBackModel IContext<IBarBackModel>.Model => Model;
		BarBackDrinkPack IContext<BarBackDrinkPack>.Model => Model;

		public IFlyweight GetModelFlyweight() =>
			FlyweightManager.GetBarBackFlyweight<BarBackDrinkPack>();
		#endregion

		#region IUserCanOwn Members
		public bool IsOwnedByUser
		{
			// An unreleased pack reads as not owned even when the user data says owned, while the
			// setter writes the user data regardless.
			get => Model.IsReleased && UserData.IsOwnedByUser;
			set => UserData.IsOwnedByUser = value;
		}
		/// <summary>
		/// Falls back to DateTime.MinValue when not owned.
		/// </summary>
		public DateTime IsOwnedByUserTimestamp =>
			IsOwnedByUser ? UserData.IsOwnedByUserTimestamp : DateTime.MinValue;
		#endregion

		#region IDatabaseRecordLoadable Members
		void IDatabaseRecordLoadable.LoadFromDatabaseRecord(IDatabaseRecord dbr) =>
			Model = (BarBackDrinkPack)dbr;
		#endregion
	}
}
