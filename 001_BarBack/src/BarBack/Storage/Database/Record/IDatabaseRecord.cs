/*
 * Maps a record onto a database table through the table name, key column, column prefix and source
 * database, plus the columns and values used to select it. LoadFromResult fills the record from a
 * query result.
 */
using BarBack.Common.Interface;
using BarBack.Storage.Database.Query;
using System.Collections.Generic;

namespace BarBack.Storage.Database.Record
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
