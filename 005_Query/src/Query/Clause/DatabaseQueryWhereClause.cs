/*
 * A where condition that differs from the base clause only in how it handles null.
 */
using BarBack.Infrastructure.Enum;
using System;

namespace BarBack.Infrastructure.Query.Clause
{
	// =================================================================================
	public class DatabaseQueryWhereClause : BaseDatabaseQueryClause
	{
		// -------------------------------------------------------
		public DatabaseQueryWhereClause(QueryClauseType t, string columnName, object value)
		{
			Type = t;
			ColumnName = columnName;
			Value = value;
		}

		// -------------------------------------------------------
		protected override string GetOperatorPrefix()
		{
			// In SQL, '= NULL' and '!= NULL' match no row, so for a null value Equals becomes ' IS
			// ' and NotEquals becomes ' IS NOT '. Other types get no prefix.
			if (Value != null) { return base.GetOperatorPrefix(); }

			if (Type == QueryClauseType.Equals)
			{
				return " IS ";
			}
			else if (Type == QueryClauseType.NotEquals)
			{
				return " IS NOT ";
			}

			return "";
		}
	}
}
