/*
 * Builds a SELECT with optional explicit columns, the shared where clauses and one optional sort,
 * for example 'SELECT a, b FROM t WHERE ... ORDER BY a DESC'.
 */
using BarBack.Infrastructure.Enum;
using System.Collections.Generic;

namespace BarBack.Infrastructure.Query
{
	// =================================================================================
	public class DatabaseQuerySelect : BaseDatabaseQuery
	{
		// -------------------------------------------------------
		private List<string> ReturnColumns { get; set; }
		private string SortColumn { get; set; }
		private SortDirection SortDirection { get; set; }

		// -------------------------------------------------------
		public DatabaseQuerySelect(string tableName) : base()
		{
			ReturnColumns = new List<string>();
			TableName = tableName;
		}

		// -------------------------------------------------------
		public void AddSort(string column, SortDirection direction)
		{
			// Only one sort column is kept, so a later call replaces the earlier one.
			SortColumn = column;
			SortDirection = direction;
		}

		/// <summary>
		/// Duplicates are skipped, so each column appears once, in the order it was first added.
		/// </summary>
		public void AddReturnColumns(params string[] columns)
		{
			foreach (var col in columns)
			{
				if (!ReturnColumns.Contains(col))
				{
					ReturnColumns.Add(col);
				}
			}
		}

		// -------------------------------------------------------
		public override string GenerateQuery()
		{
			string query = "SELECT ";
			if (ReturnColumns.Count > 0)
			{
				string returnColumns = "";
				for (int i = 0; i < ReturnColumns.Count; i++)
				{
					if (i > 0) { returnColumns += ", "; }

					returnColumns += ReturnColumns[i];
				}
				query += returnColumns + " ";
			}
			else
			{
				// No chosen columns means all columns are returned.
				query += " * ";
			}
			query += $"FROM {TableName} {GenerateWhereClauseQueryPart()}";
						
			// Without a sort column the direction is ignored and no ORDER BY is added.
			if (!string.IsNullOrEmpty(SortColumn))
			{
				query += $" ORDER BY {SortColumn} ";				
				if (SortDirection == SortDirection.ASC)
				{
					query += "ASC";
				}
				else if (SortDirection == SortDirection.DESC)
				{
					query += "DESC";
				}
			}

			return query;
		}
	}
}
