/*
 * Base for the SQL text builders below: it holds a table name and an ordered list of where clauses
 * and turns them into a statement string. Callers add conditions through the public Add methods,
 * which all route to AddWhereClause, then call GenerateQuery. Subclasses override GenerateQuery
 * for other statement kinds but reuse GenerateWhereClauseQueryPart for the filter.
 */
using BarBack.Storage.Database.Query.Clause;
using System.Collections.Generic;

namespace BarBack.Storage.Database.Query
{
    internal abstract class BaseDatabaseQuery
    {
        #region Public Properties

        public string TableName
        {
            get; set;
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Kept in insertion order, so the generated conditions appear in the order the Add calls
        /// were made.
        /// </summary>
        protected List<DatabaseQueryWhereClause> WhereClauses
        {
            get; set;
        }

        #endregion

        #region Constructor

        public BaseDatabaseQuery()
        {
            // An empty table name is only the default; every subclass constructor shown assigns
            // the real name after this runs.
            TableName = "";
            WhereClauses = new List<DatabaseQueryWhereClause>();
        }

        #endregion

        #region Public Methods

        public void AddEqualsWhereClause(string columnName, object value)
        {
            this.AddWhereClause(QueryClauseType.Equals, columnName, value);
        }

        public void AddNotEqualsWhereClause(string columnName, object value)
        {
            this.AddWhereClause(QueryClauseType.NotEquals, columnName, value);
        }

        public void AddInWhereClause(string columnName, object value)
        {
            this.AddWhereClause(QueryClauseType.In, columnName, value);
        }

        public void AddNotInWhereClause(string columnName, object value)
        {
            this.AddWhereClause(QueryClauseType.NotIn, columnName, value);
        }

        public virtual string GenerateQuery()
        {
            string whereClauseQueryPart = GenerateWhereClauseQueryPart();
            // With no clauses the text ends in a trailing space, e.g. table t gives "SELECT * FROM
            // t ".
            string retVal = "SELECT * FROM " + this.TableName + " " + whereClauseQueryPart;

            return retVal;
        }

        #endregion

        #region Protected Methods

        protected void AddWhereClause(QueryClauseType t, string colName, object val)
        {
            // A null or empty column name is dropped without an error, so the query is built
            // without that condition.
            if (string.IsNullOrEmpty(colName))
            {
                return;
            }
            DatabaseQueryWhereClause whereClause = new DatabaseQueryWhereClause(t, colName, val);
            WhereClauses.Add(whereClause);
        }

        protected virtual string GenerateWhereClauseQueryPart()
        {
            if (this.WhereClauses.Count == 0)
            {
                return string.Empty;
            }
            // Clauses are joined only with AND, e.g. an Equals on a and a NotEquals on b give
            // "WHERE a = … AND b != …", with each value's text coming from the clause's own
            // formatting.
            string whereClauseQueryPart = "WHERE ";
            for (int i = 0; i < this.WhereClauses.Count; i++)
            {
                if (i > 0)
                {
                    whereClauseQueryPart += " AND ";
                }
                whereClauseQueryPart += this.WhereClauses[i].GenerateQuery();
            }
            return whereClauseQueryPart;
        }

        #endregion
    }
}
