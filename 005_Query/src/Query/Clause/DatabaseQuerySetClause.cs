/*
 * A 'column = value' assignment for UPDATE SET. It keeps the base Equals prefix even for null,
 * which is what an assignment needs.
 */
using BarBack.Infrastructure.Enum;

namespace BarBack.Infrastructure.Query.Clause
{
	// =================================================================================
	public class DatabaseQuerySetClause : BaseDatabaseQueryClause
	{
		// -------------------------------------------------------
		public DatabaseQuerySetClause(string colName, object value)
		{
			Type = QueryClauseType.Equals;
			ColumnName = colName;
			Value = value;
		}
	}
}
