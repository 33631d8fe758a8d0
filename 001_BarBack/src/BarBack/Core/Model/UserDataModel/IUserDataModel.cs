/*
 * A model stored as a writable database record with a context-key column, and it exposes a
 * ContextKey that can also be set.
 */
using BarBack.Core.Model.Interface;
using BarBack.Storage.Database;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Model.UserDataModel
{
    public interface IUserDataModel
        : IModel , IWritableDatabaseRecord, IDatabaseRecordWithContextKey
    {
        string ContextKey { get; set; }
    }
}
