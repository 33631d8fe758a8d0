/*
 * A database record that links two models of the same type T, exposing both their IDs and the
 * models themselves as source and target.
 */
using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Storage.Database.Record;

namespace BarBack.Core.Model.BarBackRelation
{
    public interface IBarBackRelation<T> : IDatabaseRecord
        where T : IBarBackModel
        
    {
        int SourceBarBackModelID { get; }
        int TargetBarBackModelID { get; }
        T SourceBarBackModel { get; }
        T TargetBarBackModel { get; }
    }
}
