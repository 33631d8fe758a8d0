/*
 * A record that exposes its tag value and the column that holds it.
 */
namespace BarBack.Storage.Database.Record
{
    public interface IDatabaseRecordWithTag : IDatabaseRecord
    {
        string DatabaseTableTagColumnName { get; }
        string Tag { get; }
    }
}
