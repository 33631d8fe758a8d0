/*
 * Reads an SQLite statement into memory and gives typed access to the buffered rows. The
 * constructor steps through every row at once, converting each cell to int, float, string, byte
 * array or null, and then finalizes the statement. Later reads look a column up by name and take
 * the cell from the row chosen by MoveToResultSetPosition. A null statement leaves the result
 * empty and unsuccessful, which is how the shared UNSUCESSFUL instance is built.
 */
using BarBack.Utility;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using SQLitePCL;

namespace BarBack.Storage.Database.Query
{
    public class DatabaseQueryResult
    {
        #region Public Static Fields

        /// <summary>
        /// One shared failure instance; it is built from a null statement, so it has no rows and no
        /// column list.
        /// </summary>
        public static DatabaseQueryResult UNSUCESSFUL = new DatabaseQueryResult(null)
        {
            IsSuccessful = false
        };

        #endregion

        #region Public Properties

        public bool IsSuccessful
        {
            get; private set;
        }

        public int ResultsCount
        {
            get
            {
                return ResultSet.Count;
            }
        }

        #endregion

        #region Private Properties

        private sqlite3_stmt Statement
        {
            get; set;
        }

        private List<string> ResultSetColumns
        {
            get; set;
        }

        private List<object[]> ResultSet
        {
            get; set;
        }

