/*
 * Assignment used in UPDATE SET lists: its type is always Equals, so it renders "col = value", and
 * a null value keeps the "= " prefix.
 */
namespace BarBack.Storage.Database.Query.Clause
{
    internal class DatabaseQuerySetClause : BaseDatabaseQueryClause
    {
        public DatabaseQuerySetClause(string colName, object value)
        {
            this.Type = QueryClauseType.Equals;
            this.ColumnName = colName;
            this.Value = value;
        }
    }
}
