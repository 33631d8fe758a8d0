/*
 * A record that can be written back, stating whether it already exists in the database and which
 * columns and values to update.
 */
using BarBack.Storage.Database.Query;
using System.Collections.Generic;

namespace BarBack.Storage.Database.Record
{
    public interface IWritableDatabaseRecord : IDatabaseRecord
    {
        bool ExistsInDataBase { get; }
        List<string> QueryUpdateColumns { get; }
        Dictionary<string, object> QueryUpdateValues { get; }
    }
}
