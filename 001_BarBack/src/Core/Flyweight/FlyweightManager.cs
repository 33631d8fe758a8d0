/*
 * Holds one flyweight per model type in a static dictionary. Each is created on the first request
 * for its type, and the same instance is returned afterward until ClearCache empties the
 * dictionary. Creation runs under m_Lock, so two threads asking for the same new type add only one
 * instance.
 */
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.BarBackRelation;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Storage.Database.Record;
using System;
using System.Collections.Generic;

namespace BarBack.Core.Flyweight
{
	public static class FlyweightManager
	{
		private static object m_Lock = new object();

		private static Dictionary<Type, IFlyweight> FlyweightCache
		{
			get;
			set;
		}

		static FlyweightManager()
		{
			FlyweightCache = new Dictionary<Type, IFlyweight>();
		}

		#region Methods

		public static BarBackFlyweight<T> GetBarBackFlyweight<T>() where T : IBarBackModel, new()
		{
			Type modelType = typeof(T);
			lock (m_Lock)
			{
				if (!FlyweightCache.ContainsKey(modelType))
				{
					FlyweightCache.Add(modelType, new BarBackFlyweight<T>());
				}
			}
			// The key is typeof(T) alone, so a type first registered through one getter cannot be
			// fetched through a different kind of getter: the cast would throw
			// InvalidCastException.
			return (BarBackFlyweight<T>)FlyweightCache[modelType];
		}

		public static UserDefFlyweight<T> GetUserDefFlyweight<T>() where T : IUserDefModel, new()
		{
			Type modelType = typeof(T);
			lock (m_Lock)
			{
				if (!FlyweightCache.ContainsKey(modelType))
				{
					FlyweightCache.Add(modelType, new UserDefFlyweight<T>());
				}
			}
			return (UserDefFlyweight<T>)FlyweightCache[modelType];
		}

		/// <summary>
		/// Keyed by T only, so K plays no part in finding the cached instance.
		/// </summary>
		public static ContextFlyweight<T, K> GetContextFlyweight<T, K>() where T : BarBack.Core.Context.Interface.IContext<K>, IDatabaseRecordLoadable, new() where K : IModel, IDatabaseRecord, new()
		{
			Type modelType = typeof(T);
			lock (m_Lock)
			{
				if (!FlyweightCache.ContainsKey(modelType))
				{
					FlyweightCache.Add(modelType, new ContextFlyweight<T, K>());
				}
			}
			return (ContextFlyweight<T, K>)FlyweightCache[modelType];
		}

		public static UserDataFlyweight<T> GetUserDataFlyweight<T>() where T : IUserDataModel, new()
		{
			Type modelType = typeof(T);
			lock (m_Lock)
			{
				if (!FlyweightCache.ContainsKey(modelType))
				{
					FlyweightCache.Add(modelType, new UserDataFlyweight<T>());
				}
			}
			return (UserDataFlyweight<T>)FlyweightCache[modelType];
		}

		public static BarBackRelationFlyweight<T, K> GetRelationFlyweight<T, K>() where T : IBarBackRelation<K>, new() where K : IBarBackModel, new()
		{
			Type modelType = typeof(T);
			lock (m_Lock)
			{
				if (!FlyweightCache.ContainsKey(modelType))
				{
					FlyweightCache.Add(modelType, new BarBackRelationFlyweight<T, K>());
				}
			}
			return (BarBackRelationFlyweight<T, K>)FlyweightCache[modelType];
		}

		/// <summary>
		/// Drops only the manager's references; flyweights already held by callers keep their
		/// caches, and the next getter call builds a new, empty flyweight.
		/// </summary>
		public static void ClearCache()
		{
			lock (m_Lock)
			{
				FlyweightCache.Clear();
			}
		}

		#endregion
	}
}
