/*
 * Runs a prepared SQLite statement to completion in the constructor, copies every row into memory
 * and finalizes the statement before returning. Reads then pick a column by name from the current
 * row, which MoveToResultSetPosition chooses. Each Read method returns a fallback value instead of
 * throwing when the column is absent or the cell holds another type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using SQLite;

using BarBack.Infrastructure.Utility;

namespace BarBack.Infrastructure.Query
{
	// =================================================================================
	public class DatabaseQueryResult
	{
		// -------------------------------------------------------
		public static DatabaseQueryResult UNSUCESSFUL = new DatabaseQueryResult(null)
		{
			IsSuccessful = false,
		};

		// -------------------------------------------------------
		public bool IsSuccessful { get; private set; }
		public int ResultsCount { get { return ResultSet.Count; } }

		/// <summary>
		/// Used only while parsing; it is finalized at the end of ParseStatement.
		/// </summary>
		private SQLitePCL.sqlite3_stmt Statement { get; set; }

		private List<string> ResultSetColumns { get; set; }
		private List<object[]> ResultSet { get; set; }
		/// <summary>
		/// The row that reads use; it is 0 until moved.
		/// </summary>
		private int ResultPosition { get; set; }

		// -------------------------------------------------------
		public DatabaseQueryResult(SQLitePCL.sqlite3_stmt statement)
		{
			Statement = statement;
			ParseStatement();
		}

		// -------------------------------------------------------
		public void MoveToResultSetPosition(int i)
		{
			// Negative values become 0, and values above the count become the last index. For
			// example, 3 rows and 5 gives 2.
			if (i < 0) { i = 0; }
			if (i > ResultsCount) { i = ResultsCount - 1; } // Not -1 because it happens, but isn't great.
			ResultPosition = i;
		}

		// -------------------------------------------------------
		public int ReadInt(string columnName)
		{
			// -1 stands for a missing column, a null cell or a non-integer cell alike.
			if (!DoesColumnExist(columnName)) { return -1; }

			int? val = GetColumnValue<int?>(columnName);
			return val.HasValue ? val.Value : -1;
		}
		public float ReadFloat(string columnName)
		{
			if (!DoesColumnExist(columnName)) { return -1; }

			// Only cells parsed as Float match float?, so an Integer cell fails the type test and
			// reads as -1.
			float? val = GetColumnValue<float?>(columnName);
			return val.HasValue ? val.Value : -1;
		}
		public int? ReadNullableInt(string columnName)
		{
			if (!DoesColumnExist(columnName)) { return null; }

			return GetColumnValue<int?>(columnName);
		}
		public float? ReadNullableFloat(string columnName)
		{
			if (!DoesColumnExist(columnName)) { return null; }

			return GetColumnValue<float?>(columnName);
		}
		public string ReadString(string columnName)
		{
			if (!DoesColumnExist(columnName)) { return null; }

			return GetColumnValue<string>(columnName);
		}
		/// <summary>
		/// Splits only on the exact ', ' separator, so 'a, b' gives two entries but 'a,b' gives
		/// one. A null or empty value gives an empty array.
		/// </summary>
		public string[] ReadStringArray(string columnName)
		{
			if (!DoesColumnExist(columnName)) { return null; }

			string rawVal = GetColumnValue<string>(columnName);
			if (!string.IsNullOrEmpty(rawVal))
			{
				return rawVal.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
			}
			else
			{
				return new string[0];
			}
		}
		public bool ReadBool(string columnName)
		{
			if (!DoesColumnExist(columnName)) { return false; }

			return QueryUtility.ToBoolean(GetColumnValue<int?>(columnName));
		}

		public DateTime ReadDateTime(string columnName)
		{
			if (!DoesColumnExist(columnName)) { return DateTime.MinValue; }

			return QueryUtility.ToDateTime(GetColumnValue<string>(columnName));
		}

		// -------------------------------------------------------
		private void ParseStatement()
		{
			ResultSet = new List<object[]>();
			if (Statement == null) { return; }

			ResultSetColumns = new List<string>();
			// Column names are read once up front; they index every row and back the lookups by
			// name.
			int totalColumns = SQLite3.ColumnCount(Statement);
			for (int i = 0; i < totalColumns; i++)
			{
				ResultSetColumns.Add(SQLite3.ColumnName(Statement, i));
			}

			while (SQLite3.Step(Statement) == SQLite3.Result.Row)
			{
				var row = new object[ResultSetColumns.Count];
				for (int i = 0; i < ResultSetColumns.Count; i++)
				{
					switch (SQLite3.ColumnType(Statement, i))
					{
						case SQLite3.ColType.Text:
							row[i] = SQLite3.ColumnString(Statement, i);
							break;
						case SQLite3.ColType.Integer:
							{
								// Integers are read as text and parsed as int, so a stored value
								// outside the Int32 range makes int.Parse throw.
								var val = SQLite3.ColumnString(Statement, i);
								row[i] = string.IsNullOrEmpty(val) ? null : (object)int.Parse(val);
								break;
							}
						case SQLite3.ColType.Float:
							{
								var val = SQLite3.ColumnString(Statement, i);
								// Invariant culture parses the '.' decimal point the same way
								// under every device locale.
								row[i] = string.IsNullOrEmpty(val) ? null : (object)float.Parse(val, CultureInfo.InvariantCulture);
								break;
							}
						case SQLite3.ColType.Blob:
							row[i] = SQLite3.ColumnBlob(Statement, i);
							break;
						case SQLite3.ColType.Null:
							row[i] = null;
							break;
					}
				}
				ResultSet.Add(row);
			}

			SQLite3.Finalize(Statement);
			// Success is set only after every row has been stepped and the statement has been
			// finalized.
			IsSuccessful = true;
		}

		private bool DoesColumnExist(string columnName)
		{
			return ResultSetColumns.IndexOf(columnName) >= 0;
		}

		private T GetColumnValue<T>(string columnName)
		{
			int index = ResultSetColumns.IndexOf(columnName);
			if (index < 0)
			{
				return default;
			}

			object val = ResultSet[ResultPosition][index];
			// This is a type test, not a conversion: a boxed int matches int?, but a mismatched
			// type yields default instead of throwing.
			if (val is T)
			{
				var cVal = (T)val;
				return cVal;
			}
			else
			{
				return default;
			}
		}
	}
}
