/*
 * Builds an UPDATE statement from per-column set clauses plus the inherited where clauses.
 * AddSetClause collects the assignments, and GenerateQuery joins them with commas before appending
 * the WHERE part.
 */
using BarBack.Storage.Database.Query.Clause;
using BarBack.Utility;
using System.Collections.Generic;

namespace BarBack.Storage.Database.Query
{
    internal class DatabaseQueryUpdate : BaseDatabaseQuery
    {
        #region Private Properties

        private Dictionary<string, DatabaseQuerySetClause> SetClauses
        {
            get;
            set;
        }

        #endregion

        #region Constructors

        public DatabaseQueryUpdate(string tableName)
        {
            this.TableName = tableName;
            this.SetClauses = new Dictionary<string, DatabaseQuerySetClause>();
        }

        #endregion


        #region Public Methods

        public void AddSetClause(string colName, object val)
        {
            if (string.IsNullOrEmpty(colName))
            {
                return;
            }
            DatabaseQuerySetClause setClause = new DatabaseQuerySetClause(colName, val);
            // Keyed by column, so setting the same column twice keeps only the last value.
            if (this.SetClauses.ContainsKey(colName))
            {
                this.SetClauses[colName] = setClause;
            }
            else
            {
                this.SetClauses.Add(colName, setClause);
            }
        }

        public override string GenerateQuery()
        {
            // With no assignments the empty string is returned, even if where clauses were added.
            if (SetClauses.Count == 0)
            {
                return string.Empty;
            }
            string retVal = "UPDATE " + this.TableName + " SET ";
            int index = 0;

            string colString = string.Empty;
            foreach (var col in this.SetClauses.Values)
            {
                if (index > 0)
                {
                    colString += ", ";
                }
                colString += col.GenerateQuery();
                index++;
            }

            // E.g. setting a to 1 with a where clause on id gives "UPDATE t SET a = … WHERE id =
            // …"; with no where clause every row of the table is updated.
            retVal += (colString + " " + GenerateWhereClauseQueryPart());


            return retVal;
        }

        #endregion
    }
}
