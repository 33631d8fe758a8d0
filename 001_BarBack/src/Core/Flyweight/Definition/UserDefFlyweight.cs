/*
 * Deletes user-defined records from their table by primary key and drops them from the ID cache.
 */
using BarBack.Core.Flyweight.Base;
using BarBack.Core.Model.UserDefModel;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Flyweight.Definition
{
    public class UserDefFlyweight<T> : BaseDatabaseModelFlyweight<T>
        where T : IUserDefModel, new()
    {
        internal void Remove(IWritableDatabaseRecord record)
        {
            if (record == null)
            {
                return;
            }

            // Records not yet in the database are left alone, since they have no row to delete.
            if (!record.ExistsInDataBase)
            {
                return;
            }

            lock (Lock)
            {
                DatabaseQueryDelete dqd = new DatabaseQueryDelete(record.DatabaseTableName);
                dqd.AddEqualsWhereClause(record.DatabaseTablePKeyColumnName, record.ID);

                ExecuteQuery(record.DatabaseSource, dqd);

                // The cache entry is removed whatever the delete query returned.
                Decache(record.ID);
            }
        }
    }
}
