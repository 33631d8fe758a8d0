/*
 * Wraps a glass record loaded from the database and exposes it as an inventory item with per-user
 * ownership. LoadFromDatabaseRecord must run first, since the ID, context key, inventory fields
 * and user data all read through Model. Ownership lives in the user-data flyweight entry found by
 * the context key.
 */
using System;
using System.Diagnostics;

using BarBack.Core.Context.Interface;
using BarBack.Common;
using BarBack.Common.Interface;
using BarBack.Core.Model;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Context.BarBackContext
{
	[DebuggerDisplay("{Model.Name} ({ContextKey})")]
	public class BarBackGlassContext
		: IContext<IBarBackModel>, IWithID, IBarBackContext<IBarBackModel>, IBarBackContext<BarBackGlass>,
		IContext<BarBackGlass>, IDatabaseRecordLoadable, IInventoryItem, IUserCanOwn
	{		
		public static string CONTEXTKEY_PREFIX = "m";

		/// <summary>
		/// Fetched on every access from the user-data flyweight by ContextKey.
		/// </summary>
		public UserDataGlass UserData =>
			FlyweightManager.GetUserDataFlyweight<UserDataGlass>().GetByContextKey(ContextKey);

		public static implicit operator BarBackGlass(BarBackGlassContext g) =>
			g.Model;

		#region Constructors
		public BarBackGlassContext()
			: base()
		{}
		#endregion

		#region IContext<IModel> Members
		/// <summary>
		/// Model ID 7 gives "m7", the key also used to find the user data.
		/// </summary>
		public string ContextKey =>
			$"{CONTEXTKEY_PREFIX}{Model.ID}";
		#endregion

		#region IWithID Members
		public int ID =>
			Model.ID;
		#endregion

		#region IContext Members
		public BarBackGlass Model { get; private set; }

		IBarBackModel IContext<IBarBackModel>.Model => Model;
		BarBackGlass IContext<BarBackGlass>.Model => Model;

		public IFlyweight GetModelFlyweight() =>
			FlyweightManager.GetBarBackFlyweight<BarBackGlass>();
		#endregion

		#region IInventoryItem Members
		string IInventoryItem.Tag => Model.Tag;
		string IInventoryItem.Name => Model.Name;
		string IInventoryItem.AltName => Model.AltName;
		#endregion

		#region IUserCanOwn Members
		public bool IsOwnedByUser
		{
			// No release check applies here; the user-data flag is returned as is.
			get => UserData.IsOwnedByUser;
			set => UserData.IsOwnedByUser = value;
		}
		/// <summary>
		/// Returns DateTime.MinValue when the glass is not owned.
		/// </summary>
		public DateTime IsOwnedByUserTimestamp =>
			IsOwnedByUser ? UserData.IsOwnedByUserTimestamp : DateTime.MinValue;
		#endregion

		#region IDatabaseRecordLoadable Members
		/// <summary>
		/// A record that is not a BarBackGlass throws InvalidCastException on this cast.
		/// </summary>
		void IDatabaseRecordLoadable.LoadFromDatabaseRecord(IDatabaseRecord dbr) =>
			Model = (BarBackGlass)dbr;
		#endregion
	}
}
