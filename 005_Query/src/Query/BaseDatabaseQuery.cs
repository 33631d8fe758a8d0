/*
 * Base class for SQL text builders. It holds a table name and where clauses joined with AND, and
 * renders a plain SELECT * unless a subclass overrides GenerateQuery. Values are inlined as text
 * through the clause classes, not bound as parameters.
 */
using System.Collections.Generic;

using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Query.Clause;

namespace BarBack.Infrastructure.Query
{
	// =================================================================================
	public abstract class BaseDatabaseQuery
	{
		// -------------------------------------------------------
		public string TableName { get; set; }
		protected List<DatabaseQueryWhereClause> WhereClauses { get; set; }

		// -------------------------------------------------------
		public BaseDatabaseQuery()
		{
			TableName = "";
			WhereClauses = new List<DatabaseQueryWhereClause>();
		}

		// -------------------------------------------------------
		public void AddEqualsWhereClause(string columnName, object value)
		{
			AddWhereClause(QueryClauseType.Equals, columnName, value);
		}
		public void AddNotEqualsWhereClause(string columnName, object value)
		{
			AddWhereClause(QueryClauseType.NotEquals, columnName, value);
		}
		public void AddInWhereClause(string columnName, object value)
		{
			AddWhereClause(QueryClauseType.In, columnName, value);
		}
		public void AddNotInWhereClause(string columnName, object value)
		{
			AddWhereClause(QueryClauseType.NotIn, columnName, value);
		}

		public virtual string GenerateQuery()
		{
			return $"SELECT * FROM {TableName} {GenerateWhereClauseQueryPart()}";
		}

		// Private Functions
		protected void AddWhereClause(QueryClauseType t, string colName, object val)
		{
			// Empty column names are dropped silently, so they never reach the SQL text.
			if (string.IsNullOrEmpty(colName)) { return; }

			WhereClauses.Add(new DatabaseQueryWhereClause(t, colName, val));
		}


		// -------------------------------------------------------
		protected virtual string GenerateWhereClauseQueryPart()
		{
			// With no clauses nothing is appended, and the SELECT keeps a trailing space after the
			// table name.
			if (WhereClauses.Count == 0) { return string.Empty; }

			string whereClause = "WHERE ";
			// Clauses are joined with AND in insertion order. For example, two clauses give 'WHERE
			// a = x AND b != y', where x and y are the formatted values.
			for (int i = 0; i < WhereClauses.Count; i++)
			{
				if (i > 0) { whereClause += " AND "; }

				whereClause += WhereClauses[i].GenerateQuery(); ;
			}
			return whereClause;
		}
	}
}
