/*
 * Joins IModel and IWritableDatabaseRecord into one interface with no members of its own.
 */
using BarBack.Core.Model.Interface;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Model.UserDefModel
{
    public interface IUserDefModel
        : IModel, IWritableDatabaseRecord
    {
    }
}
