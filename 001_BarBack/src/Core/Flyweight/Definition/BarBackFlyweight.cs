/*
 * Adds a tag index on top of the base model cache. Lookups by tag check TagCache first and query
 * the table's tag column for misses. Each fetched row is loaded into a fresh T and registered
 * through CacheObjects in both the base cache and TagCache. Cache reads and database fetches run
 * under the base Lock.
 */
using BarBack.Core.Flyweight.Base;
using BarBack.Core.Model.BarBackModel;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BarBack.Core.Flyweight.Definition
{
	public class BarBackFlyweight<T> : BaseDatabaseModelFlyweight<T> where T : IBarBackModel, new()
	{
		private Dictionary<string, T> TagCache
		{
			get;
			set;
		}

		public T GetByTag(String tag)
		{
			// A null or empty tag returns default(T) without querying; a tag with no row returns
			// the fresh unloaded instance, e.g. ID -1, and nothing is cached.
			if (String.IsNullOrEmpty(tag)) return default(T);
			T t = CreateInstance();
			lock (Lock)
			{
				//Check the cache first.
				if (TagCache.ContainsKey(tag)) return TagCache[tag];
				//Grab from DB.
				DatabaseQuerySelect query = new DatabaseQuerySelect(t.DatabaseTableName);
				query.AddEqualsWhereClause(t.DatabaseTableTagColumnName, tag);
				DatabaseQueryResult result = ExecuteQuery(t.DatabaseSource, query);
				if (result.IsSuccessful && result.ResultsCount > 0)
				{
					// Only the first matching row is loaded.
					result.MoveToResultSetPosition(0);
					(t as IDatabaseRecord).LoadFromResult(result);
					CacheObjects(new List<T>() { t });
				}
			}
			return t;
		}

		public List<T> GetByTag(List<String> tags)
		{	
			List<T> results = new List<T>();
			lock (Lock)
			{
				List<String> unknownTags = new List<string>();
				// Duplicate tags are collapsed first; cache hits come before database rows, so
				// order does not follow the input, and tags with no row are simply absent.
				foreach (String tag in tags.Distinct())
				{
					//Check the cache first.
					if (TagCache.ContainsKey(tag)) results.Add(TagCache[tag]);
					//Mark for db fetch.
					else unknownTags.Add(tag);
				}
				//Grab from DB.
				if (unknownTags.Count > 0)
				{
					T t = CreateInstance();
					IDatabaseRecordWithTag dbRecordWithTag = t as IDatabaseRecordWithTag;
					DatabaseQuerySelect query = new DatabaseQuerySelect(dbRecordWithTag.DatabaseTableName);
					query.AddInWhereClause(dbRecordWithTag.DatabaseTableTagColumnName, unknownTags);
					DatabaseQueryResult result = ExecuteQuery(dbRecordWithTag.DatabaseSource, query);
					if (result.IsSuccessful && result.ResultsCount > 0)
					{
						List<T> dbRecords = new List<T>();
						for (int i = 0; i < result.ResultsCount; i++)
						{
							result.MoveToResultSetPosition(i);
							t = CreateInstance();
							(t as IDatabaseRecord).LoadFromResult(result);
							dbRecords.Add(t);
						}
						CacheObjects(dbRecords);
						results.AddRange(dbRecords);
					}
				}
			}
			return results;
		}

		public override void ClearCache()
		{
			base.ClearCache();
			TagCache = new Dictionary<String, T>();
		}

		/// <summary>
		/// Sets up TagCache, which GetByTag and CacheObjects use without a null check.
		/// </summary>
		protected override void Initialize()
		{
			TagCache = new Dictionary<String, T>();
		}

		protected override void CacheObjects(List<T> objects)
		{
			if ((objects == null) || (objects.Count == 0)) return;
			base.CacheObjects(objects);
			foreach (T t in objects)
			{
				// Records with a negative ID or empty tag go only into the base cache; an existing
				// entry for the same tag is replaced, so the latest load wins.
				if ((t.ID >= 0)&&(!String.IsNullOrEmpty(t.Tag)))
				{
					if (TagCache.ContainsKey(t.Tag))
					{
						TagCache[t.Tag] = t;
					}
					else
					{
						TagCache.Add(t.Tag, t);
					}
				}
			}
		}
	}
}
