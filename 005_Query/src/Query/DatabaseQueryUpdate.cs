/*
 * Builds 'UPDATE table SET a = x, b = y' followed by the where clauses. With no where clauses,
 * every row in the table is updated.
 */
using System.Collections.Generic;

using BarBack.Infrastructure.Query.Clause;

namespace BarBack.Infrastructure.Query
{
	// =================================================================================
	public class DatabaseQueryUpdate : BaseDatabaseQuery
	{
		// -------------------------------------------------------
		private Dictionary<string, DatabaseQuerySetClause> SetClauses { get; set; }

		// -------------------------------------------------------
		public DatabaseQueryUpdate(string tableName)
		{
			TableName = tableName;
			SetClauses = new Dictionary<string, DatabaseQuerySetClause>();
		}
		
		// -------------------------------------------------------
		public void AddSetClause(string colName, object val)
		{
			// Set clauses are keyed by column, so setting a column twice keeps only the latest
			// value.
			if (string.IsNullOrEmpty(colName)) { return; }

			DatabaseQuerySetClause clause = new DatabaseQuerySetClause(colName, val);
			if (SetClauses.ContainsKey(colName))
			{
				SetClauses[colName] = clause;
			}
			else
			{
				SetClauses.Add(colName, clause);
			}
		}

		public override string GenerateQuery()
		{
			// No set clauses gives an empty string rather than invalid SQL.
			if (SetClauses.Count == 0) { return string.Empty; }

			var query = $"UPDATE {TableName} SET ";
			int i = 0;
			string setClause = string.Empty;
			// Clauses render in dictionary enumeration order, each as 'col = value' through the
			// base clause.
			foreach (var kvp in SetClauses.Values)
			{
				if (i > 0)
				{
					setClause += ", ";
				}

				setClause += kvp.GenerateQuery();
				i++;
			}

			query += $"{setClause} {GenerateWhereClauseQueryPart()}";
			return query;
		}
	}
}
