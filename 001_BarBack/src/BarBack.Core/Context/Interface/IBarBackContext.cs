using BarBack.Core.Model.Interface;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Context.Interface
{
    /// <summary>
    /// Context of a model read from the BarBack (main) database
    /// </summary>
    public interface IBarBackContext<T>
        : IContext<T>, IDatabaseRecordLoadable
        where T : IModel
    {
    }
}
