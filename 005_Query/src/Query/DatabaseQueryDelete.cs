/*
 * Builds 'DELETE FROM table' plus any where clauses. If no clause was added, the statement has no
 * WHERE and removes every row.
 */
namespace BarBack.Infrastructure.Query
{
	// =================================================================================
	public class DatabaseQueryDelete : BaseDatabaseQuery
	{
		// -------------------------------------------------------
		public DatabaseQueryDelete(string tableName)
		{
			TableName = tableName;
		}

		// -------------------------------------------------------
		public override string GenerateQuery()
		{
			return $"DELETE FROM {TableName} {GenerateWhereClauseQueryPart()}";
		}
	}
}
