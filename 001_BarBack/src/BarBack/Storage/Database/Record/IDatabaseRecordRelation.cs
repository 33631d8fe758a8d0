/*
 * A record that also names its source and target columns.
 */
namespace BarBack.Storage.Database.Record
{
    interface IDatabaseRecordRelation : IDatabaseRecord
    {
        string DatabaseTableSourceColumnName { get; }
        string DatabaseTableTargetColumnName { get; }
    }
}
