/*
 * Describes a record's table, key column, column prefix, source database, and select columns and
 * values, and loads the record from a query result row.
 */
using System.Collections.Generic;

using BarBack.Common.Interface;
using BarBack.Infrastructure.Enum;
using BarBack.Infrastructure.Query;

namespace BarBack.Infrastructure.Interface
{
	public interface IDatabaseRecord : IWithID
	{
		string DatabaseTableName { get; }
		string DatabaseTablePKeyColumnName { get; }
		string DatabaseTableColumnPrefix { get; }
		DatabaseSource DatabaseSource { get; }
		List<string> QuerySelectColumns { get; }
		Dictionary<string, object> QuerySelectValues { get; }

		void LoadFromResult(DatabaseQueryResult r);
	}
}
