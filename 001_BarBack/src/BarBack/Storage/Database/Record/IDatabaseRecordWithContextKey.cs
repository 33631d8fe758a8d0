/*
 * A record that names the column holding its context key.
 */
namespace BarBack.Storage.Database.Record
{
    public interface IDatabaseRecordWithContextKey : IDatabaseRecord
    {
        string DatabaseTableContextKeyColumnName { get; }
    }
}
