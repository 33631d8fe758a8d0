using BarBack.Core.Model.Interface;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Context.Interface
{
    /// <summary>
    /// Context of a model the user defined (user database)
    /// </summary>
    public interface IUserDefContext<T>
        : IContext<T>, IDatabaseRecordLoadable
        where T : IModel
    {
    }
}
