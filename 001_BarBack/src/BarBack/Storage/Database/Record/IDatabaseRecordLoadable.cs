/*
 * Lets an object fill itself from a database record that is passed in.
 */
namespace BarBack.Storage.Database.Record
{
    public interface IDatabaseRecordLoadable
    {
        void LoadFromDatabaseRecord(IDatabaseRecord dbr);
    }
}
