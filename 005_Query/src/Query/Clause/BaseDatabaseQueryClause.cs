/*
 * Renders one clause fragment: the column, a space, the operator prefix, the value formatted by
 * QueryUtility.ToSQLValue, then the suffix. Equals gives 'col = v', In gives 'col IN (v)' and
 * NotIn gives 'col NOT IN(v)'. Subclasses change only the type or the prefix.
 */
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Utility;

namespace BarBack.Infrastructure.Query.Clause
{
	public abstract class BaseDatabaseQueryClause
	{
		public string ColumnName { get; set; }
		public object Value { get; set; }
		public QueryClauseType Type { get; set; }

		/// <summary>
		/// Any type not listed here yields an empty prefix.
		/// </summary>
		protected virtual string GetOperatorPrefix()
		{
			string prefix = "";

			if (Type == QueryClauseType.Equals)
			{
				prefix = "= ";
			}
			else if (Type == QueryClauseType.NotEquals)
			{
				prefix = "!= ";
			}
			else if (Type == QueryClauseType.In)
			{
				prefix = "IN (";
			}
			else if (Type == QueryClauseType.NotIn)
			{
				prefix = "NOT IN(";
			}

			return prefix;
		}

		protected virtual string GetOperatorSuffix()
		{
			string suffix = "";

			if (Type == QueryClauseType.In)
			{
				suffix = ")";
			}
			else if (Type == QueryClauseType.NotIn)
			{
				suffix = ")";
			}

			return suffix;
		}
		
		protected virtual string GetValueFormatted()
		{
			return QueryUtility.ToSQLValue(Value);
		}

		public string GenerateQuery()
		{
			return $"{ColumnName} {GetOperatorPrefix()}{GetValueFormatted()}{GetOperatorSuffix()}";
		}
	}
}