        private int ResultPosition
        {
            get; set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The statement is fully stepped and finalized inside this constructor, so it cannot be
        /// stepped again afterwards.
        /// </summary>
        public DatabaseQueryResult(sqlite3_stmt statement)
        {
            Statement = statement;

            ParseStatement();
        }

        #endregion

        #region Public Methods

        public void MoveToResultSetPosition(int i)
        {
            // Out-of-range indexes are clamped rather than rejected: with 5 rows, -2 becomes 0 and
            // 7 becomes 4.
            if (i < 0)
            {
                i = 0;
            }
            if (i >= ResultsCount)
            {
                i = ResultsCount - 1;
            }
            ResultPosition = i;
        }

        /// <summary>
        /// Returns -1 both for a missing column and for a cell that is not a buffered int, such as
        /// null or a float, so a stored -1 cannot be told apart from these here.
        /// </summary>
        public int ReadInt(string columnName)
        {
            if (!DoesColumnExist(columnName))
            {
                return -1;
            }

            int? result = GetColumnValue<int?>(columnName);
            if (result.HasValue)
            {
                return result.Value;
            }

            return -1;
        }

        /// <summary>
        /// The cell must already be a float: a cell SQLite reports as Integer is buffered as a
        /// boxed int, which fails the type test in GetColumnValue, so it reads as -1.0f.
        /// </summary>
        public float ReadFloat(string columnName)
        {
            if (!DoesColumnExist(columnName))
            {
                return -1.0f;
            }

            float? result = GetColumnValue<float?>(columnName);
            if (result.HasValue)
            {
                return result.Value;
            }

            return -1.0f;
        }

        public int? ReadNullableInt(string columnName)
        {
            if (!DoesColumnExist(columnName))
            {
                return null;
            }

            return GetColumnValue<int?>(columnName);
        }

        public float? ReadNullableFloat(string columnName)
        {
            if (!DoesColumnExist(columnName))
            {
                return null;
            }

            return GetColumnValue<float?>(columnName);
        }

        public string ReadString(string columnName)
        {
            if (!DoesColumnExist(columnName))
            {
                return null;
            }

            string result = GetColumnValue<string>(columnName);
            return result;
        }

        /// <summary>
        /// Splits on comma plus space and drops empty pieces: "gin, rum" gives two items, an empty
        /// or null cell gives an empty array, and a missing column gives null.
        /// </summary>
        public string[] ReadStringArray(string columnName)
        {
            if (!DoesColumnExist(columnName))
            {
                return null;
            }

            string value = GetColumnValue<string>(columnName);
            if (!string.IsNullOrEmpty(value))
            {
                return value.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            }
            return new string[] { };
        }

        public bool ReadBool(string columnName)
        {
            if (!DoesColumnExist(columnName))
            {
                return false;
            }

            // Booleans are stored as integers; how the nullable int, including null, maps to true
            // or false is left to QueryUtility.ToBoolean.
            int? val = GetColumnValue<int?>(columnName);
            return QueryUtility.ToBoolean(val);
        }

        public DateTime ReadDateTime(string columnName)
        {
            if (!DoesColumnExist(columnName))
            {
                return DateTime.MinValue;
            }

            // Dates are stored as text and parsed by QueryUtility.ToDateTime; only a missing
            // column is handled here, returning DateTime.MinValue.
            string val = GetColumnValue<string>(columnName);
            return QueryUtility.ToDateTime(val);
        }

        #endregion

        #region Private Methods

        private void ParseStatement()
        {
            ResultSet = new List<object[]>();
            if (Statement == null)
            {
                return;
            }

            // Names are captured before stepping and in result order, so cell i of each buffered
            // row belongs to ResultSetColumns[i].
            ResultSetColumns = new List<string>();
            int cols = SQLite3.ColumnCount(Statement);
            for (int col = 0; col < cols; col++)
            {
                ResultSetColumns.Add(SQLite3.ColumnName(Statement, col));
            }

            // Stepping stops at the first result other than Row, which ends the loop both when the
            // rows run out and on an error code.
            while (SQLite3.Step(Statement) == SQLite3.Result.Row)
            {
                object[] currRow = new object[ResultSetColumns.Count];
                for (int i = 0; i < ResultSetColumns.Count; i++)
                {
                    string val;
                    switch (SQLite3.ColumnType(Statement, i))
                    {
                        case SQLite3.ColType.Text:
                            currRow[i] = SQLite3.ColumnString(Statement, i);
                            break;
                        // Integers are read as text and parsed into Int32, so every integer cell
                        // is buffered as an int; a value outside the 32-bit range makes
                        // Int32.Parse throw.
                        case SQLite3.ColType.Integer:
                            val = SQLite3.ColumnString(Statement, i);
                            if (string.IsNullOrEmpty(val))
                            {
                                currRow[i] = null;
                            }
                            else
                            {
                                currRow[i] = Int32.Parse(val);
                            }
                            break;
                        case SQLite3.ColType.Float:
                            val = SQLite3.ColumnString(Statement, i);
                            if (string.IsNullOrEmpty(val))
                            {
                                currRow[i] = null;
                            }
                            else
                            {
                                // Invariant culture is used because SQLite's text form uses a
                                // period as the decimal separator whatever the device locale;
                                // values are kept as single-precision floats.
                                currRow[i] = Single.Parse(val, CultureInfo.InvariantCulture);
                            }
                            break;
                        case SQLite3.ColType.Blob:
                            currRow[i] = SQLite3.ColumnBlob(Statement, i);
                            break;
                        case SQLite3.ColType.Null:
                            currRow[i] = null;
                            break;
                    }
                }
                ResultSet.Add(currRow);
            }

            SQLite3.Finalize(Statement);
            IsSuccessful = true;
        }

        private bool DoesColumnExist(string columnName)
        {
            // Lookup is an exact match on the name as SQLite reported it; if two columns share a
            // name, the first one wins.
            int index = ResultSetColumns.IndexOf(columnName);

            return index >= 0;
        }

        private T GetColumnValue<T>(string columnName)
        {
            int index = ResultSetColumns.IndexOf(columnName);
            if (index < 0)
            {
                return default(T);
            }

            // The cell must be boxed as exactly T: a boxed int passes for int?, but a null cell or
            // a cell of another type falls back to default(T).
            object v = ResultSet[ResultPosition][index];
            if (v is T)
            {
                T val = (T)(v);
                return val;
            }
            return default(T);
        }

        #endregion
    }
}
