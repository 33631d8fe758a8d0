/*
 * Condition used in WHERE parts; it changes only the operator prefix, so that null values are
 * compared with IS rather than =.
 */
namespace BarBack.Storage.Database.Query.Clause
{
    internal class DatabaseQueryWhereClause : BaseDatabaseQueryClause
    {
        #region Constructor

        public DatabaseQueryWhereClause(QueryClauseType t, string columnName, object value)
        {
            this.Type = t;
            this.ColumnName = columnName;
            this.Value = value;
        }

        #endregion

        #region Protected Methods

        protected override string GetOperatorPrefix()
        {
            // SQL never matches "= NULL", so a null value with Equals or NotEquals switches to IS
            // or IS NOT; with any other type a null value gets an empty prefix.
            if (this.Value == null)
            {
                switch (this.Type)
                {
                    case QueryClauseType.Equals:
                        return " IS ";
                    case QueryClauseType.NotEquals:
                        return " IS NOT ";
                }
                return "";
            }

            return base.GetOperatorPrefix();
        }

        #endregion
    }
}
