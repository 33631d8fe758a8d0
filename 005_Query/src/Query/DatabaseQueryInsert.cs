/*
 * Builds an INSERT from a map of columns to values, and can turn the same values into a select
 * that finds matching rows. Columns and values are written in the same loop, so their order always
 * matches.
 */
using System.Collections.Generic;

using BarBack.Infrastructure.Utility;

namespace BarBack.Infrastructure.Query
{
	// =================================================================================
	public class DatabaseQueryInsert : BaseDatabaseQuery
	{
		// -------------------------------------------------------
		public string PkeyColumnName { get; set; }
		private Dictionary<string, object> InsertValues { get; set; }

		// -------------------------------------------------------
		public DatabaseQueryInsert(string tableName, string pkeyColumnName)
		{
			TableName = tableName;
			PkeyColumnName = pkeyColumnName;
			InsertValues = new Dictionary<string, object>();
		}

		// -------------------------------------------------------
		public void AddInsertValue(string columnName, object value)
		{
			// Empty names are ignored, and a repeated column keeps only its latest value.
			if (string.IsNullOrEmpty(columnName)) { return; }
			if (InsertValues.ContainsKey(columnName))
			{
				InsertValues[columnName] = value;
			}
			else
			{
				InsertValues.Add(columnName, value);
			}
		}

		public override string GenerateQuery()
		{
			// No values gives an empty string rather than SQL, so callers must check the result
			// before executing it.
			if (InsertValues.Count == 0) { return string.Empty; }

			string query = $"INSERT INTO {TableName} ";

			int i = 0;
			string columns = string.Empty;
			string values = string.Empty;
			foreach (KeyValuePair<string, object> kvp in InsertValues)
			{
				if (i > 0)
				{
					columns += ", ";
					values += ", ";
				}

				columns += kvp.Key;
				values += QueryUtility.ToSQLValue(kvp.Value);
				i++;
			}

			query += $"({columns}) VALUES ({values})";
			return query;
		}

		/// <summary>
		/// Each inserted value becomes an equals where clause, so a null value becomes an IS test
		/// through DatabaseQueryWhereClause.
		/// </summary>
		public DatabaseQuerySelect ToSelectQuery()
		{
			var query = new DatabaseQuerySelect(TableName);
			foreach (KeyValuePair<string, object> kvp in InsertValues)
			{
				query.AddEqualsWhereClause(kvp.Key, kvp.Value);
			}
			return query;
		}
	}
}
