/*
 * Builds a SELECT statement from an optional column list, the inherited where clauses and an
 * optional single-column sort. AddReturnColumns and AddSort only record settings, and
 * GenerateQuery assembles the text in SELECT, FROM, WHERE, ORDER BY order.
 */
using System.Collections.Generic;
using BarBack.Utility;
using BarBack.Storage.Database.Query.Clause;

namespace BarBack.Storage.Database.Query
{
    internal class DatabaseQuerySelect : BaseDatabaseQuery
    {
        #region Public Properties

        private List<string> ReturnColumns
        {
            get;
            set;
        }

        private string SortColumn
        {
            get;
            set;
        }

        private SortDirection SortDirection
        {
            get;
            set;
        }

        #endregion

        #region Constructors

        public DatabaseQuerySelect(string tableName)
        {
            this.ReturnColumns = new List<string>();

            this.TableName = tableName;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only one sort column is kept; a later call replaces both the earlier column and the
        /// direction.
        /// </summary>
        public void AddSort(string column, SortDirection direction)
        {
            this.SortColumn = column;
            this.SortDirection = direction;
        }

        public void AddReturnColumns(params string[] columns)
        {
            // Columns keep their first-added order and duplicates are skipped, so adding "a", "b",
            // "a" selects a, b.
            foreach (string col in columns)
            {
                if (!this.ReturnColumns.Contains(col))
                {
                    this.ReturnColumns.Add(col);
                }
            }
        }

        public override string GenerateQuery()
        {
            string retVal = "SELECT ";
            // An empty column list falls back to selecting every column with *.
            if (this.ReturnColumns.Count > 0)
            {
                string columnsClause = "";
                for (int i = 0; i < this.ReturnColumns.Count; i++)
                {
                    if (i > 0)
                    {
                        columnsClause += ", ";
                    }
                    columnsClause += this.ReturnColumns[i];
                }
                retVal += columnsClause + " ";
            }
            else
            {
                retVal += " * ";
            }

            string whereClauseQueryPart = GenerateWhereClauseQueryPart();
            retVal += ("FROM " + this.TableName + " " + whereClauseQueryPart);

            // The sort is emitted only when a column was set; e.g. column a with DESC appends "
            // ORDER BY a DESC", while a direction other than ASC or DESC leaves just " ORDER BY a
            // ".
            if (!string.IsNullOrEmpty(this.SortColumn))
            {
                retVal += (" ORDER BY " + this.SortColumn + " ");
                switch(this.SortDirection)
                {
                    case Storage.Database.Query.SortDirection.ASC:
                        retVal += "ASC";
                        break;
                    case Storage.Database.Query.SortDirection.DESC:
                        retVal += "DESC";
                        break;
                }
            }
            return retVal;
        }

        #endregion
    }
}
