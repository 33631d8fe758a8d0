/*
 * Builds an INSERT statement from column and value pairs collected in a dictionary, and can turn
 * the same pairs into a SELECT that looks for the inserted row. Values come in through
 * AddInsertValue, and GenerateQuery and ToSelectQuery both read that dictionary. Neither method
 * uses the inherited where clauses.
 */
using BarBack.Utility;
using System.Collections.Generic;

namespace BarBack.Storage.Database.Query
{
    internal class DatabaseQueryInsert : BaseDatabaseQuery
    {
        #region Public Properties

        public string PkeyColumnName
        {
            get; set;
        }

        #endregion

        #region Private Properties

        private Dictionary<string, object> InsertValues
        {
            get; set;
        }

        #endregion

        #region Constructors

        public DatabaseQueryInsert(string tableName, string pkeyColumnName)
        {
            this.TableName = tableName;
            this.PkeyColumnName = pkeyColumnName;
            this.InsertValues = new Dictionary<string, object>();
        }

        #endregion

        #region Public Properties

        public void AddInsertValue(string columnName, object value)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                return;
            }

            // Keyed by column name, so a repeated column replaces the earlier value instead of
            // adding a second column.
            if (this.InsertValues.ContainsKey(columnName))
            {
                this.InsertValues[columnName] = value;
            }
            else
            {
                this.InsertValues.Add(columnName, value);
            }
        }

        public override string GenerateQuery()
        {
            // With no values there is nothing to insert, and callers get an empty string instead
            // of a statement.
            if (InsertValues.Count == 0)
            {
                return string.Empty;
            }
            string retVal = "INSERT INTO " + this.TableName + " ";

            int index = 0;
            string columnContents = string.Empty;
            string valueContents = string.Empty;
            // Columns and values are appended in the same pass over the dictionary, so their
            // positions always line up; e.g. a → 1 and b → "x" give "(a, b) VALUES (…, …)".
            foreach (var col in this.InsertValues)
            {
                if (index > 0)
                {
                    columnContents += ", ";
                    valueContents += ", ";
                }
                columnContents += col.Key;
                valueContents += QueryUtility.ToSQLValue(col.Value);
                index++;
            }

            retVal += ("(" + columnContents + ") VALUES (" + valueContents + ")");


            return retVal;
        }

        public DatabaseQuerySelect ToSelectQuery()
        {
            DatabaseQuerySelect retVal = new DatabaseQuerySelect(this.TableName);
            // Every inserted pair becomes an equality condition, so the select matches rows
            // holding all inserted values; null values become IS conditions, and with no values
            // the select has no filter.
            foreach (var col in this.InsertValues)
            {
                retVal.AddEqualsWhereClause(col.Key, col.Value);
            }
            return retVal;
        }

        #endregion
    }
}
