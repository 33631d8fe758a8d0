/*
 * Renders one column condition as text. GenerateQuery joins the column name, a space, an operator
 * prefix chosen from Type, the value formatted by QueryUtility.ToSQLValue, and an operator suffix.
 * The prefix, suffix and value steps are virtual, so a subclass can change one part while the
 * order stays fixed.
 */
using BarBack.Utility;
using System;

namespace BarBack.Storage.Database.Query
{
    internal abstract class BaseDatabaseQueryClause
    {
        #region Public Properties

        public string ColumnName
        {
            get; set;
        }

        public object Value
        {
            get; set;
        }

        public QueryClauseType Type
        {
            get; set;
        }

        #endregion

        #region Protected Methods

        protected virtual string GetOperatorPrefix()
        {
            string s = "";
            // A Type with no matching case yields an empty prefix, so only the column and the
            // value are emitted.
            switch (this.Type)
            {
                case QueryClauseType.Equals:
                    s = "= ";
                    break;
                case QueryClauseType.NotEquals:
                    s = "!= ";
                    break;
                case QueryClauseType.In:
                    s = "IN (";
                    break;
                case QueryClauseType.NotIn:
                    s = "NOT IN(";
                    break;
            }
            return s;
        }

        /// <summary>
        /// Only In and NotIn get a closing parenthesis, pairing with the one opened by the prefix;
        /// e.g. In with formatted value V renders as "col IN (V)".
        /// </summary>
        protected virtual string GetOperatorSuffix()
        {
            string s = "";
            switch (this.Type)
            {
                case QueryClauseType.In:
                    s = ")";
                    break;
                case QueryClauseType.NotIn:
                    s = ")";
                    break;
            }
            return s;
        }

        protected virtual string GetValueFormatted()
        {
            return QueryUtility.ToSQLValue(this.Value);
        }

        public string GenerateQuery()
        {
            string retVal = this.ColumnName + " ";
            retVal += GetOperatorPrefix();
            retVal += GetValueFormatted();
            retVal += GetOperatorSuffix();
            return retVal;
        }

        #endregion
    }
}
