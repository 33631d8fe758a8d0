/*
 * Builds a DELETE statement for one table, filtered by the where clauses inherited from the base
 * query.
 */
namespace BarBack.Storage.Database.Query
{
    internal class DatabaseQueryDelete : BaseDatabaseQuery
    {
        #region Constructors

        public DatabaseQueryDelete(string tableName)
        {
            this.TableName = tableName;
        }

        #endregion

        #region Public Methods

        public override string GenerateQuery()
        {
            string whereClauseQueryPart = GenerateWhereClauseQueryPart();
            // With no where clauses the statement has no WHERE part and removes every row of the
            // table.
            string retVal = "DELETE FROM " + this.TableName + " " + whereClauseQueryPart;

            return retVal;
        }

        #endregion
    }
}
